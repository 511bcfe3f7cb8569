namespace Torritix.Services.SupportAssist.DomainModel
{
    /// <summary>
    /// Features that gate notifications.
    /// </summary>
    public enum ESupportAssistFeatures
    {
        /// <summary>
        /// Warranty status notifications.
        /// </summary>
        WarrantyStatusNotification,

        /// <summary>
        /// Incident prediction notifications.
        /// </summary>
        InciPredictiveNotification,

        /// <summary>
        /// Notifications broadcast from PcDr.
        /// </summary>
        PcdrNotification
    }
}
