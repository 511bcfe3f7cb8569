namespace Torritix.Services.SupportAssist.DomainModel
{
    /// <summary>
    /// One click-feed entry.
    /// </summary>
    public class ClickFeedLogs
    {
        /// <summary>
        /// Gets or sets the page.
        /// </summary>
        public string page { get; set; }

        /// <summary>
        /// Gets or sets the page section.
        /// </summary>
        public string pageSection { get; set; }

        /// <summary>
        /// Gets or sets the first detail.
        /// </summary>
        public string details1 { get; set; }

        /// <summary>
        /// Gets or sets the second detail.
        /// </summary>
        public string details2 { get; set; }

        /// <summary>
        /// Gets or sets the session ID.
        /// </summary>
        public string sessionid { get; set; }
    }
}
