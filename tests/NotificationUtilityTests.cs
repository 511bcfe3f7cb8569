/*
 * Tests NotificationUtility by writing click-feed rows into DataFolder and checking the files left
 * behind, then by checking the texts it returns for warranty day counts and resource names. The
 * click-feed test depends on its call order: an empty row, a first real row, then a closing row.
 */
namespace Torritix.Services.SupportAssist.Notification.Tests
{
    using Torritix.Services.SupportAssist.DomainModel;
    using System.IO;
    using Xunit;

    /// <summary>
    /// The click-feed file and the notification texts.
    /// </summary>
    public class NotificationUtilityTests : NotificationTestBase
    {
        [Fact]
        public void ClickFeedHeaderIsWrittenOnceAndTheFileIsRenamedOnClose()
        {
            string clickFeed = Path.Combine(DataFolder, "ClickFeed.txt");

            // An empty row returns false and creates no file, so the header checked later must
            // arrive with the first real row.
            Assert.False(NotificationUtility.WriteCoreClickFeedData("", false));
            Assert.False(File.Exists(clickFeed));
            Assert.True(NotificationUtility.WriteCoreClickFeedData("row 1", false));
            // Passing true closes the feed: afterwards the plain ClickFeed.txt is gone and exactly
            // one ClickFeed_*.txt holds everything written.
            Assert.True(NotificationUtility.WriteCoreClickFeedData("row 2", true));

            Assert.False(File.Exists(clickFeed));
            string[] renamed = Directory.GetFiles(DataFolder, "ClickFeed_*.txt");
            Assert.Single(renamed);
            string[] lines = File.ReadAllLines(renamed[0]);
            Assert.StartsWith("service_tag\t", lines[0]);
            // lines[1..] skips the header line; the rows follow in write order with no second
            // header, which shows the header is written only once.
            Assert.Equal(new[] { "row 1", "row 2" }, lines[1..]);
        }

        /// <summary>
        /// The cases trace these bands: 6 to 45 days gives "about to expire", 2 to 5 gives "a few
        /// days", and 1 and 0 each have their own wording. 46 and -1 fall outside every band, so
        /// the ids come back unchanged.
        /// </summary>
        [Theory]
        [InlineData(46, "Title", "Description")]
        [InlineData(45, "Your warranty is about to expire", "Your warranty expires in 45 days. Renew it to stay covered.")]
        [InlineData(6, "Your warranty is about to expire", "Your warranty expires in 6 days. Renew it to stay covered.")]
        [InlineData(5, "Your warranty expires in a few days", "Your warranty expires in 5 days. Renew it to stay covered.")]
        [InlineData(2, "Your warranty expires in a few days", "Your warranty expires in 2 days. Renew it to stay covered.")]
        [InlineData(1, "Your warranty expires tomorrow", "Your warranty expires in 1 day. Renew it to stay covered.")]
        [InlineData(0, "Your warranty expires today", "Your warranty ends today. Renew it to stay covered.")]
        [InlineData(-1, "Title", "Description")]
        public void WarrantyTextsFollowTheDaysToExpiry(int days, string title, string description)
        {
            // The returned model carries finished text in TitleId and DescriptionID in place of
            // the ids passed in, so the asserts compare literal sentences.
            NotificationModel model = NotificationUtility.HandleDynamicResourceMsgs(new NotificationModel { TitleId = "Title", DescriptionID = "Description" }, days);

            Assert.Equal(title, model.TitleId);
            Assert.Equal(description, model.DescriptionID);
        }

        [Theory]
        [InlineData("InciPredictive1_Title", "Hard drive failure predicted")]
        [InlineData("NoSuchResource", "")]
        [InlineData("", "")]
        public void ResourceTextsAreFoundByName(string name, string text)
        {
            // An unknown name and an empty name both give an empty string rather than null.
            Assert.Equal(text, NotificationUtility.GetResourceStringValue(name));
        }
    }
}
