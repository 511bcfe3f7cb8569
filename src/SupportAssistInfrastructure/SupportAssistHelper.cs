namespace Torritix.Services.SupportAssist.SupportAssistInfrastructure
{
    using Torritix.Services.SupportAssist.DomainModel;
    using System;

    /// <summary>
    /// Helpers about the device's warranty.
    /// </summary>
    public class SupportAssistHelper : ISupportAssistHelper
    {
        /// <summary>
        /// Gets the date on which the warranty ends.
        /// </summary>
        /// <param name="warranty">The warranty, or null.</param>
        /// <returns>The expiry date; DateTime.MinValue for no warranty.</returns>
        public DateTime GetLongestWarrantyExpiryDate(Warranty warranty)
        {
            return warranty?.ExpiryDate ?? DateTime.MinValue;
        }
    }
}
