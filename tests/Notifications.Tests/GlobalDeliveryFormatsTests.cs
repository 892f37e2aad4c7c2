using System;
using System.Linq;
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.Formatting;
using Xunit;

namespace Notifications.Tests
{
    /// <summary>
    /// The global delivery formats of the asset-server stand-in as the format editor keeps and saves them.
    /// </summary>
    [Collection("Notifications")]
    public class GlobalDeliveryFormatsTests
    {
        private readonly NotificationsFixture _fixture;

        public GlobalDeliveryFormatsTests(NotificationsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void FormatAddedAndSavedTwiceIsOnTheServerOnce()
        {
            string name = "Shift report-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // As the explorer does: the delivery-channel plug-in registered on the server.
            _fixture.Server.UploadPlugInAssembly(typeof(OSIsoft.AF.Notification.DeliveryChannel.WebService).Assembly.Location, true);
            _fixture.Server.Refresh();
            var formats = new GlobalDeliveryFormats(_fixture.Server);

            formats.AddFormat(name, _fixture.Server.DeliveryChannelPlugIns["WebService"].ID);
            formats.Save();
            formats.Save();

            Assert.Single(_fixture.Server.DeliveryFormats.Cast<AFDeliveryFormat>().Where(f => f.Name == name));
        }
    }
}
