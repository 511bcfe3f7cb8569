/*
 * Decides whether a queued notification should be shown through the separate UI process, and
 * launches that process to show it. IsValidForNotification looks at running UI processes through
 * WMI, reads their command lines, and compares priorities with the notification recorded in the
 * DisplayingNotificationQueueID app setting. It records the new queue ID whenever it decides on
 * display. That setting is the state shared between calls. NotifyMessageUsingSupportAssist then
 * checks the executable's signature, resolves display text through GetResourceValues, and passes
 * the queue ID and strings as quoted command-line arguments.
 */
namespace Torritix.Services.SupportAssist.Notification.Command
{
    using Torritix.Services.SupportAssist.CommonUtilities;
    using Torritix.Services.SupportAssist.DataAccessLayer;
    using Torritix.Services.SupportAssist.DomainModel;
    using Torritix.Services.SupportAssist.Logger;
    using Torritix.Services.SupportAssist.Persistence.Helpers;
    using Torritix.Services.SupportAssist.SecurityUtility;
    using Torritix.Services.SupportAssist.SupportAssistInfrastructure;
    using Torritix.Services.SupportAssist.SupportAssistShared.Resources;
    using Torritix.Services.SupportAssist.UtilityFiles;
    using Torritix.Services.SupportAssist.WorkflowEngine;
    using Unity;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Management;
    using System.Reflection;

    /// <summary>
    /// Abstract holder of the shared notification logic. The Dependency-marked properties are
    /// filled by Unity property injection when an instance is built through the container, and stay
    /// null otherwise.
    /// </summary>
    public abstract class BaseNotification
    {
        /// <summary>
        /// Logger
        /// </summary>
        protected static readonly ILogger Logger = LogManager.GetLogger(typeof(BaseNotification));

        /// <summary>
        /// WebApiClient property. 
        /// This is used to store the IWebApiClient object.
        /// </summary>
        [Dependency]
        public IWebApiClient WebApiClient { get; set; }

        /// <summary>
        /// WorkflowEngineManager property. 
        /// This is used to store the IWorkflowEngineManager object
        /// </summary>
        [Dependency]
        public IWorkflowEngineManager WorkflowEngineManager { get; set; }

        /// <summary>
        /// DataAccessObj property.
        /// This is used to store the IDataAccess object
        /// </summary>
        [Dependency]
        public IDataAccess DataAccessObj { get; set; }

        /// <summary>
        /// Gets or sets serviceWindowLauncher
        /// </summary>
        [Dependency]
        public IServiceWindowLauncher ServiceWindowLauncher { get; set; }

        /// <summary>
        /// Gets or sets launchProcessArguments.
        /// </summary>
        [Dependency]
        public ILaunchProcessArguments LaunchProcessArguments { get; set; }

        /// <summary>
        /// NotificationManager property
        /// </summary>
        [Dependency]
        public INotificationManager NotificationManager { get; set; }

        /// <summary>
        /// Check the Notification to see if we have to notify this or not
        /// </summary>
        /// <param name="queueModel">NotificationModel</param>
        /// <returns>Returns true if needed to be notified</returns>
        public bool IsValidForNotification(NotificationModel queueModel)
        {
            // A null model is never displayed and leaves the stored displaying ID untouched.
            if (queueModel == null)
            {
                return false;
            }
            bool isDisplayRequired = false;
            // Every process with this name is examined. When none is running, the else branch
            // below displays straight away.
            Process[] processes = Process.GetProcessesByName("SupportAssistUI");
            if (processes.Length > 0) //UI is Running
            {
                foreach (Process process in processes)
                {
                    // Reads the command line of this one process ID from WMI Win32_Process. The
                    // command line is how a notify-mode UI is told apart from a UI running in any
                    // other mode.
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + process.Id))
                    {
                        Logger.Info("PreWin10 Notification : UI Exists");
                        foreach (ManagementObject item in searcher.Get())
                        {
                            Logger.Info("PreWin10 Notification :" + item["CommandLine"].ToString().ToLower());
                            // The match ignores case because the command line is lower-cased
                            // first. The launch below passes Command=Notify, so this finds a UI
                            // started by NotifyMessageUsingSupportAssist.
                            if (item["CommandLine"].ToString().ToLower().Contains("command=notify"))
                            {
                                // If the setting is missing or not a number, TryParse leaves the
                                // value at 0, which is treated as nothing being displayed.
                                long.TryParse(DataAccessObj.GetAppSettingValue(EAppSetting.DisplayingNotificationQueueID), out long currentDisplayingQueueID);
                                // When no notification is recorded, this one claims the slot and
                                // the method returns true at once, without checking any remaining
                                // processes.
                                if (currentDisplayingQueueID <= 0)
                                {
                                    DataAccessObj.SaveAppSettingValue(EAppSetting.DisplayingNotificationQueueID, queueModel.QueueId.ToString(), false);
                                    return true;
                                }

                                //Get Current displaying notification model
                                NotificationModel currentDisplayingModel = DataAccessObj.GetNotificationQueueById(currentDisplayingQueueID);
                                // A lower or equal Priority number wins. For example, a new
                                // Priority 1 against a displayed 2 replaces it, while a new 3
                                // against 2 does not. If the recorded model cannot be loaded, this
                                // branch is not taken.
                                if (currentDisplayingModel != null && queueModel.Priority <= currentDisplayingModel.Priority)
                                {
                                    isDisplayRequired = true;
                                    DataAccessObj.SaveAppSettingValue(EAppSetting.DisplayingNotificationQueueID, queueModel.QueueId.ToString(), false);
                                    Logger.Info("Killing Notification :" + item["CommandLine"].ToString().ToLower());

                                    if (item["CommandLine"].ToString().ToLower().Contains("command=notify"))
                                    {
                                        // Ends the running notify-mode UI so that the new
                                        // notification can be launched in its place.
                                        process.Kill();
                                    }
                                    // Break leaves only the loop over WMI results. Any other UI
                                    // processes are still examined afterwards.
                                    break;
                                }
                                else
                                {
                                    // The displayed notification keeps its slot. isDisplayRequired
                                    // keeps whatever value earlier iterations gave it.
                                    Logger.Info("High priority notification is already running.");
                                    Logger.Info("SupportAssist is running in Notify Mode");
                                }
                            }
                            else
                            {
                                // A UI running in any other mode does not block the notification.
                                // Its ID is recorded and display goes ahead.
                                Logger.Info("PreWin10 Notification :: SupportAssist is running other than Notify Mode");
                                DataAccessObj.SaveAppSettingValue(EAppSetting.DisplayingNotificationQueueID, queueModel.QueueId.ToString(), false);
                                isDisplayRequired = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // With no UI process running, the notification always displays and becomes the
                // recorded one.
                Logger.Info("PreWin10 Notification :: SupportAssist UI is not running");
                isDisplayRequired = true;
                DataAccessObj.SaveAppSettingValue(EAppSetting.DisplayingNotificationQueueID, queueModel.QueueId.ToString(), false);
            }

            // True only if some branch chose display. With several processes, each chosen display
            // overwrites the stored ID, so the last one stays.
            return isDisplayRequired;
        }

        /// <summary>
        /// Notifies message using Support Assist Window
        /// </summary>
        /// <param name="notificationModel">NotificationModel</param>
        /// <param name="isTakeOverNotificationRequired">Is TakeOver Notification Required</param>
        public void NotifyMessageUsingSupportAssist(NotificationModel notificationModel, bool isTakeOverNotificationRequired)
        {
            try
            {
                // The UI executable is expected in the same folder as the running assembly.
                string PathToExecute = Path.Combine(Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName, "SupportAssistUI.exe");

                // The process is launched only when the signature and subject check passes.
                // Otherwise the method does nothing and logs nothing.
                if (CertificateUtility.ValidateCertificateSignatureAndSubject(PathToExecute))
                {
                    notificationModel = GetResourceValues(notificationModel);
                    // Resolves a new ILaunchProcessArguments from the shared container, replacing
                    // the injected one. This means NotificationUnityResolver.UnityContainer must
                    // be set before this runs.
                    LaunchProcessArguments = NotificationUnityResolver.UnityContainer.Resolve<ILaunchProcessArguments>();
                    LaunchProcessArguments.ExePath = PathToExecute;
                    // Every argument is wrapped in double quotes, because {0} is the quote
                    // character. QueueID carries the take-over flag after an underscore: queue 12
                    // with take-over gives QueueID=12_True. Titles longer than 48 characters are
                    // cut to 45 plus "...", so a 60-character title becomes 48 characters.
                    LaunchProcessArguments.Arguments = string.Format(" {0}{1}{0} {0}QueueID={2}{0} {0}TitleId={3}{0} {0}DescriptionID={4}{0} {0}SnoozingDuration={5}{0} {0}PersistanceDuration={6}{0} {0}IsShownToUser={7}{0}", '"',
                        "Command=Notify",
                        notificationModel.QueueId.ToString() + "_" + isTakeOverNotificationRequired.ToString(),
                        (notificationModel.TitleId.Length <= 48) ? notificationModel.TitleId : notificationModel.TitleId.Substring(0, 45) + "...",
                        notificationModel.DescriptionID,
                        notificationModel.SnoozingDuration,
                        notificationModel.PersistanceDuration,
                        notificationModel.IsShownToUser);

                    // Runs the UI with these arguments. The output it reads back is not used here.
                    ServiceWindowLauncher.LaunchProcessAndReadStdOutput(LaunchProcessArguments);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged at Info level and swallowed, so callers never see an
                // exception. This includes an unset container or a null model.
                Logger.Info("Error : Failed to notify message, " + ex.Message);
            }
        }

        /// <summary>
        /// Get TitleID and DescriptionID from Resource Files
        /// </summary>
        protected NotificationModel GetResourceValues(NotificationModel _notificationInfo)
        {
            // Models flagged IsFromPcDr are returned unchanged, with none of their IDs resolved.
            if (_notificationInfo.IsFromPcDr)
            {
                // Do nothing
            }
            else
            {
                // Only a Name that parses exactly to WarrantyStatus takes the day-count path.
                // Enum.IsDefined is checked first, so Enum.Parse is never reached for an unknown
                // name.
                if (_notificationInfo.Name != string.Empty && Enum.IsDefined(typeof(ENotificationName), _notificationInfo.Name) && (ENotificationName)Enum.Parse(typeof(ENotificationName), _notificationInfo.Name) == ENotificationName.WarrantyStatus)
                {
                    Warranty warranty = DataAccessObj.GetWarranty();
                    DateTime latestWarrantyDate = NotificationUnityResolver.UnityContainer.Resolve<ISupportAssistHelper>().GetLongestWarrantyExpiryDate(warranty);
                    // Days are counted between calendar dates, so the time of day does not matter:
                    // an expiry on the 20th checked on the 15th gives 5.
                    int NoOfDaysToExpiry = Convert.ToInt32((latestWarrantyDate.Date - DateTime.Now.Date).TotalDays);
                    _notificationInfo = NotificationUtility.HandleDynamicResourceMsgs(_notificationInfo, NoOfDaysToExpiry);
                }
                else
                {
                    if (_notificationInfo.Name.Contains(ENotificationName.PSAWarrantyAlert.ToString()))
                    {
                        // The resolved title is used as a format string, and the second
                        // underscore-separated part of Name fills its {0}.
                        _notificationInfo.TitleId = string.Format(NotificationUtility.GetResourceStringValue(_notificationInfo.TitleId), _notificationInfo.Name.Split('_')[1]);
                    }
                    else
                    {
                        _notificationInfo.TitleId = NotificationUtility.GetResourceStringValue(_notificationInfo.TitleId);
                    }
                    _notificationInfo.DescriptionID = NotificationUtility.GetResourceStringValue(_notificationInfo.DescriptionID);
                    // "NA" is kept as is instead of being looked up as a resource name. The same
                    // applies to SubTextId below.
                    if (_notificationInfo.ButtonId != "NA")
                    {
                        _notificationInfo.ButtonId = NotificationUtility.GetResourceStringValue(_notificationInfo.ButtonId);
                    }
                    if (_notificationInfo.SubTextId != "NA")
                    {
                        _notificationInfo.SubTextId = NotificationUtility.GetResourceStringValue(_notificationInfo.SubTextId);
                    }
                }
            }
            // Returns the same instance that was passed in, changed in place.
            return _notificationInfo;
        }
    }
}
