/*
 * Tests how Manager.PushNotification deals with a SupportAssistUI process that is already running.
 * Each test checks whether the window exits, what DisplayingNotificationQueueID holds and the
 * queue status of the pushed name. In the priority theory the displayed name is pushed before the
 * window starts, so the window's QueueID argument can refer to it.
 */
namespace Torritix.Services.SupportAssist.Notification.Tests
{
    using Torritix.Services.SupportAssist.DomainModel;
    using System.Diagnostics;
    using Xunit;

    /// <summary>
    /// The priority rule against a running notify window, and the uninstall clean-up.
    /// </summary>
    public class PriorityTests : NotificationTestBase
    {
        /// <summary>
        /// The pushed name replaces the window when its priority value is not higher than the
        /// displayed one's. Here InciPredictive1 and WarrantyStatus replace WarrantyStatus, but
        /// WarrantyStatus does not replace InciPredictive1.
        /// </summary>
        [Theory]
        [InlineData("WarrantyStatus", "InciPredictive1", true)]
        [InlineData("WarrantyStatus", "WarrantyStatus", true)]
        [InlineData("InciPredictive1", "WarrantyStatus", false)]
        public void LowerOrEqualPriorityValueReplacesTheNotifyWindow(string displayed, string pushed, bool isShown)
        {
            Manager.PushNotification(displayed);
            // QueueID=1 assumes the first push above was given queue id 1.
            Process window = StartSupportAssistUI("Command=Notify QueueID=1_False");

            Manager.PushNotification(pushed);

            long pushedId = DataAccess.GetNotificationQueueIdByName(pushed);
            // The window exits within one second only when it is replaced. Otherwise the setting
            // stays at 1 and the pushed notification stays Queued.
            Assert.Equal(isShown, window.WaitForExit(1000));
            Assert.Equal(isShown ? pushedId : 1, long.Parse(DataAccess.GetAppSettingValue(EAppSetting.DisplayingNotificationQueueID)));
            Assert.Equal(isShown, Status(pushed) != "Queued");
        }

        [Fact]
        public void NotifyWindowWithNothingDisplayedLetsThePushThrough()
        {
            // With no QueueID argument nothing counts as displayed, so the push is shown and the
            // window keeps running.
            Process window = StartSupportAssistUI("Command=Notify");

            Manager.PushNotification("WarrantyStatus");

            Assert.Equal("Shown", Status("WarrantyStatus"));
            Assert.False(window.HasExited);
        }

        [Fact]
        public void SupportAssistUINotInNotifyModeIsLeftRunning()
        {
            Manager.PushNotification("InciPredictive1");
            // Command=Scan is not notify mode, so the window is not closed even though the new
            // push is shown.
            Process window = StartSupportAssistUI("Command=Scan");

            Manager.PushNotification("WarrantyStatus");

            Assert.Equal("Shown", Status("WarrantyStatus"));
            Assert.False(window.WaitForExit(500));
        }

        [Fact]
        public void UninstallEndsEverySupportAssistUI()
        {
            Process notify = StartSupportAssistUI("Command=Notify");
            Process scan = StartSupportAssistUI("Command=Scan");

            // Uninstall clean-up ends the notify and the scan process alike; each is given five
            // seconds to exit.
            Manager.DeleteNotificationWhileUninstall();

            Assert.True(notify.WaitForExit(5000));
            Assert.True(scan.WaitForExit(5000));
        }
    }
}
