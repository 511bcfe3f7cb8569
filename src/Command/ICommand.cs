namespace Torritix.Services.SupportAssist.Notification.Command
{
    using Torritix.Services.SupportAssist.DomainModel;
    using System.Threading.Tasks;
    /// <summary>
    /// Command contract behind notification handling: create, re-show, clear on uninstall, and
    /// check whether the companion store app needs installing.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Creates the notification.
        /// </summary>
        /// <param name="type">The type.</param>
        void CreateNotification(string type);

        /// <summary>
        /// To show the valid notification based on IsShownToUser for Non-Admin User on session change to active
        /// if IsShownToUser is true, Call ProcessNotificationBasedOnWindowsVersion to reshow notification
        /// </summary>
        void ShowNotificationsOnSessionChange();

        /// <summary>
        /// Processes the notification based on windows version.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="isClickFeedRequired">if set to <c>true</c> [is click feed required].</param>
        void ProcessNotificationBasedOnWindowsVersion(NotificationModel model, bool isClickFeedRequired = true);

        /// <summary>
        /// Delete all the notification
        /// </summary>
        /// <returns>Task</returns>
        Task DeleteNotificationWhileUninstall();

        /// <summary>
        /// Install APPX
        /// <param name="IsFromEsupport"></param>
        /// </summary>
        /// <returns>true or false</returns>
        bool IsAppxInstalationRequired(bool IsFromEsupport=false);
    }
}
