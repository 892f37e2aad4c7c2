/*
 * Reads notification delivery settings from an AF element found by path on the given PISystem,
 * defaulting to a fixed configuration path. GetContentConfiguration returns closed and
 * content-error messages with built-in fallbacks. GetGlobalFormatSettings fills integer, double,
 * time and array-separator formats from the element's attributes. A separate helper returns a
 * server URL from the configuration database. The element is looked up again on every call.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AN.Constant;
using OSIsoft.PINotifications.Internal;
using OSIsoft.PINotifications.Internal.Extensions;
using OSIsoft.PINotifications.Internal.Legacy;

namespace OSIsoft.PINotifications.Formatting
{
    internal class ContentConfigurationStore : IContentConfigurationStore
    {
        private const string _DbRelativePath = @"OSIsoft\PIANO";

        private readonly PISystem _system;
        /// <summary>
        /// Set by the constructor to a default path; CreateStore replaces it through the object
        /// initializer.
        /// </summary>
        private string _globalPath;

        public ContentConfigurationStore(PISystem system)
        {
            _system = system;
            _globalPath = @"\Configuration\OSIsoft\PIANO";
        }

        public static ContentConfigurationStore CreateStore(PISystem system, string globalPath)
        {
            return new ContentConfigurationStore(system) { _globalPath = globalPath };
        }

        public static string GetCoresightServerURL(PISystem system)
        {
            return ConfigurationDatabaseHelper.GetCoresightConfiguration(system, null);
        }

        public ContentGlobalConfiguration GetContentConfiguration()
        {
            // When the path finds nothing, or finds an object that is not an AFElement, both
            // messages fall back to the built-in texts.
            var config = AFObject.FindObject(_globalPath, _system) as AFElement;
            if (config == null)
            {
                return new ContentGlobalConfiguration
                {
                    ClosedMessage = "Notification is closed",
                    ContentNotFoundMessage = "{Error inserting result}"
                };
            }

            // Only a null attribute value is replaced by the fallback text; an empty string is
            // kept as it is.
            string closedMessage = ConfigurationDatabaseHelper.GetAttributeStringOrDefault(config, DeliveryFormatParameters.NotificationClosedMessage)
                                ?? "Notification is closed";
            string contentErrorMessage = ConfigurationDatabaseHelper.GetAttributeStringOrDefault(config, DeliveryFormatParameters.NotificationContentErrorMessage)
                               ?? "{Error inserting result}";
            return new ContentGlobalConfiguration
            {
                ClosedMessage = closedMessage,
                ContentNotFoundMessage = contentErrorMessage
            };
        }

        public string GetCoresightServerURL()
        {
            return GetCoresightServerURL(_system);
        }

        /// <summary>
        /// Returns formatting information from the AF server.
        /// </summary>
        public FormatStringSettings GetGlobalFormatSettings()
        {
            var settings = new FormatStringSettings();

            var database = AFObject.FindObject(_globalPath, _system) as AFElement;
            
            // With no element found, the settings are returned exactly as the default constructor
            // made them.
            if (database != null)
            {
                settings.IntegerFormatString = ConfigurationDatabaseHelper.GetAttributeStringOrDefault(database, DeliveryFormatParameters.IntegerFormat);
                settings.DoubleFormatString = ConfigurationDatabaseHelper.GetAttributeStringOrDefault(database, DeliveryFormatParameters.DoubleFormat);
                string timeFormatString = ConfigurationDatabaseHelper.GetAttributeStringOrDefault(database, DeliveryFormatParameters.TimeFormat);
                // Only the time format turns empty into null; the other formats keep whatever
                // string the helper returned.
                if (string.IsNullOrEmpty(timeFormatString))
                    timeFormatString = null;
                settings.TimeFormatString = timeFormatString;
                settings.ArrayValueSeparator = ConfigurationDatabaseHelper.GetAttributeStringOrDefault(database, DeliveryFormatParameters.ArrayValueSeparator);
            }

            return settings;
        }
    }
}
