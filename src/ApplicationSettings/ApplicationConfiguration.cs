namespace Torritix.Services.SupportAssist.ApplicationSettings
{
    /// <summary>
    /// Configuration of the application, set by the hosting service.
    /// </summary>
    public static class ApplicationConfiguration
    {
        /// <summary>
        /// Gets the application settings.
        /// </summary>
        public static AppSettings AppSettings { get; } = new AppSettings();
    }
}
