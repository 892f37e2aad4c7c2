/*
 * Holds two settable message strings, one for the closed case and one for content not found.
 */
using OSIsoft.PINotifications.Internal.Legacy;

namespace OSIsoft.PINotifications.Formatting
{
    public class ContentGlobalConfiguration
    {
        public string ClosedMessage { get; set; }
        public string ContentNotFoundMessage { get; set; }
    }
}
