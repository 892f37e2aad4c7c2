// The plug-in's files look its images and texts up under these three names; all of them read the one
// resource table of OSIsoft.PINotifications.Legacy.Properties.Resources.

namespace OSIsoft.PINotifications.Legacy.Common
{
    internal class Resources : OSIsoft.PINotifications.Legacy.Properties.Resources { }
}

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    internal class Resources : OSIsoft.PINotifications.Legacy.Properties.Resources { }
}

namespace OSIsoft.PINotifications.Legacy.AFExplorer.PlugIns
{
    internal class Resources : OSIsoft.PINotifications.Legacy.Properties.Resources { }
}
