namespace Torritix.Services.SupportAssist.Notification
{
    #region Namespace

    using Torritix.Services.SupportAssist.DomainModel;

    #endregion Namespace

    /// <summary>
    /// Manager-level contract for pushing, deleting and re-showing queued notifications and for
    /// checking the companion app.
    /// </summary>
    public interface INotificationManager
    {
        /// <summary>
        /// Create and Process notification which are to be displayed to user.
        /// </summary>
        /// <param name="type">Type of notification (InciPrediction, ProNotification, BatteryWarn or CommScanRequired).</param>
        /// <param name="pcdrNotificationName">Notification name received through Pcdr notification.</param>
        void PushNotification(string type, string pcdrNotificationName = "");

        /// <summary>
        /// Delete the notification while deleting post like Change Off/ Change Off-Preview
        /// </summary>
        /// <param name="queueId">Queue Id of the notification</param>
        void DeleteNotification(int queueId);

        /// <summary>
        /// Delete the notification while deleting post like Change Off/ Change Off-Preview
        /// </summary>
        /// <param name="name">Name of the notification</param>
        void DeleteNotification(string name);

        /// <summary>
        /// Delete all the notification
        /// </summary>
        void DeleteNotificationWhileUninstall();

        /// <summary>
        /// To show the valid notification based on IsShownToUser for Non-Admin User on session change to active
        /// if IsShownToUser is true, Call ProcessNotificationBasedOnWindowsVersion to reshow notification
        /// </summary>
        void ShowNotificationsOnSessionChange();

        /// <summary>
        /// Shows the notification during logon.
        /// </summary>
        /// <param name="model">The notification model.</param>
        /// <param name="isClickFeedRequired">if set to <c>true</c> [is click feed required].</param>
        void ShowNotificationsOnRestart(NotificationModel model, bool isClickFeedRequired = true);

        /// <summary>
        /// Whether appx exist, in this case checking for EndUserApp
        /// </summary>
        /// <returns>true or false</returns>
        bool IsAppxExist();
    }
}
