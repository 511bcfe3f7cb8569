namespace Torritix.Services.SupportAssist.DomainModel
{
    /// <summary>
    /// Operating system families that the notification logic tells apart.
    /// </summary>
    public enum EOperatingSystem
    {
        /// <summary>
        /// Any other operating system.
        /// </summary>
        Other,

        /// <summary>
        /// Windows 10.
        /// </summary>
        Windows10
    }
}
