namespace Torritix.Services.SupportAssist.DomainModel
{
    /// <summary>
    /// Application settings kept in the data store.
    /// </summary>
    public enum EAppSetting
    {
        /// <summary>
        /// Queue ID of the notification on screen.
        /// </summary>
        DisplayingNotificationQueueID,

        /// <summary>
        /// Idle time threshold, in seconds.
        /// </summary>
        IdleTimeValue,

        /// <summary>
        /// "true" allows notifications, "false" drops all but critical and default ones.
        /// </summary>
        TurnOffNotifications
    }
}
