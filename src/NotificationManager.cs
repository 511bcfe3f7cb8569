/*
 * Entry point for pushing and removing notifications. PushNotification filters by feature
 * availability and by the TurnOffNotifications setting, then hands the type or name to a new
 * NotificationCommand. The delete methods remove the queue entry through the data layer and, on
 * Windows 10, also remove the matching toast from the Windows notification history. The other
 * methods lazily create a NotificationCommand in requiredCommand and forward to it, so they reuse
 * whatever command the last allowed push created. Push and delete log and swallow exceptions,
 * while the forwarding methods let them propagate.
 */
namespace Torritix.Services.SupportAssist.Notification
{
    using Torritix.Services.SupportAssist.DataAccessLayer;
    using Torritix.Services.SupportAssist.DomainModel;
    using Torritix.Services.SupportAssist.Logger;
    using Torritix.Services.SupportAssist.Notification.Command;
    using Torritix.Services.SupportAssist.Persistence.Helpers;
    using Torritix.Services.SupportAssist.UtilityFiles;
    using Unity;
    using System;
    using System.Diagnostics;
    using System.Management;
    using Windows.UI.Notifications;

    public class NotificationManager : INotificationManager
    {
        /// <summary>
        ///  Creating instance of logger class
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetLogger(typeof(NotificationManager));

        /// <summary>
        /// Set by Unity property injection. PushNotification and both delete methods depend on it.
        /// </summary>
        [Dependency]
        public IDataAccess DataAccessObj { get; set; }

        /// <summary>
        /// Replaced by a new command on each allowed push, and created on first use by the
        /// forwarding methods.
        /// </summary>
        private ICommand requiredCommand;

        public NotificationManager()
        {
        }

        /// <summary>
        /// Push notification based on type
        /// </summary>
        /// <param name="type">Notification type</param>
        /// <param name="pcdrNotificationName">Push notification name for a job which is present in core database </param>
        public void PushNotification(string type, string pcdrNotificationName = "")
        {
            try
            {
                // If the type suffixed with "Notification" names a feature in ESupportAssistFeatures
                // and that feature is not available, the notification is dropped.
                if (Enum.TryParse(type + "Notification", out ESupportAssistFeatures notification) && !DataAccessObj.IsSAFeatureAvailable(notification))
                {
                    Logger.Info(notification.ToString() + " Notification featuer is not available so it will be dropped.");
                    return;
                }
                // Here TRUE lets notifications through and FALSE blocks all but Critical and
                // Default. An unset value becomes TRUE. Text that Convert.ToBoolean cannot parse
                // throws, and the catch below drops the notification.
                string notificationsTurnOffStatus = DataAccessObj.GetAppSettingValue(EAppSetting.TurnOffNotifications);
                if (string.IsNullOrEmpty(notificationsTurnOffStatus))
                {
                    notificationsTurnOffStatus = "TRUE";
                }
                //Allowing critical and default notifications always
                if (type == ENotificationName.CriticalNotification.ToString() || type == ENotificationName.DefaultNotification.ToString()
                    || Convert.ToBoolean(notificationsTurnOffStatus.ToLower()))
                {
                    // A non-empty pcdr name replaces the type as the key passed to
                    // CreateNotification.
                    Logger.Info("PushNotification for NotificationType : " + type);
                    requiredCommand = new NotificationCommand();
                    requiredCommand.CreateNotification(String.IsNullOrEmpty(pcdrNotificationName) ? type : pcdrNotificationName);
                }
                else
                {
                    Logger.Info("Notifications are disabled.");
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, without the exception message.
                Logger.Info("Exception-PushNotification : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Delete notification based on Queue ID
        /// </summary>
        /// <param name="queueId">Queue ID</param>
        public void DeleteNotification(int queueId)
        {
            try
            {
                // The queue entry is removed first. A null result ends the method without touching
                // any toast.
                NotificationModel notificationData = DataAccessObj.DeleteNotificationFromQueue(queueId);
                if (notificationData == null)
                {
                    return;
                }

                // Remove Toast notification on Windows 10
                string biosVersion = string.Empty;
                string completeOSName = string.Empty;
                string osEdition = string.Empty;
                string os = string.Empty;
                // GetSystemInfo fills the four strings by ref. Only os is used, to decide the
                // Windows version.
                DataAccessObj.GetSystemInfo(ref biosVersion, ref completeOSName, ref osEdition, ref os);
                if (DataAccessObj.GetSystemOSDetail(os) == EOperatingSystem.Windows10)
                {
                    RemoveToastNotification(notificationData, queueId);
                }
            }
            catch (Exception ex)
            {
                Logger.Info("NotificationManager:DeleteNotification- " + queueId + " " + ex.Message);
            }
        }

        /// <summary>
        /// Remove Toast notification on Win10
        /// </summary>
        /// <param name="notificationData">NotificationData</param>
        /// <param name="queueId">Queue ID</param>
        private void RemoveToastNotification(NotificationModel notificationData, int queueId)
        {
            Logger.Info("Removing Toast Notification : " + notificationData.Name);
            ToastNotificationHistory toastNotificationHistory = ToastNotificationManager.History;
            // Removes the toast whose tag is the queue ID and whose group is the model's TypeId,
            // under the fixed app ID. The null-conditional skips removal when History is null.
            toastNotificationHistory?.Remove(queueId.ToString(), notificationData.TypeId.ToString(), "TorritixInc.TorritixSupportAssistforPCs_htrsf667h5kn2!App");
        }

        /// <summary>
        /// Delete notification based on Notification Name
        /// </summary>
        /// <param name="name">Notification name</param>
        public void DeleteNotification(string name)
        {
            try
            {
                long queueId = DataAccessObj.GetNotificationQueueIdByName(name);
                // Convert.ToInt32 throws OverflowException for an ID outside int range. The catch
                // below logs that, and the inner call itself also catches its own errors.
                DeleteNotification(Convert.ToInt32(queueId));
            }
            catch (Exception ex)
            {
                Logger.Info("NotificationManager:DeleteNotification- " + name + " " + ex.Message);
            }
        }

        /// <summary>
        /// Delete all notification related files while uninstalling SA App
        /// </summary>
        public void DeleteNotificationWhileUninstall()
        {
            if (requiredCommand == null)
            {
                requiredCommand = new NotificationCommand();
            }
            // Wait blocks until the command's async cleanup finishes. A failure reaches the caller
            // wrapped in an AggregateException.
            requiredCommand.DeleteNotificationWhileUninstall().Wait();
        }

        /// <summary>
        /// Notification methods to be called on session change.
        /// </summary>
        public void ShowNotificationsOnSessionChange()
        {
            if (requiredCommand == null)
            {
                requiredCommand = new NotificationCommand();
            }
            requiredCommand.ShowNotificationsOnSessionChange();
        }

        /// <summary>
        /// Shows an already-built model through the command's version-dependent path. The click
        /// feed is recorded unless the caller passes false.
        /// </summary>
        public void ShowNotificationsOnRestart(NotificationModel model, bool isClickFeedRequired = true)
        {
            if (requiredCommand == null)
            {
                requiredCommand = new NotificationCommand();
            }
            requiredCommand.ProcessNotificationBasedOnWindowsVersion(model, isClickFeedRequired);
        }

        /// <summary>
        /// Check for AppxInstration 
        /// </summary>
        public bool IsAppxExist()
        {
            if (requiredCommand == null)
            {
                requiredCommand = new NotificationCommand();
            }
            // Passes false to the command and returns its answer unchanged.
            return requiredCommand.IsAppxInstalationRequired(false);
        }
    }
}
