namespace Torritix.Services.SupportAssist.DomainModel
{
    /// <summary>
    /// Details of the device written to the click feed.
    /// </summary>
    public class DeviceDetails
    {
        /// <summary>
        /// Gets or sets the service tag.
        /// </summary>
        public string ServiceTag { get; set; }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Gets or sets the product version.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the operating system.
        /// </summary>
        public string OperatingSystem { get; set; }

        /// <summary>
        /// Gets or sets the service pack.
        /// </summary>
        public string ServicePack { get; set; }

        /// <summary>
        /// Gets or sets the OS edition ID.
        /// </summary>
        public string EditionID { get; set; }

        /// <summary>
        /// Gets or sets the OS architecture.
        /// </summary>
        public string OSArchitecture { get; set; }
    }
}
