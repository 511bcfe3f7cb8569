/*
 * Tests of INotificationManager, resolved through the container that NotificationTestBase builds
 * on a new data folder and database for each test. Each test pushes, restores or deletes queue
 * entries, then checks the result by reading the NotificationQueue table, app settings and
 * ClickFeed.txt directly. The push tests cover each gate in turn: feature availability, the
 * TurnOffNotifications setting, admin and non-admin permission, and the PCDR behaviour. The last
 * tests cover the companion app check and OS detection.
 */
namespace Torritix.Services.SupportAssist.Notification.Tests
{
    using Torritix.Services.SupportAssist.DomainModel;
    using System;
    using System.IO;
    using Xunit;

    /// <summary>
    /// The jobs of INotificationManager and the gates they pass.
    /// </summary>
    public class NotificationManagerTests : NotificationTestBase
    {
        [Fact]
        public void PushQueuesShowsAndLogsTheNotification()
        {
            // Device details and a warranty are needed for a click feed row; the next test shows
            // that without them no file is written.
            AddDeviceAndWarranty();

            Manager.PushNotification("WarrantyStatus");

            // SQLite returns integers as Int64, so the scalar is cast to long rather than int.
            long queueId = (long)Sql("SELECT QueueId FROM NotificationQueue WHERE Name = @p0", "WarrantyStatus");
            Assert.Equal("Shown", Status("WarrantyStatus"));
            Assert.True(DataAccess.GetNotificationQueueById(queueId).IsShownToUser);
            // The displayed entry's id is kept as a string app setting, so the id is compared in
            // its text form.
            Assert.Equal(queueId.ToString(), DataAccess.GetAppSettingValue(EAppSetting.DisplayingNotificationQueueID));
            string[] clickFeed = File.ReadAllLines(Path.Combine(DataFolder, "ClickFeed.txt"));
            // One header line plus one row for this push.
            Assert.Equal(2, clickFeed.Length);
            Assert.StartsWith("service_tag\t", clickFeed[0]);
            string[] row = clickFeed[1].Split('\t');
            // The first two columns come from the device row stored by AddDeviceAndWarranty;
            // columns 2 and 3 are not checked.
            Assert.Equal(new[] { "TAG1234", "Model 7" }, row[..2]);
            // The OS name "Windows 11" comes from the device row, and "Pro 64-bit" joins its
            // edition and architecture values.
            Assert.Equal(new[] { "ToastNotification", "WarrantyStatus", "shown", "Notification", "Windows 11", "Unknown", "Pro 64-bit" }, row[4..11]);
            // The expiry date is three days ahead, as stored by AddDeviceAndWarranty; "Basic" is
            // the warranty's name, and the session id must match the one saved on the queue entry.
            Assert.Equal(new[] { DateTime.Today.AddDays(3).ToString("yyyy-MM-dd"), "Basic", DataAccess.GetNotificationQueueById(queueId).SessionId }, row[11..]);
        }

        [Fact]
        public void PushWithoutDeviceDetailsWritesNoClickFeed()
        {
            Manager.PushNotification("WarrantyStatus");

            Assert.Equal("Shown", Status("WarrantyStatus"));
            Assert.False(File.Exists(Path.Combine(DataFolder, "ClickFeed.txt")));
        }

        [Fact]
        public void PersistanceDurationKeepsTheEntryOpen()
        {
            Manager.PushNotification("InciPredictive1");

            NotificationModel model = DataAccess.GetNotificationQueueById(DataAccess.GetNotificationQueueIdByName("InciPredictive1"));
            // A type with a nonzero persistance duration ends as DelayShown and is not marked as
            // shown.
            Assert.Equal(7, model.PersistanceDuration);
            Assert.Equal("DelayShown", Status("InciPredictive1"));
            Assert.False(model.IsShownToUser);
        }

        [Fact]
        public void UnavailableFeatureDropsThePush()
        {
            // Turning off the warranty feature leaves no queue row at all for WarrantyStatus
            // (Status returns null), while InciPredictive1 is unaffected.
            Sql("UPDATE Feature SET IsAvailable = @p0 WHERE Name = @p1", false, "WarrantyStatusNotification");

            Manager.PushNotification("WarrantyStatus");
            Manager.PushNotification("InciPredictive1");

            Assert.Null(Status("WarrantyStatus"));
            Assert.Equal("DelayShown", Status("InciPredictive1"));
        }

        [Theory]
        [InlineData("false", false)]
        [InlineData("maybe", false)]
        [InlineData("true", true)]
        public void TurnOffNotificationsDropsAllButCriticalAndDefault(string setting, bool isAllowed)
        {
            // These two types are not in the seeded data; every numeric column, IsFromPcDr
            // included, is set to 0.
            foreach (string type in new[] { "CriticalNotification", "DefaultNotification" })
            {
                Sql("INSERT INTO NotificationType (Name, Priority, SnoozingDuration, PersistanceDuration, ToastDuration, IsShowTakeOverNotification, IsFromPcDr) VALUES (@p0, @p1, @p1, @p1, @p1, @p1, @p1)", type, 0);
            }
            // Only "true" lets ordinary types through; "maybe" is handled like "false".
            DataAccess.SaveAppSettingValue(EAppSetting.TurnOffNotifications, setting, false);

            Manager.PushNotification("WarrantyStatus");
            Manager.PushNotification("CriticalNotification");
            Manager.PushNotification("DefaultNotification");

            Assert.Equal(isAllowed, Status("WarrantyStatus") != null);
            Assert.NotNull(Status("CriticalNotification"));
            Assert.NotNull(Status("DefaultNotification"));
        }

        [Fact]
        public void BehaviourNotAvailableKeepsTheEntryQueuedUntilSessionChange()
        {
            // Both flags are cleared so that the outcome does not depend on whether the test runs
            // with administrator rights.
            Sql("UPDATE Feature SET IsAllowedForAdmin = @p0, IsAllowedForNonAdmin = @p0 WHERE Name = @p1", false, "WarrantyStatusNotification");
            Manager.PushNotification("WarrantyStatus");
            Assert.Equal("Queued", Status("WarrantyStatus"));

            Manager.ShowNotificationsOnSessionChange();
            Assert.Equal("Queued", Status("WarrantyStatus"));

            // This update has no WHERE clause, so it allows every feature.
            Sql("UPDATE Feature SET IsAllowedForAdmin = @p0, IsAllowedForNonAdmin = @p0", true);
            Manager.ShowNotificationsOnSessionChange();
            Assert.Equal("Shown", Status("WarrantyStatus"));
        }

        [Fact]
        public void PcdrNotificationIsGatedByThePcdrBehaviour()
        {
            // Only InciPredictive2 is marked as PCDR, so the PCDR gate holds it back while
            // InciPredictive3 goes through.
            Sql("UPDATE NotificationType SET IsFromPcDr = @p0 WHERE Name = @p1", true, "InciPredictive2");
            Sql("UPDATE Feature SET IsAllowedForAdmin = @p0, IsAllowedForNonAdmin = @p0 WHERE Name = @p1", false, "PcdrNotification");

            Manager.PushNotification("Pcdr", "InciPredictive2");
            Manager.PushNotification("InciPredictive3");

            Assert.Equal("Queued", Status("InciPredictive2"));
            Assert.Equal("DelayShown", Status("InciPredictive3"));
        }

        [Theory]
        [InlineData(true, 3)]
        [InlineData(false, 2)]
        public void ShowOnRestartShowsTheEntryAndLogsWhenAsked(bool isClickFeedRequired, int clickFeedLines)
        {
            AddDeviceAndWarranty();
            // The entry is saved straight to the queue, without a push, as it would be found after
            // a restart.
            NotificationModel model = DataAccess.SaveNotificationQueue("WarrantyStatus", false);
            NotificationUtility.WriteCoreClickFeedData("earlier row", false);

            Manager.ShowNotificationsOnRestart(model, isClickFeedRequired);

            Assert.Equal("Shown", Status("WarrantyStatus"));
            // Without a click feed request the file keeps the two lines written above; with one, a
            // third line is added.
            Assert.Equal(clickFeedLines, File.ReadAllLines(Path.Combine(DataFolder, "ClickFeed.txt")).Length);
        }

        [Fact]
        public void DeleteByQueueIdRemovesOnlyThatEntry()
        {
            Manager.PushNotification("InciPredictive1");
            Manager.PushNotification("InciPredictive2");

            Manager.DeleteNotification((int)DataAccess.GetNotificationQueueIdByName("InciPredictive1"));
            // An unknown id is passed on purpose; it must not throw or remove the other entry.
            Manager.DeleteNotification(999);

            Assert.Null(Status("InciPredictive1"));
            Assert.Equal("DelayShown", Status("InciPredictive2"));
        }

        [Fact]
        public void DeleteByNameRemovesTheNewestEntry()
        {
            Manager.PushNotification("InciPredictive1");
            Manager.PushNotification("InciPredictive1");

            Manager.DeleteNotification("InciPredictive1");

            // On the new database the two pushes get ids 1 and 2; only id 1 remains, so the newest
            // entry was removed.
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM NotificationQueue"));
            Assert.Equal(1L, Sql("SELECT MIN(QueueId) FROM NotificationQueue"));
        }

        [Fact]
        public void CompanionAppIsNotCheckedOffWindows10()
        {
            // No device details are stored in this test, and IsAppxExist returns false.
            Assert.False(Manager.IsAppxExist());
        }

        [Fact]
        public void GetSystemOSDetailKnowsWindows10ByName()
        {
            // Only a name containing "Windows 10" maps to Windows10; other names, and null, give
            // Other without throwing.
            Assert.Equal(EOperatingSystem.Windows10, DataAccess.GetSystemOSDetail("Microsoft Windows 10 Pro"));
            Assert.Equal(EOperatingSystem.Other, DataAccess.GetSystemOSDetail("Windows 11"));
            Assert.Equal(EOperatingSystem.Other, DataAccess.GetSystemOSDetail(null));
        }
    }
}
