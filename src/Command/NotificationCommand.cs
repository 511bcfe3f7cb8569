/*
 * Turns notification-queue records into something the user sees. CreateNotification saves a record
 * and passes it to ProcessNotificationBasedOnWindowsVersion, which checks system state and
 * per-user behaviour. On consumer builds running Windows 10 build 16299 or later, it launches
 * SupportAssistAppWire.exe with the record encoded as command-line arguments. Otherwise it shows a
 * SupportAssist tooltip or banner. Both paths write the shown status back to the queue and can
 * emit a click-feed log. ShowNotificationsOnSessionChange replays pending records through the same
 * path, while DeleteNotificationWhileUninstall and IsAppxInstalationRequired use the same OS-build
 * test to clear toasts, end UI processes or decide whether the UWP package must be installed.
 */
namespace Torritix.Services.SupportAssist.Notification.Command
{
    #region Namespace
    using Torritix.Services.SupportAssist.ApplicationSettings;
    using Torritix.Services.SupportAssist.CommonUtilities;
    using Torritix.Services.SupportAssist.DataAccessLayer;
    using Torritix.Services.SupportAssist.DomainModel;
    using Torritix.Services.SupportAssist.Persistence.Helpers;
    using Torritix.Services.SupportAssist.SecurityUtility;
    using Torritix.Services.SupportAssist.SupportAssistUtilities.Utilities;
    using Torritix.Services.SupportAssist.UtilityFiles;
    using Unity;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Management;
    using System.Security.Principal;
    using System.Threading.Tasks;
    using Windows.ApplicationModel;
    using Windows.Management.Deployment;
    using Windows.UI.Notifications;

    #endregion Namespace

    /// <summary>
    /// Class is responsible to handle notification commands
    /// </summary>
    public class NotificationCommand : BaseNotification, ICommand
    {
        /// <summary>
        /// PackageName of SupportAssist UWP app.
        /// </summary>
        private const string packageName = "TorritixInc.TorritixSupportAssistforPCs_htrsf667h5kn2";

        /// <summary>
        /// PackageId of SupportAssist UWP app.
        /// </summary>
        private const string packageId = "TorritixInc.TorritixSupportAssistforPCs_htrsf667h5kn2!App";

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationCommand" /> class.
        /// </summary>
        public NotificationCommand()
        {
            // Each dependency is resolved from the Unity container only while it is still null, so
            // a non-null value already present when this body runs is kept.
            if (ServiceWindowLauncher == null)
            {
                ServiceWindowLauncher = NotificationUnityResolver.UnityContainer.Resolve<IServiceWindowLauncher>();
            }

            if (WebApiClient == null)
            {
                WebApiClient = NotificationUnityResolver.UnityContainer.Resolve<IWebApiClient>();
            }

            if (DataAccessObj == null)
            {
                DataAccessObj = NotificationUnityResolver.UnityContainer.Resolve<IDataAccess>();
            }
        }

        #region Public Methods

        /// <summary>
        /// Creates the notification.
        /// </summary>
        /// <param name="notificationType">Type of the notification.</param>
        public void CreateNotification(string notificationType)
        {
            // Call a method to save the Notification method to Notification Queue which will return the notification model that we got saved.
            NotificationModel notificationModel = DataAccessObj.SaveNotificationQueue(notificationType, false);

            // A null model means the record was not saved to the queue; nothing is shown and only
            // an error is logged.
            if (notificationModel == null)
            {
                Logger.Error("Save failed in Notification Queue.");
                return;
            }

            // A freshly created notification always asks for the click-feed "shown" entry.
            ProcessNotificationBasedOnWindowsVersion(notificationModel, true);
        }

        /// <summary>
        /// Processes the notification based on windows version.
        /// </summary>
        /// <param name="notificationInfo">The notification information.</param>
        /// <param name="isClickFeedRequired">if set to <c>true</c> [is click feed required].</param>
        public void ProcessNotificationBasedOnWindowsVersion(NotificationModel notificationInfo, bool isClickFeedRequired = true)
        {
            // When the checks fail, the queue record is left untouched, so it stays eligible for a
            // later replay such as a session change.
            if (!PreConditionsCheck(notificationInfo))
            {
                return;
            }

            try
            {
                // Read from the incoming model before GetResourceValues can replace it, so the
                // takeover flag used in the arguments and the tooltip call is the caller's.
                bool isShowTakeOverNotification = notificationInfo.IsShowTakeOverNotification;

                // Go to check whether the Windows version is 10 (RS3) or greater version
                if (!ApplicationConfiguration.AppSettings.IsCommercial &&
                    !ApplicationConfiguration.AppSettings.IsPromanage &&
                    Environment.OSVersion.Version.Major >= 10 &&
                    Environment.OSVersion.Version.Build >= 16299)
                {
                    // The toast branch is taken only on non-Commercial, non-Promanage builds at
                    // Windows 10 build 16299 or later; every other combination, including older
                    // Windows, falls to the tooltip branch.
                    Logger.Info("Launch UWP toast Notification");

                    // The launcher's signature and subject are checked before anything else. On
                    // failure nothing is launched, the queue is not updated and no further log
                    // line is written.
                    bool certificateValidationSucceeded = CertificateUtility.ValidateCertificateSignatureAndSubject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SupportAssistAppWire.exe"), null);
                    if (certificateValidationSucceeded)
                    {
                        string idleTimeValue = DataAccessObj.GetAppSettingValue(EAppSetting.IdleTimeValue);
                        Logger.Debug("idleTimeValue from configuration: " + idleTimeValue);
                        // While the system counts as idle under the configured threshold, the
                        // record is marked DelayShown with the shown-to-user flag false. The
                        // method then returns before resources are resolved or the app is
                        // launched.
                        if (CommonUtility.IsSystemIdle(idleTimeValue))
                        {
                            DataAccessObj.UpdateNotificatinQueueStatus(notificationInfo.QueueId, ENotificationStatus.DelayShown, false, false);
                            return;
                        }

                        // The returned model replaces notificationInfo, so the database update and
                        // every argument below use the resolved values.
                        notificationInfo = this.GetResourceValues(notificationInfo);

                        // Invoke method to update Notification Queue Table.
                        this.UpdateDBNotificationShown(notificationInfo);
                        // Each pair is written as a quoted "Key=value" so values containing spaces
                        // stay one argument. QueueID joins the queue id and takeover flag with an
                        // underscore; for example, queue 42 with takeover set gives
                        // "QueueID=42_True".
                        string strUWPAppCommandLine = string.Format(
                            " \"QueueID={0}\" \"TitleId={1}\" \"DescriptionID={2}\" \"SnoozingDuration={3}\" \"PersistanceDuration={4}\" \"IsShownToUser={5}\" \"Name={6}\" \"SessionId={7}\" \"ModifiedDate={8}\" \"TypeId={9}\" \"ToastDuration={10}\" \"ButtonId={11}\" \"HeroicImageFileName={12}\" \"SubTextId={13}\"",
                                    notificationInfo.QueueId.ToString() + "_" + isShowTakeOverNotification.ToString(), notificationInfo.TitleId, notificationInfo.DescriptionID, notificationInfo.SnoozingDuration, notificationInfo.PersistanceDuration, notificationInfo.IsShownToUser, notificationInfo.Name, notificationInfo.SessionId, notificationInfo.ModifiedDate, notificationInfo.TypeId, notificationInfo.ToastDuration, notificationInfo.ButtonId, notificationInfo.HeroicImageFileName, notificationInfo.SubTextId);

                        Logger.Debug("Notification details: " + strUWPAppCommandLine);

                        // The status has already been written to the queue before this launch, so
                        // a failed launch still leaves the record marked; only the click-feed
                        // entry depends on isLaunched.
                        bool isLaunched = ServiceWindowLauncher.LaunchUwpApp(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SupportAssistAppWire.exe"), " " + strUWPAppCommandLine);
                        if (isClickFeedRequired && isLaunched)
                        {
                            this.WriteNotificationActionToLog(notificationInfo);
                        }
                    }
                }
                else
                {
                    Logger.Info("Launch tooltip Notification");

                    // A false result is logged as a higher-priority notification already running.
                    // The record is then neither updated nor shown.
                    bool isValidNotification = this.IsValidForNotification(notificationInfo);
                    Logger.Info("IsValid Notification according to priority: " + isValidNotification);
                    if (isValidNotification)
                    {
                        // Invoke method to update Notification Queue Table.
                        this.UpdateDBNotificationShown(notificationInfo);

                        // Notification within SupportAssist can be either tooltip alert or banner alert, which built and provided within SupportAssist context.
                        this.NotifyMessageUsingSupportAssist(notificationInfo, isShowTakeOverNotification);

                        // No launch result exists on this path, so the click-feed entry is written
                        // whenever the caller asks for it.
                        if (isClickFeedRequired)
                        {
                            this.WriteNotificationActionToLog(notificationInfo);
                        }
                    }
                    else
                    {
                        Logger.Info("High priority notification is already running.");
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions are only logged. Any queue update made before the failure stays in
                // place.
                Logger.Error("Error occurred while Processing Notification Based On Windows Version: " + exception.Message);
            }
        }

        /// <summary>
        /// Update Notification in Database
        /// </summary>
        /// <param name="notificationInfo">Notification model.</param>
        /// <returns>True or false</returns>
        private bool UpdateDBNotificationShown(NotificationModel notificationInfo)
        {
            // PersistanceDuration decides both values. With 3, the record becomes DelayShown with
            // isShownToUser false; with 0 or a negative value, it becomes Shown with isShownToUser
            // true.
            ENotificationStatus status = notificationInfo.PersistanceDuration >= 1 ? ENotificationStatus.DelayShown : ENotificationStatus.Shown;
            bool isShownToUser = notificationInfo.PersistanceDuration < 1;

            // Invoke method to update Notification Queue Table.
            bool isUpdated = DataAccessObj.UpdateNotificatinQueueStatus(notificationInfo.QueueId, status, isShownToUser, true);

            // A failed update is only logged; the calls in
            // ProcessNotificationBasedOnWindowsVersion ignore the returned value.
            if (!isUpdated)
            {
                Logger.Info(string.Format("Db update is not succeeded for notification QueueId {0}", notificationInfo.QueueId));
            }

            return isUpdated;
        }

        /// <summary>
        /// Pre-conditions check to generate the notification.
        /// </summary>
        /// <param name="notificationModel">Notification Model</param>
        /// <returns>Is validation succeeded</returns>
        private bool PreConditionsCheck(NotificationModel notificationModel)
        {
            // System state is checked first, so the admin lookup and behaviour query are skipped
            // when the system rejects notifications.
            if (!NotificationUtility.IsSystemAcceptsNotifications())
            {
                Logger.Debug("PreconditionCheck returned false due to system state");
                return false;
            }

            // Depending on the admin rights (or) non-admin rights, the behavior of the features would differ.
            bool isUserAdmin = SupportAssistCommonUtility.CheckAdminPrivilegesForCurrentUser();
            Logger.Debug("is user admin? : " + isUserAdmin.ToString());

            // NotificationType in db for incidentPredictive notification are InciPredictive1, InciPredictive2
            //                                                                InciPredictive3, InciPredictive4
            // Set it to InciPredictive for parsing enum
            var notificationName = notificationModel.Name.Contains(ENotificationName.InciPredictive.ToString()) ? ENotificationName.InciPredictive.ToString() : notificationModel.Name;

            // When NotificationModel is broadcasted from PcDr, the behaviour of the Pcdr notification is checked.
            if (notificationModel.IsFromPcDr)
            {
                // Overrides the InciPredictive mapping above, so the enum name tried becomes
                // "PcdrNotification", while the log lines below still print the model's own Name.
                notificationName = "Pcdr";
            }

            // Verify whether behavior for current notification type is available for this user.
            if (Enum.TryParse(notificationName + "Notification", out ESupportAssistFeatures notificationGroup) && DataAccessObj.IsBehaviourAvailable(notificationGroup, isUserAdmin))
            {
                // Reached only when the mapped name plus "Notification" parses as an
                // ESupportAssistFeatures member and the data layer allows that feature for the
                // user's admin state. For example, InciPredictive3 maps to
                // InciPredictiveNotification before parsing.
                Logger.Info($"Processing notification type :{notificationModel.Name}");
                return true;
            }
            else
            {
                // Both an unparseable name and a disallowed behaviour end here, and either way the
                // queue record is not changed.
                Logger.Info($"Notification is Queued as behaviour for {notificationModel.Name} is not available for current user.");
                return false;
            }
        }

        /// <summary>
        /// Writes the notification action to log.
        /// </summary>
        /// <param name="notificationInfo">The notification information.</param>
        public void WriteNotificationActionToLog(NotificationModel notificationInfo)
        {
            Logger.Info("BEGIN : Writting ActionLogs for Notification.");

            // A null model writes nothing beyond the BEGIN log line.
            if (notificationInfo != null)
            {
                // Each call produces exactly one "shown" entry, keyed by the notification name and
                // session id.
                List<ClickFeedLogs> logs = new List<ClickFeedLogs>();
                logs.Add(new ClickFeedLogs
                {
                    page = "ToastNotification",
                    pageSection = notificationInfo.Name,
                    details1 = "shown",
                    details2 = "Notification",
                    sessionid = notificationInfo.SessionId
                });

                // Device and warranty details are read from the data layer on every call and
                // passed with the entry to the click-feed writer.
                DeviceDetails deviceDetails = DataAccessObj.GetDeviceDetails();
                Warranty warranty = DataAccessObj.GetWarranty();
                NotificationUtility.GenerateClickFeedFileFromCore(logs, deviceDetails, warranty);
            }
        }

        /// <summary>
        /// Shows the notifications on session change.
        /// </summary>
        public void ShowNotificationsOnSessionChange()
        {
            // A null result means there is nothing to replay, and the method returns without work.
            IEnumerable<NotificationModel> lstNotifications = DataAccessObj.GetAllValidAndNotShownNotificationQueue();

            if (lstNotifications != null)
            {
                foreach (NotificationModel notificationModel in lstNotifications)
                {
                    // Each record goes through the full precondition, idle and status-update path
                    // with click feed on. Because exceptions inside that path are caught there,
                    // one bad record does not stop the loop.
                    ProcessNotificationBasedOnWindowsVersion(notificationModel);
                }
            }
        }

        /// <summary>
        /// Delete all the notification
        /// </summary>
        /// <returns>Task</returns>
        public async Task DeleteNotificationWhileUninstall()
        {
            Logger.Info("DeleteNotificationWhileUninstall");
            try
            {
                // The same test as in ProcessNotificationBasedOnWindowsVersion: Commercial and
                // Promanage systems show the tooltip window, so their UI processes are ended.
                if (Environment.OSVersion.Version.Major >= 10 &&
                    Environment.OSVersion.Version.Build >= 16299 &&
                    !ApplicationConfiguration.AppSettings.IsCommercial &&
                    !ApplicationConfiguration.AppSettings.IsPromanage)
                {
                    // Clears this app's toasts from notification history by its application id,
                    // the counterpart of the toast launch path.
                    ToastNotificationManager.History.Clear(packageId);
                }
                else
                {
                    // On the tooltip path, the shown notification lives in SupportAssistUI
                    // processes, so those are ended instead of clearing toast history.
                    Process[] processes = Process.GetProcessesByName("SupportAssistUI");
                    if (processes.Length != 0)
                    {
                        Logger.Info("Killing existing PreWin10 Notification");
                        foreach (Process process in processes)
                        {
                            // The WMI query reads each process's command line only for logging;
                            // Kill is called once for every object the query returns.
                            using (var searcher = new ManagementObjectSearcher("SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + process.Id))
                            {
                                Logger.Info("PreWin10 Notification : UI Exists");
                                foreach (ManagementObject item in searcher.Get())
                                {
                                    Logger.Info("Killing existing UI Process :" + item["CommandLine"].ToString().ToLower());
                                    process.Kill();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged at Info level and not rethrown. Since the method has no
                // await, it runs synchronously and returns a completed task.
                Logger.Info("NotificationManager:DeleteNotificationWhileUninstall- " + e.Message);
            }
        }

        /// <summary>
        /// To instal Appx package
        /// <param name="IsFromEsupport"></param>
        /// </summary>
        /// <returns>Returns true if installation is requred else false</returns>
        public bool IsAppxInstalationRequired(bool IsFromEsupport)
        {
            // Stays false unless a branch below explicitly decides installation is needed.
            bool returnValue = false;

            try
            {
                Logger.Info("Checking for IsAppxInstalationRequired");

                // Below Windows 10 build 16299 the UWP path is never used, so installation is
                // never required.
                if (Environment.OSVersion.Version.Major < 10 || Environment.OSVersion.Version.Build < 16299)
                {
                    return returnValue;
                }

                // A non-admin user reaches the package lookup only when IsFromEsupport is true.
                if (!SupportAssistCommonUtility.CheckAdminPrivilegesForCurrentUser() && !IsFromEsupport)
                {
                    Logger.Info("Package cannot be installed : Non-Admin User");
                    return returnValue;
                }

                // The package is looked up by its family name, and then its users are checked
                // against the current account's security identifier.
                PackageManager packageManager = new PackageManager();

                // Find the SupportAssist UWP package
                IEnumerable<Package> packages = packageManager.FindPackages(packageName);

                // If require UWP application is already installed
                if (packages != null)
                {
                    // For each matching package, its users are listed by full package name. A user
                    // entry with the current account's SID in the Installed state returns false at
                    // once.
                    foreach (Package package in packages)
                    {
                        string userFullName = package.Id.FullName;

                        // Find the user information for current user
                        IEnumerable<PackageUserInformation> usersInfo = packageManager.FindUsers(userFullName);

                        foreach (var user in usersInfo)
                        {
                            // If already installed
                            if (user.UserSecurityId == WindowsIdentity.GetCurrent().User.ToString() && user.InstallState == PackageInstallState.Installed)
                            {
                                Logger.Info("Package is already installed");
                                return returnValue;
                            }
                        }
                    }

                    // Also reached when the lookup yields an empty sequence, so "no match for the
                    // current user" and "no package" both mean installation is required.
                    returnValue = true;
                }
                else
                {
                    Logger.Info("No appx Package is found");
                    returnValue = true;
                }

                Logger.Info("Appx installation required : " + returnValue.ToString());
            }
            catch (Exception exception)
            {
                Logger.Error("IsAppxInstalationRequired Failed: " + exception.StackTrace);
                // Any failure during the checks reports installation as required rather than
                // skipping it.
                returnValue = true;
            }

            return returnValue;
        }

        #endregion Public Methods
    }
}
