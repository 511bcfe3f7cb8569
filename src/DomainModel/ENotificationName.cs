namespace Torritix.Services.SupportAssist.DomainModel
{
    /// <summary>
    /// Notification names that the notification logic tests for.
    /// </summary>
    public enum ENotificationName
    {
        /// <summary>
        /// Warranty expiry notification.
        /// </summary>
        WarrantyStatus,

        /// <summary>
        /// Warranty alert; its name carries a value after "_".
        /// </summary>
        PSAWarrantyAlert,

        /// <summary>
        /// Incident prediction notifications (InciPredictive1 to InciPredictive4).
        /// </summary>
        InciPredictive,

        /// <summary>
        /// Critical notification, shown even when notifications are turned off.
        /// </summary>
        CriticalNotification,

        /// <summary>
        /// Default notification, shown even when notifications are turned off.
        /// </summary>
        DefaultNotification
    }
}
