namespace Torritix.Services.SupportAssist.DomainModel
{
    using System;

    /// <summary>
    /// A queued notification with the fields of its notification type.
    /// </summary>
    public class NotificationModel
    {
        /// <summary>
        /// Gets or sets the queue ID.
        /// </summary>
        public long QueueId { get; set; }

        /// <summary>
        /// Gets or sets the notification type name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the notification type ID.
        /// </summary>
        public int TypeId { get; set; }

        /// <summary>
        /// Gets or sets the title resource name, or the title once resolved.
        /// </summary>
        public string TitleId { get; set; }

        /// <summary>
        /// Gets or sets the description resource name, or the description once resolved.
        /// </summary>
        public string DescriptionID { get; set; }

        /// <summary>
        /// Gets or sets the button resource name, "NA" for none.
        /// </summary>
        public string ButtonId { get; set; }

        /// <summary>
        /// Gets or sets the sub text resource name, "NA" for none.
        /// </summary>
        public string SubTextId { get; set; }

        /// <summary>
        /// Gets or sets the heroic image file name.
        /// </summary>
        public string HeroicImageFileName { get; set; }

        /// <summary>
        /// Gets or sets the priority; a lower value wins.
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// Gets or sets the snoozing duration.
        /// </summary>
        public int SnoozingDuration { get; set; }

        /// <summary>
        /// Gets or sets the persistance duration.
        /// </summary>
        public int PersistanceDuration { get; set; }

        /// <summary>
        /// Gets or sets the toast duration.
        /// </summary>
        public int ToastDuration { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the notification was shown to the user.
        /// </summary>
        public bool IsShownToUser { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the takeover notification is shown.
        /// </summary>
        public bool IsShowTakeOverNotification { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the notification comes from PcDr.
        /// </summary>
        public bool IsFromPcDr { get; set; }

        /// <summary>
        /// Gets or sets the session ID.
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// Gets or sets the modified date.
        /// </summary>
        public DateTime ModifiedDate { get; set; }
    }
}
