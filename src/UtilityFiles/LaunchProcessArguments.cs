namespace Torritix.Services.SupportAssist.UtilityFiles
{
    /// <summary>
    /// What to launch and, after the launch, what it wrote to standard output.
    /// </summary>
    public class LaunchProcessArguments : ILaunchProcessArguments
    {
        /// <summary>
        /// Gets or sets the path of the executable.
        /// </summary>
        public string ExePath { get; set; }

        /// <summary>
        /// Gets or sets the command line arguments.
        /// </summary>
        public string Arguments { get; set; }

        /// <summary>
        /// Gets or sets the standard output of the process.
        /// </summary>
        public string Output { get; set; }
    }
}
