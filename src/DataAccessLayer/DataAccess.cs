namespace Torritix.Services.SupportAssist.DataAccessLayer
{
    using Torritix.Services.SupportAssist.DomainModel;
    using Torritix.Services.SupportAssist.FactoryHelper;
    using Microsoft.Data.Sqlite;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// SQLite data store in FactoryConstant's data folder. On first use it creates the folder, the
    /// tables and the seed rows from Notification.sql. Every value goes in as a parameter.
    /// </summary>
    public class DataAccess : IDataAccess
    {
        /// <summary>
        /// Queue entries joined with the fields of their notification type.
        /// </summary>
        private const string QueueQuery = "SELECT q.QueueId, q.Name, t.TypeId, t.TitleId, t.DescriptionID, t.ButtonId, t.SubTextId, t.HeroicImageFileName, t.Priority, t.SnoozingDuration, t.PersistanceDuration, t.ToastDuration, q.IsShownToUser, t.IsShowTakeOverNotification, t.IsFromPcDr, q.SessionId, q.ModifiedDate FROM NotificationQueue q JOIN NotificationType t ON t.Name = q.Name";

        /// <summary>
        /// Gets an application setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns>The value; null when unset.</returns>
        public string GetAppSettingValue(EAppSetting setting)
        {
            return Read("SELECT Value FROM AppSetting WHERE Name = @p0", reader => reader[0] as string, setting.ToString()).FirstOrDefault();
        }

        /// <summary>
        /// Saves an application setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="value">The value.</param>
        /// <param name="isInsertOnly">If set to <c>true</c>, an existing value is kept.</param>
        public void SaveAppSettingValue(EAppSetting setting, string value, bool isInsertOnly)
        {
            Execute((isInsertOnly ? "INSERT OR IGNORE" : "INSERT OR REPLACE") + " INTO AppSetting (Name, Value) VALUES (@p0, @p1)", setting.ToString(), value);
        }

        /// <summary>
        /// Adds an entry for a notification type to the queue, with a new session ID.
        /// </summary>
        /// <param name="name">Name of the notification type.</param>
        /// <param name="isShownToUser">Whether it counts as shown to the user.</param>
        /// <returns>The new entry; null for an unknown type.</returns>
        public NotificationModel SaveNotificationQueue(string name, bool isShownToUser)
        {
            long queueId = Read(
                "INSERT INTO NotificationQueue (Name, Status, IsShownToUser, SessionId, ModifiedDate) SELECT Name, @p1, @p2, @p3, @p4 FROM NotificationType WHERE Name = @p0 RETURNING QueueId",
                reader => reader.GetInt64(0),
                name,
                ENotificationStatus.Queued.ToString(),
                isShownToUser,
                Guid.NewGuid().ToString(),
                DateTime.Now).FirstOrDefault();
            return queueId == 0 ? null : GetNotificationQueueById(queueId);
        }

        /// <summary>
        /// Gets a queue entry.
        /// </summary>
        /// <param name="queueId">The queue ID.</param>
        /// <returns>The entry; null when there is none.</returns>
        public NotificationModel GetNotificationQueueById(long queueId)
        {
            return Read(QueueQuery + " WHERE q.QueueId = @p0", ReadNotification, queueId).FirstOrDefault();
        }

        /// <summary>
        /// Removes a queue entry.
        /// </summary>
        /// <param name="queueId">The queue ID.</param>
        /// <returns>The removed entry; null when there was none.</returns>
        public NotificationModel DeleteNotificationFromQueue(int queueId)
        {
            NotificationModel notification = GetNotificationQueueById(queueId);
            if (notification != null)
            {
                Execute("DELETE FROM NotificationQueue WHERE QueueId = @p0", queueId);
            }
            return notification;
        }

        /// <summary>
        /// Gets the queue ID of the newest entry of a notification type.
        /// </summary>
        /// <param name="name">Name of the notification type.</param>
        /// <returns>The queue ID; 0 when there is none.</returns>
        public long GetNotificationQueueIdByName(string name)
        {
            return Read("SELECT IFNULL(MAX(QueueId), 0) FROM NotificationQueue WHERE Name = @p0", reader => reader.GetInt64(0), name).First();
        }

        /// <summary>
        /// Gets the entries not shown to the user, oldest first.
        /// </summary>
        /// <returns>The entries.</returns>
        public IEnumerable<NotificationModel> GetAllValidAndNotShownNotificationQueue()
        {
            return Read(QueueQuery + " WHERE q.IsShownToUser = 0 ORDER BY q.QueueId", ReadNotification);
        }

        /// <summary>
        /// Updates the status of a queue entry.
        /// </summary>
        /// <param name="queueId">The queue ID.</param>
        /// <param name="status">The new status.</param>
        /// <param name="isShownToUser">Whether it was shown to the user.</param>
        /// <param name="isModifiedDateUpdated">If set to <c>true</c>, ModifiedDate becomes now.</param>
        /// <returns>True when an entry changed.</returns>
        public bool UpdateNotificatinQueueStatus(long queueId, ENotificationStatus status, bool isShownToUser, bool isModifiedDateUpdated)
        {
            return Execute(
                "UPDATE NotificationQueue SET Status = @p1, IsShownToUser = @p2, ModifiedDate = CASE WHEN @p3 THEN @p4 ELSE ModifiedDate END WHERE QueueId = @p0",
                queueId,
                status.ToString(),
                isShownToUser,
                isModifiedDateUpdated,
                DateTime.Now) > 0;
        }

        /// <summary>
        /// Tells whether a feature is available.
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <returns>False for an unavailable or unknown feature.</returns>
        public bool IsSAFeatureAvailable(ESupportAssistFeatures feature)
        {
            return Read("SELECT IsAvailable FROM Feature WHERE Name = @p0", reader => reader.GetBoolean(0), feature.ToString()).FirstOrDefault();
        }

        /// <summary>
        /// Tells whether a feature's behaviour is allowed for the kind of user.
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <param name="isAdmin">Whether the user is an administrator.</param>
        /// <returns>False for a behaviour not allowed or an unknown feature.</returns>
        public bool IsBehaviourAvailable(ESupportAssistFeatures feature, bool isAdmin)
        {
            return Read("SELECT CASE WHEN @p1 THEN IsAllowedForAdmin ELSE IsAllowedForNonAdmin END FROM Feature WHERE Name = @p0", reader => reader.GetBoolean(0), feature.ToString(), isAdmin).FirstOrDefault();
        }

        /// <summary>
        /// Gets the device's details.
        /// </summary>
        /// <returns>The details; null when none are stored.</returns>
        public DeviceDetails GetDeviceDetails()
        {
            return Read(
                "SELECT ServiceTag, Model, Version, OperatingSystem, ServicePack, EditionID, OSArchitecture FROM DeviceDetails",
                reader => new DeviceDetails
                {
                    ServiceTag = reader[0] as string,
                    Model = reader[1] as string,
                    Version = reader[2] as string,
                    OperatingSystem = reader[3] as string,
                    ServicePack = reader[4] as string,
                    EditionID = reader[5] as string,
                    OSArchitecture = reader[6] as string
                }).FirstOrDefault();
        }

        /// <summary>
        /// Gets the device's warranty.
        /// </summary>
        /// <returns>The warranty; null when none is stored.</returns>
        public Warranty GetWarranty()
        {
            return Read("SELECT DisplayName, ExpiryDate FROM Warranty", reader => new Warranty { DisplayName = reader[0] as string, ExpiryDate = reader.GetDateTime(1) }).FirstOrDefault();
        }

        /// <summary>
        /// Reads the system information from the device's details; the values stay as they are when none are stored.
        /// </summary>
        /// <param name="biosVersion">The BIOS version.</param>
        /// <param name="completeOSName">The complete OS name.</param>
        /// <param name="osEdition">The OS edition.</param>
        /// <param name="os">The operating system.</param>
        public void GetSystemInfo(ref string biosVersion, ref string completeOSName, ref string osEdition, ref string os)
        {
            string[] systemInfo = Read(
                "SELECT BiosVersion, CompleteOSName, EditionID, OperatingSystem FROM DeviceDetails",
                reader => new[] { reader[0] as string, reader[1] as string, reader[2] as string, reader[3] as string }).FirstOrDefault();
            if (systemInfo != null)
            {
                biosVersion = systemInfo[0];
                completeOSName = systemInfo[1];
                osEdition = systemInfo[2];
                os = systemInfo[3];
            }
        }

        /// <summary>
        /// Tells the operating system family from its name.
        /// </summary>
        /// <param name="os">The operating system name.</param>
        /// <returns>Windows10 for a name that holds "Windows 10", otherwise Other.</returns>
        public EOperatingSystem GetSystemOSDetail(string os)
        {
            return os != null && os.Contains("Windows 10") ? EOperatingSystem.Windows10 : EOperatingSystem.Other;
        }

        /// <summary>
        /// Maps a row of QueueQuery.
        /// </summary>
        /// <param name="reader">The reader on the row.</param>
        /// <returns>The notification.</returns>
        private static NotificationModel ReadNotification(SqliteDataReader reader)
        {
            return new NotificationModel
            {
                QueueId = reader.GetInt64(0),
                Name = reader.GetString(1),
                TypeId = reader.GetInt32(2),
                TitleId = reader[3] as string,
                DescriptionID = reader[4] as string,
                ButtonId = reader[5] as string,
                SubTextId = reader[6] as string,
                HeroicImageFileName = reader[7] as string,
                Priority = reader.GetInt32(8),
                SnoozingDuration = reader.GetInt32(9),
                PersistanceDuration = reader.GetInt32(10),
                ToastDuration = reader.GetInt32(11),
                IsShownToUser = reader.GetBoolean(12),
                IsShowTakeOverNotification = reader.GetBoolean(13),
                IsFromPcDr = reader.GetBoolean(14),
                SessionId = reader.GetString(15),
                ModifiedDate = reader.GetDateTime(16)
            };
        }

        /// <summary>
        /// Runs a query and maps each row.
        /// </summary>
        /// <param name="sql">The SQL, with parameters @p0, @p1, ...</param>
        /// <param name="map">Maps one row.</param>
        /// <param name="values">The parameter values.</param>
        /// <returns>The rows.</returns>
        private static List<T> Read<T>(string sql, Func<SqliteDataReader, T> map, params object[] values)
        {
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = CreateCommand(connection, sql, values))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                List<T> rows = new List<T>();
                while (reader.Read())
                {
                    rows.Add(map(reader));
                }
                return rows;
            }
        }

        /// <summary>
        /// Runs a statement.
        /// </summary>
        /// <param name="sql">The SQL, with parameters @p0, @p1, ...</param>
        /// <param name="values">The parameter values.</param>
        /// <returns>The number of rows changed.</returns>
        private static int Execute(string sql, params object[] values)
        {
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = CreateCommand(connection, sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates a command with its parameters.
        /// </summary>
        /// <param name="connection">The open connection.</param>
        /// <param name="sql">The SQL, with parameters @p0, @p1, ...</param>
        /// <param name="values">The parameter values.</param>
        /// <returns>The command.</returns>
        private static SqliteCommand CreateCommand(SqliteConnection connection, string sql, object[] values)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            return command;
        }

        /// <summary>
        /// Opens the database, creating the folder, the tables and the seed rows on first use.
        /// </summary>
        /// <returns>The open connection.</returns>
        private static SqliteConnection Open()
        {
            Directory.CreateDirectory(FactoryConstant.DataFolderPath);
            SqliteConnection connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = FactoryConstant.DatabaseFilePath }.ToString());
            connection.Open();
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = "PRAGMA user_version";
                if ((long)command.ExecuteScalar() == 0)
                {
                    using (StreamReader script = new StreamReader(typeof(DataAccess).Assembly.GetManifestResourceStream("Notification.sql")))
                    {
                        command.CommandText = script.ReadToEnd();
                    }
                    command.ExecuteNonQuery();
                }
            }
            return connection;
        }
    }
}
