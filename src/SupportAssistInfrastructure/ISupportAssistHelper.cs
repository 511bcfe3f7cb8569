namespace Torritix.Services.SupportAssist.SupportAssistInfrastructure
{
    using Torritix.Services.SupportAssist.DomainModel;
    using System;

    /// <summary>
    /// Helpers about the device's warranty.
    /// </summary>
    public interface ISupportAssistHelper
    {
        /// <summary>
        /// Gets the date on which the warranty ends.
        /// </summary>
        /// <param name="warranty">The warranty, or null.</param>
        /// <returns>The expiry date; DateTime.MinValue for no warranty.</returns>
        DateTime GetLongestWarrantyExpiryDate(Warranty warranty);
    }
}
