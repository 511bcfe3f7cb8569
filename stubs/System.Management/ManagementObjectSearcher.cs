// Stand-in for the Windows WMI service (System.Management), which does not run off Windows.
// It answers only "SELECT CommandLine FROM Win32_Process WHERE ProcessId = N", from /proc/N/cmdline.
namespace System.Management
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Runs a WMI query for the command line of one process.
    /// </summary>
    public class ManagementObjectSearcher : IDisposable
    {
        /// <summary>
        /// The one query form that is answered.
        /// </summary>
        private static readonly Regex ProcessQuery = new Regex(@"^SELECT\s+CommandLine\s+FROM\s+Win32_Process\s+WHERE\s+ProcessId\s*=\s*(\d+)$", RegexOptions.IgnoreCase);

        /// <summary>
        /// The query text.
        /// </summary>
        private readonly string queryString;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagementObjectSearcher" /> class.
        /// </summary>
        /// <param name="queryString">The WQL query.</param>
        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        /// <summary>
        /// Runs the query.
        /// </summary>
        /// <returns>One row for a running process, none for a process that is gone.</returns>
        public IReadOnlyList<ManagementObject> Get()
        {
            Match match = ProcessQuery.Match(queryString.Trim());
            if (!match.Success)
            {
                throw new NotSupportedException("Query not supported by the WMI stand-in: " + queryString);
            }

            List<ManagementObject> rows = new List<ManagementObject>();
            try
            {
                string[] arguments = File.ReadAllText("/proc/" + match.Groups[1].Value + "/cmdline").Split('\0', StringSplitOptions.RemoveEmptyEntries);
                rows.Add(new ManagementObject(new Dictionary<string, object> { ["CommandLine"] = string.Join(" ", arguments) }));
            }
            catch (IOException)
            {
                // The process has ended.
            }
            return rows;
        }

        /// <summary>
        /// Releases the searcher; it holds nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One result row of a WMI query.
    /// </summary>
    public class ManagementObject
    {
        /// <summary>
        /// Property values by name.
        /// </summary>
        private readonly IDictionary<string, object> properties;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagementObject" /> class.
        /// </summary>
        /// <param name="properties">Property values by name.</param>
        internal ManagementObject(IDictionary<string, object> properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// Gets a property value by name.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        public object this[string propertyName] => properties[propertyName];
    }
}
