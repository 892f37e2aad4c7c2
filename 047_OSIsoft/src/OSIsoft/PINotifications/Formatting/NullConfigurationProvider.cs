/*
 * Provides a single IConfigurationProvider that stores nothing: lookups fail with a null value,
 * saves are discarded and writing is reported as unavailable.
 */
namespace OSIsoft.PINotifications.Formatting {
    public class NullConfigurationProvider : IConfigurationProvider {
        public static NullConfigurationProvider Instance { get; } = new NullConfigurationProvider();

        /// <summary>
        /// The private constructor keeps Instance as the only object.
        /// </summary>
        private NullConfigurationProvider() { }

        public bool TryGetValue(string key, out string value) {
            value = null;
            return false;
        }
    
        public void SaveConfigurationSetting(string key, string value) { }

        /// <summary>
        /// errorMsg stays null even though false is returned.
        /// </summary>
        public bool CanWriteDataInConfigDB(out string errorMsg) {
            errorMsg = null;
            return false;
        }
    }
}
