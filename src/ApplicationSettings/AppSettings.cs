namespace Torritix.Services.SupportAssist.ApplicationSettings
{
    /// <summary>
    /// Settings of the installed edition; false unless the hosting service sets them.
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether this is the commercial edition.
        /// </summary>
        public bool IsCommercial { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is the Promanage edition.
        /// </summary>
        public bool IsPromanage { get; set; }
    }
}
