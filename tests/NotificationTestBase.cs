[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Torritix.Services.SupportAssist.Notification.Tests
{
    using Torritix.Services.SupportAssist.DataAccessLayer;
    using Torritix.Services.SupportAssist.FactoryHelper;
    using Microsoft.Data.Sqlite;
    using Unity;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Joins the module as the hosting service does, on a new data folder for each test.
    /// </summary>
    public abstract class NotificationTestBase : IDisposable
    {
        /// <summary>
        /// The data folder of this test.
        /// </summary>
        protected readonly string DataFolder = Directory.CreateTempSubdirectory("notification").FullName;

        /// <summary>
        /// SupportAssistUI processes started by this test.
        /// </summary>
        private readonly List<Process> processes = new List<Process>();

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationTestBase" /> class.
        /// </summary>
        protected NotificationTestBase()
        {
            FactoryConstant.DataFolderPath = DataFolder;
            NotificationUnityResolver.UnityContainer = UnityContainerFactory.CreateUnityContainer();
            Manager = NotificationUnityResolver.UnityContainer.Resolve<INotificationManager>();
            DataAccess = NotificationUnityResolver.UnityContainer.Resolve<IDataAccess>();
            DataAccess.GetWarranty();
        }

        /// <summary>
        /// Gets the manager resolved from the container.
        /// </summary>
        protected INotificationManager Manager { get; }

        /// <summary>
        /// Gets the data store resolved from the container.
        /// </summary>
        protected IDataAccess DataAccess { get; }

        /// <summary>
        /// Runs SQL on the test's database.
        /// </summary>
        /// <param name="sql">The SQL, with parameters @p0, @p1, ...</param>
        /// <param name="values">The parameter values.</param>
        /// <returns>The first column of the first row, or null.</returns>
        protected object Sql(string sql, params object[] values)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + FactoryConstant.DatabaseFilePath))
            using (SqliteCommand command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Gets the status of the newest queue entry of a type.
        /// </summary>
        /// <param name="name">The type name.</param>
        /// <returns>The status, or null for no entry.</returns>
        protected string Status(string name)
        {
            return (string)Sql("SELECT Status FROM NotificationQueue WHERE Name = @p0 ORDER BY QueueId DESC", name);
        }

        /// <summary>
        /// Stores device details and a warranty ending in three days, as the rest of the product does.
        /// Not Windows 10: off Windows, a toast history call leaves a WinRT finalizer that ends the test host.
        /// </summary>
        protected void AddDeviceAndWarranty()
        {
            Sql("INSERT INTO DeviceDetails VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", "TAG1234", "Model 7", "4.0", "Windows 11", "", "Pro", "64-bit", "1.0.0", "Windows 11 Pro");
            Sql("INSERT INTO Warranty VALUES (@p0, @p1)", "Basic", DateTime.Today.AddDays(3));
        }

        /// <summary>
        /// Starts a script named SupportAssistUI.
        /// </summary>
        /// <param name="arguments">Its arguments.</param>
        /// <returns>The process.</returns>
        protected Process StartSupportAssistUI(string arguments)
        {
            string script = Path.Combine(DataFolder, "SupportAssistUI");
            File.WriteAllText(script, "#!/bin/sh\nwhile :; do sleep 1; done\n");
            File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserExecute);
            // Its output goes to this test, not to the test host's own streams.
            Process process = Process.Start(new ProcessStartInfo(script, arguments) { RedirectStandardOutput = true, RedirectStandardError = true });
            processes.Add(process);
            return process;
        }

        /// <summary>
        /// Ends the started processes and removes the data folder.
        /// </summary>
        public void Dispose()
        {
            foreach (Process process in processes)
            {
                if (!process.HasExited)
                {
                    process.Kill();
                }
                process.WaitForExit();
            }
            SqliteConnection.ClearAllPools();
            Directory.Delete(DataFolder, true);
        }
    }
}
