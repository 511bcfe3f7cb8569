namespace Torritix.Services.SupportAssist.DataAccessLayer
{
    using Torritix.Services.SupportAssist.DomainModel;
    using System.Collections.Generic;

    /// <summary>
    /// Data store of the notification module: settings, features, the notification queue and the
    /// device's details.
    /// </summary>
    public interface IDataAccess
    {
        /// <summary>
        /// Gets an application setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns>The value; null when unset.</returns>
        string GetAppSettingValue(EAppSetting setting);

        /// <summary>
        /// Saves an application setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="value">The value.</param>
        /// <param name="isInsertOnly">If set to <c>true</c>, an existing value is kept.</param>
        void SaveAppSettingValue(EAppSetting setting, string value, bool isInsertOnly);

        /// <summary>
        /// Adds an entry for a notification type to the queue.
        /// </summary>
        /// <param name="name">Name of the notification type.</param>
        /// <param name="isShownToUser">Whether it counts as shown to the user.</param>
        /// <returns>The new entry; null for an unknown type.</returns>
        NotificationModel SaveNotificationQueue(string name, bool isShownToUser);

        /// <summary>
        /// Gets a queue entry.
        /// </summary>
        /// <param name="queueId">The queue ID.</param>
        /// <returns>The entry; null when there is none.</returns>
        NotificationModel GetNotificationQueueById(long queueId);

        /// <summary>
        /// Removes a queue entry.
        /// </summary>
        /// <param name="queueId">The queue ID.</param>
        /// <returns>The removed entry; null when there was none.</returns>
        NotificationModel DeleteNotificationFromQueue(int queueId);

        /// <summary>
        /// Gets the queue ID of the newest entry of a notification type.
        /// </summary>
        /// <param name="name">Name of the notification type.</param>
        /// <returns>The queue ID; 0 when there is none.</returns>
        long GetNotificationQueueIdByName(string name);

        /// <summary>
        /// Gets the entries not shown to the user, oldest first.
        /// </summary>
        /// <returns>The entries.</returns>
        IEnumerable<NotificationModel> GetAllValidAndNotShownNotificationQueue();

        /// <summary>
        /// Updates the status of a queue entry.
        /// </summary>
        /// <param name="queueId">The queue ID.</param>
        /// <param name="status">The new status.</param>
        /// <param name="isShownToUser">Whether it was shown to the user.</param>
        /// <param name="isModifiedDateUpdated">If set to <c>true</c>, ModifiedDate becomes now.</param>
        /// <returns>True when an entry changed.</returns>
        bool UpdateNotificatinQueueStatus(long queueId, ENotificationStatus status, bool isShownToUser, bool isModifiedDateUpdated);

        /// <summary>
        /// Tells whether a feature is available.
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <returns>False for an unavailable or unknown feature.</returns>
        bool IsSAFeatureAvailable(ESupportAssistFeatures feature);

        /// <summary>
        /// Tells whether a feature's behaviour is allowed for the kind of user.
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <param name="isAdmin">Whether the user is an administrator.</param>
        /// <returns>False for a behaviour not allowed or an unknown feature.</returns>
        bool IsBehaviourAvailable(ESupportAssistFeatures feature, bool isAdmin);

        /// <summary>
        /// Gets the device's details.
        /// </summary>
        /// <returns>The details; null when none are stored.</returns>
        DeviceDetails GetDeviceDetails();

        /// <summary>
        /// Gets the device's warranty.
        /// </summary>
        /// <returns>The warranty; null when none is stored.</returns>
        Warranty GetWarranty();

        /// <summary>
        /// Reads the system information from the device's details; the values stay as they are when none are stored.
        /// </summary>
        /// <param name="biosVersion">The BIOS version.</param>
        /// <param name="completeOSName">The complete OS name.</param>
        /// <param name="osEdition">The OS edition.</param>
        /// <param name="os">The operating system.</param>
        void GetSystemInfo(ref string biosVersion, ref string completeOSName, ref string osEdition, ref string os);

        /// <summary>
        /// Tells the operating system family from its name.
        /// </summary>
        /// <param name="os">The operating system name.</param>
        /// <returns>Windows10 for a name that holds "Windows 10", otherwise Other.</returns>
        EOperatingSystem GetSystemOSDetail(string os);
    }
}
