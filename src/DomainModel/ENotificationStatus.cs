namespace Torritix.Services.SupportAssist.DomainModel
{
    /// <summary>
    /// Status of a notification queue entry.
    /// </summary>
    public enum ENotificationStatus
    {
        /// <summary>
        /// Queued and not processed yet.
        /// </summary>
        Queued,

        /// <summary>
        /// Shown to the user.
        /// </summary>
        Shown,

        /// <summary>
        /// Shown with a delay, or held back, and still open.
        /// </summary>
        DelayShown
    }
}
