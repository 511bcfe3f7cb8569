namespace Torritix.Services.SupportAssist.DomainModel
{
    using System;

    /// <summary>
    /// Warranty of the device.
    /// </summary>
    public class Warranty
    {
        /// <summary>
        /// Gets or sets the display name of the entitlement.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the expiry date.
        /// </summary>
        public DateTime ExpiryDate { get; set; }
    }
}
