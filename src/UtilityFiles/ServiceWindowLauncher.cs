namespace Torritix.Services.SupportAssist.UtilityFiles
{
    using Torritix.Services.SupportAssist.Logger;
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Launches processes directly, without a shell. Failures are logged, not thrown.
    /// </summary>
    public class ServiceWindowLauncher : IServiceWindowLauncher
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetLogger(typeof(ServiceWindowLauncher));

        /// <summary>
        /// Starts a process, reads its standard output into Output and waits for it to end.
        /// </summary>
        /// <param name="launchProcessArguments">What to launch.</param>
        public void LaunchProcessAndReadStdOutput(ILaunchProcessArguments launchProcessArguments)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(launchProcessArguments.ExePath, launchProcessArguments.Arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };
                using (Process process = Process.Start(startInfo))
                {
                    launchProcessArguments.Output = process.StandardOutput.ReadToEnd().Trim();
                    process.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("ServiceWindowLauncher:LaunchProcessAndReadStdOutput- " + ex.Message);
            }
        }

        /// <summary>
        /// Starts the UWP helper.
        /// </summary>
        /// <param name="exePath">Path of the executable.</param>
        /// <param name="arguments">Command line arguments.</param>
        /// <returns>Whether the process started.</returns>
        public bool LaunchUwpApp(string exePath, string arguments)
        {
            try
            {
                using (Process process = Process.Start(new ProcessStartInfo(exePath, arguments) { UseShellExecute = false }))
                {
                    return process != null;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("ServiceWindowLauncher:LaunchUwpApp- " + ex.Message);
                return false;
            }
        }
    }
}
