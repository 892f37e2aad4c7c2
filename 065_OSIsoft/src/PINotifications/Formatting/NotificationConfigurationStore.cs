/*
 * Reads notification formatting settings from AF elements in a PISystem. ContentConfigurationStore
 * looks up its element at a configurable path to get the closed and content-error messages. It
 * falls back to built-in texts whenever the element or an attribute is missing or is not a string.
 * Number and time format strings come from ConfigurationDatabaseHelper's configuration path
 * instead, and the Coresight URL lookup is delegated to the same helper.
 */
using NLog;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AN;
using OSIsoft.AN.Constant;
using OSIsoft.AN.Notification;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Plain holder for the two texts that GetContentConfiguration returns; neither is null when
    /// built by that method.
    /// </summary>
    public class ContentGlobalConfiguration
    {
        public string ClosedMessage { get; set; }
        public string ContentNotFoundMessage { get; set; }
     }

    /// <summary>
    /// The configuration store.
    /// </summary>
    public class ContentConfigurationStore : IContentConfigurationStore
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        private const string _DbRelativePath = @"OSIsoft\PIANO";

        private readonly PISystem _system;

        private string _globalPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentConfigurationStore"/> class. 
        /// Uses the default database location.
        /// </summary>
        /// <param name="system"> The System.</param>
        public ContentConfigurationStore(PISystem system)
        {
            _system = system;

            // Default path attributes
            _globalPath = @"\Configuration\OSIsoft\PIANO";
        }

        /// <summary>
        /// Creates a store with a new path.
        /// </summary>
        /// <param name="system"> The system.</param>
        /// <param name="globalPath"> The new configuration path.</param>
        /// <returns>
        /// The <see cref="ContentConfigurationStore" />.
        /// </returns>
        public static ContentConfigurationStore CreateStore(PISystem system, string globalPath)
        {
            // The object initializer runs after the constructor, so it replaces the default path
            // the constructor set.
            return new ContentConfigurationStore(system) { _globalPath = globalPath };
        }

        #region IContentConfigurationStore overrides

        // Retrieve specific configuration information
        #region ContentConfiguration
        public ContentGlobalConfiguration GetContentConfiguration()
        {
            // The as cast turns a missing or non-element result into null, so both cases take the
            // default branch.
            var element = AFObject.FindObject(_globalPath, _system) as AFElement; ;

            // safety first
            if (element == null)
            {
                return new ContentGlobalConfiguration
                {
                    ClosedMessage = "Notification is closed",
                    ContentNotFoundMessage = "{Error inserting result}"
                };
            }

            // Each attribute falls back on its own, so a missing closed message still keeps a
            // configured error message.
            var closedMessage = GetAttributeStringOrDefault(element, "NotificationClosedMessage") ?? "Notification is closed";

            var errorMessage = GetAttributeStringOrDefault(element, "NotificationContentErrorMessage") ?? "{Error inserting result}";

            return new ContentGlobalConfiguration
            {
                ClosedMessage = closedMessage,
                ContentNotFoundMessage = errorMessage
            };
        }

        public string GetCoresightServerURL()
        {
            return GetCoresightServerURL(_system);
        }
        #endregion


        /// <summary>
        /// Gets the global format information.
        /// </summary>
        /// <returns>
        /// The <see cref="ANFormatSettings" />.
        /// </returns>
        public ANFormatSettings GetGlobalFormatSettings()
        {
            var ans = new ANFormatSettings();
            // This reads ConfigurationDatabaseHelper.ConfigurationFullPath, not _globalPath, so
            // the path given to CreateStore does not affect format settings.
            AFElement element = AFObject.FindObject(ConfigurationDatabaseHelper.ConfigurationFullPath, _system) as AFElement;

            // safety first
            if (element != null)
            {
                ans.IntegerFormatString = ConfigurationDatabaseHelper.GetAttributeStringOrDefault(element, DeliveryFormatParameters.IntegerFormat);
                ans.DoubleFormatString = ConfigurationDatabaseHelper.GetAttributeStringOrDefault(element, DeliveryFormatParameters.DoubleFormat);
                var attrib = ConfigurationDatabaseHelper.GetAttributeStringOrDefault(element, DeliveryFormatParameters.TimeFormat);

                // Only the time format is normalised: an empty string becomes null, while the
                // integer and double formats are kept as returned.
                if (string.IsNullOrEmpty(attrib))
                {
                    attrib = null;
                }
                ans.TimeFormatString = attrib;
            }

            // If the element is missing, a new ANFormatSettings is returned with none of the three
            // format strings assigned.
            return ans;
        }

        #endregion

        public static string GetCoresightServerURL(PISystem system)
        {
            return ConfigurationDatabaseHelper.GetCoresightConfiguration(system, null);
        }

        #region Private helpers

        /// <summary>
        /// Returns null when the attribute is absent, its value is null, or the value is not a
        /// string; for example, a numeric 5 gives null rather than "5". Callers apply their
        /// defaults with ??.
        /// </summary>
        private static string GetAttributeStringOrDefault(AFElement element, string name)
        {
            AFAttribute attrib = element.Attributes[name];
            // safety first
            if (attrib == null)
            {
                return null;
            }
            AFValue attribValue = attrib.GetValue();
            if (attribValue == null)
            {
                return null;
            }

            return attribValue.Value as string;
        }
        #endregion
    }
}
