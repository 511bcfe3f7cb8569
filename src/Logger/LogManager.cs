namespace Torritix.Services.SupportAssist.Logger
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Hands out loggers that write one line per entry to standard error: time, level, type name
    /// and message.
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Gets the logger for a type.
        /// </summary>
        /// <param name="type">The type that logs.</param>
        /// <returns>The logger.</returns>
        public static ILogger GetLogger(Type type)
        {
            return new StandardErrorLogger(type.Name);
        }

        /// <summary>
        /// Logger writing to standard error.
        /// </summary>
        private class StandardErrorLogger : ILogger
        {
            /// <summary>
            /// Name of the type that logs.
            /// </summary>
            private readonly string typeName;

            /// <summary>
            /// Initializes a new instance of the <see cref="StandardErrorLogger" /> class.
            /// </summary>
            /// <param name="typeName">Name of the type that logs.</param>
            public StandardErrorLogger(string typeName)
            {
                this.typeName = typeName;
            }

            /// <summary>
            /// Logs an informational message.
            /// </summary>
            /// <param name="message">The message.</param>
            public void Info(string message) => Write("INFO", message);

            /// <summary>
            /// Logs an error message.
            /// </summary>
            /// <param name="message">The message.</param>
            public void Error(string message) => Write("ERROR", message);

            /// <summary>
            /// Logs a debug message.
            /// </summary>
            /// <param name="message">The message.</param>
            public void Debug(string message) => Write("DEBUG", message);

            /// <summary>
            /// Writes one entry.
            /// </summary>
            /// <param name="level">The level.</param>
            /// <param name="message">The message.</param>
            private void Write(string level, string message)
            {
                Console.Error.WriteLine(string.Format("{0} {1} {2} - {3}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture), level, typeName, message));
            }
        }
    }
}
