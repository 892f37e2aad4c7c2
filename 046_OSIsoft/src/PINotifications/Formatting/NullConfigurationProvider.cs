/*
 * Provider used when no PISystem is available: every lookup reports the key as absent, saves are
 * discarded, and write permission is refused with a null error message. The private constructor
 * leaves Instance as the only object.
 */
namespace OSIsoft.PINotifications.Formatting
{
    public class NullConfigurationProvider : IConfigurationProvider
    {
        public static NullConfigurationProvider Instance { get; } = new NullConfigurationProvider();

        private NullConfigurationProvider() { }

        public bool TryGetValue(string key, out string value)
        {
            value = null;
            return false;
        }

        public void SaveConfigurationSetting(string key, string value)
        {

        }

        public bool CanWriteDataInConfigDB(out string errorMsg)
        {
            errorMsg = null;
            return false;
        }
    }
}
