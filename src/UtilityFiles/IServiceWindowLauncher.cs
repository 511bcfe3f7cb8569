namespace Torritix.Services.SupportAssist.UtilityFiles
{
    /// <summary>
    /// Launches the windows and helpers of the product.
    /// </summary>
    public interface IServiceWindowLauncher
    {
        /// <summary>
        /// Starts a process, reads its standard output into Output and waits for it to end.
        /// </summary>
        /// <param name="launchProcessArguments">What to launch.</param>
        void LaunchProcessAndReadStdOutput(ILaunchProcessArguments launchProcessArguments);

        /// <summary>
        /// Starts the UWP helper.
        /// </summary>
        /// <param name="exePath">Path of the executable.</param>
        /// <param name="arguments">Command line arguments.</param>
        /// <returns>Whether the process started.</returns>
        bool LaunchUwpApp(string exePath, string arguments);
    }
}
