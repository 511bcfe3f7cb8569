namespace Torritix.Services.SupportAssist.FactoryHelper
{
    using System;
    using System.IO;

    /// <summary>
    /// Folders and files of the service.
    /// </summary>
    public static class FactoryConstant
    {
        /// <summary>
        /// Gets or sets the data folder; by default Torritix/SupportAssist in the common application data folder.
        /// </summary>
        public static string DataFolderPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torritix", "SupportAssist");

        /// <summary>
        /// Gets the folder of ClickFeed.txt.
        /// </summary>
        public static string ClickFeedLogFilePath => DataFolderPath;

        /// <summary>
        /// Gets the path of the database file.
        /// </summary>
        public static string DatabaseFilePath => Path.Combine(DataFolderPath, "SupportAssist.db");
    }
}
