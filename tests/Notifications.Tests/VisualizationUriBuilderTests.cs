using OSIsoft.PINotifications.Formatting;
using Xunit;

namespace Notifications.Tests
{
    /// <summary>A display link as a user pastes it into a link format: query before the display fragment.</summary>
    public class VisualizationUriBuilderTests
    {
        [Fact]
        public void QueryBeforeTheFragment_IsRebuiltOnceAfterTheFragment()
        {
            var builder = new VisualizationUriBuilder("http://vision/PIVision/?mode=kiosk#/Displays/12");

            Assert.Equal("kiosk", builder.QueryParameters["mode"]);
            Assert.Equal("http://vision/PIVision/#/Displays/12?mode=kiosk", builder.ToString());
        }
    }
}
