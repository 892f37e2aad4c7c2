namespace OSIsoft.PINotifications
{
    using System;
    using System.Linq;
    using NLog;
    using OSIsoft.AF;
    using OSIsoft.AF.Asset;

    /// <summary>
    /// Helper for extracting and storing service configuration in the AF Configuration database.
    /// </summary>
    internal static class ConfigurationDatabaseHelper
    {
        /// <summary>
        /// Default logging interface.
        /// </summary>
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Db Relative path for PIANO
        /// </summary>
        private const string _DbRelativePath = "OSIsoft\\PIANO";

        /// <summary>
        /// Db Relative path for PIANO Service
        /// </summary>
        private const string _DbRelativeServicePath = "OSIsoft\\PIANO\\Notifications\\Service";

        /// <summary>
        /// Db Relative path for email subscriptions
        /// </summary>
        private const string _DbRelativeEmailPath = "OSIsoft\\PIANO\\DeliveryChannel\\194caabd-7307-4e86-b25e-4ddbdc370d2c";

        /// <summary>
        /// DB relative path for configuration.
        /// </summary>
        private const string _ConfigurationPath = "\\Configuration\\OSIsoft\\PIANO\\Notifications\\Service";

        /// <summary>
        /// DB relative path for email subscriptions
        /// </summary>
        private const string _EmailDeliveryChannelPath = "\\Configuration\\OSIsoft\\PIANO\\DeliveryChannel\\194caabd-7307-4e86-b25e-4ddbdc370d2c";

        /// <summary>
        /// Key for storage of configuration.
        /// </summary>
        private const string _ConfigurationKey = "Configuration";

        /// <summary>
        /// Key for storage of Coresight URL
        /// </summary>
        private const string _CoresightConfigurationKey = "Coresight";

        /// <summary>
        /// DB full path for Coresight URL definition
        /// </summary>
        private const string _CoresightDefinedPath = "\\Configuration\\OSIsoft\\PI Coresight|Coresight URL";

        #region Slash prefixed Paths
        
        /// <summary>
        /// Gets the global full path.
        /// </summary>
        public static string GlobalFullPath => "\\Configuration\\OSIsoft\\PIANO";

        /// <summary>
        /// Gets the configuration full path.
        /// </summary>
        public static string ConfigurationFullPath => _ConfigurationPath;

        /// <summary>
        /// Gets the email channel full path.
        /// </summary>
        public static string EmailDeliveryChannelFullPath => _EmailDeliveryChannelPath;

        /// <summary>
        /// Gets the configuration key.
        /// </summary>
        public static string ConfigurationKey => _ConfigurationKey;

        /// <summary>
        /// Gets the defined path for Coresight url, if defined.
        /// </summary>
        public static string CoresightDefinedPath => _CoresightDefinedPath;

        /// <summary>
        /// Gets the Coresight configuration tkey.
        /// </summary>
        public static string CoresighConfigurationtKey => _CoresightConfigurationKey;
        #endregion

        #region Write
        
        /// <summary>
        /// Sets the service configuration.
        /// </summary>
        /// <param name="system">The system.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="path">The path.</param>
        public static void SetServiceConfiguration(PISystem system, string settings, string path = null)
        {
            if (system == null)
            {
                throw new ArgumentNullException("system");
            }

            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            if (path == null)
            {
                path = ConfigurationFullPath;
            }

            // A path that resolves to something other than an element is handled as missing, and
            // the element is created.
            AFElement element = AFObject.FindObject(path, system) as AFElement;
            
            if (element == null)
            {
                // If this fails it returns null. SetAttributeValue then throws a
                // NullReferenceException, logs it and rethrows it.
                element = InitializeElement(system, path);
            }

            // Write failures are logged at trace level and rethrown, so this call does not finish
            // without the value having been set.
            SetAttributeValue(element, ConfigurationKey, new AFValue(settings), true);

            // Nothing is stored until the database is checked in.
            element.Database.CheckIn();
        }
        #endregion

        #region Read
        
        /// <summary>
        /// Gets the service configuration.
        /// </summary>
        /// <param name="system">The system.</param>
        /// <param name="path">The path.</param>
        /// <returns>The service configuration stored in the database.</returns>
        public static string GetServiceConfiguration(PISystem system, string path = null)
        {
            if (system == null)
            {
                throw new ArgumentNullException("system");
            }

            if (path == null)
            {
                path = ConfigurationFullPath;
            }

            AFElement element = AFObject.FindObject(path, system) as AFElement;

            if (element == null)
            {
                _Logger.Info("Service configuration element not found at path: {0}", path);
                // A missing element returns null rather than throwing, which matches a missing
                // attribute and a non-string value.
                return null;
            }

            return GetAttributeStringOrDefault(element, ConfigurationKey);
        }
        #endregion

        #region Remove
        
        /// <summary>
        /// Removes the service configuration.
        /// </summary>
        /// <param name="system">The system.</param>
        /// <param name="path">The path.</param>
        public static void RemoveServiceConfiguration(PISystem system, string path = null)
        {
            if (path == null)
            {
                path = ConfigurationFullPath;
            }

            // Find the element.
            AFElement element = (AFElement)AFObject.FindObject(path, system);

            if (element != null)
            {
                element.Delete();
                // The deletion is only stored once it is checked in.
                element.CheckIn();
            }
        }
        #endregion

        #region Write
        
        /// <summary>
        /// Sets the service configuration.
        /// </summary>
        /// <param name="system">The system.</param>
        /// <param name="coresightURL">The Coresight Web Interface URL.</param>
        /// <param name="path">The path.</param>
        public static void SetCoresightConfiguration(PISystem system, string coresightURL, string path = null)
        {
            if (system == null)
            {
                throw new ArgumentNullException("system");
            }

            if (coresightURL == null)
            {
                throw new ArgumentNullException("coresightURL");
            }

            if (path == null)
            {
                path = ConfigurationFullPath;
            }

            AFElement element = AFObject.FindObject(path, system) as AFElement;

            if (element == null)
            {
                element = InitializeElement(system, path);
            }

            // This is stored on the same element as the service configuration, under a separate
            // key.
            SetAttributeValue(element, CoresighConfigurationtKey, new AFValue(coresightURL), true);

            element.Database.CheckIn();
        }
        #endregion

        #region Read
        
        /// <summary>
        /// Gets the service configuration.
        /// </summary>
        /// <param name="system">The system.</param>
        /// <param name="path">The path.</param>
        /// <returns>The Coresight configuration stored in the database.</returns>
        public static string GetCoresightConfiguration(PISystem system, string path = null)
        {
            if (system == null)
            {
                throw new ArgumentNullException("system");
            }

            if (path == null)
            {
                path = ConfigurationFullPath;
            }

            AFElement element = AFObject.FindObject(path, system) as AFElement;

            if (element == null)
            {
                _Logger.Info("Service configuration element not found at path: {0}", path);
                return null;
            }

            return GetAttributeStringOrDefault(element, CoresighConfigurationtKey);
        }

        /// <summary>
        /// Reads and surfaces the URL path for Coresight server (if it is known)
        /// </summary>
        /// <param name="system">The system.</param>
        /// <param name="path">The path.</param>
        /// <returns>Coresight configuration URL string</returns>
        public static string GetCorsightConfigurationFromCoresightInstallation(PISystem system, string path = null)
        {
            if (system == null)
            {
                throw new ArgumentNullException("system");
            }

            if (path == null)
            {
                path = CoresightDefinedPath;
            }

            // query system for the location stored in this attribute
            AFAttribute attr = AFObject.FindObject(path, system) as AFAttribute;

            if (attr != null)
            {
                try
                { 
                    // Any failure reading the value, such as access or a bad reference, is logged
                    // at trace level and treated as not configured.
                    string url = attr.GetValue().ToString();

                    if (!string.IsNullOrEmpty(url))
                    {
                        return url;
                    }
                }
                catch (Exception ex)
                {
                    _Logger.Trace(ex, "Error getting Coresight Server URL");
                }
            }

            return null;
        }
        #endregion

        #region Common Configuration

        /// <summary>
        /// Initializes the specified element.
        /// </summary>
        /// <param name="system">The system.</param>
        /// <param name="fullPath">The full path.</param>
        /// <returns>Element that was just initialized.</returns>
        internal static AFElement InitializeElement(PISystem system, string fullPath)
        {
            AFElement result = null;

            try
            {
                // Split the path
                string[] pathFrags = fullPath.Split('\\');

                // Get the destination of the path, which should be a database.
                AFDatabase currentDatabase = system.Databases[pathFrags[1]];

                // If the database does not exist, nothing is created and null is returned.
                if (currentDatabase != null)
                {
                    AFElements elements = currentDatabase.Elements;

                    // Iterate through the path elements
                    for (int i = 2; i < pathFrags.Count(); i++)
                    {
                        string currentFrag = pathFrags[i];

                        // If this element is null, create it and continue.
                        result = elements[currentFrag] ?? elements.Add(currentFrag);

                        // Descend into this elements elements collection.
                        elements = result.Elements;
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // Errors are logged and not thrown. Whatever was created before the failure stays,
                // and the last element reached, or null, is returned.
                _Logger.Error(ex, string.Format("Unable to initialize element for path {0}.", fullPath));
            }

            return result;
        }

        /// <summary>
        /// Sets an attribute to the provided value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="attributeName">The attribute to set.</param>
        /// <param name="value">The value to set the attribute to</param>
        /// <param name="createIfMissing">True to create the attribute if it is missing</param>
        internal static void SetAttributeValue(
            AFElement element,
            string attributeName,
            AFValue value,
            bool createIfMissing)
        {
            try
            {
                var attr = element.Attributes[attributeName];
                // If the attribute is missing and createIfMissing is false, the call does nothing
                // and logs nothing.
                if (attr == null && createIfMissing)
                {
                    attr = element.Attributes.Add(attributeName);
                }
                
                if (attr != null)
                {
                    attr.SetValue(value);
                }
            }
            catch (Exception ex)
            {
                _Logger.Trace(ex, string.Format("Unable to set value for {0}.", attributeName));
                throw;
            }
        }

        /// <summary>
        /// Removes the specified attribute from an element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="attributeName">The attribute name to remove.</param>
        internal static void RemoveAttribute(
            AFElement element,
            string attributeName)
        {
            try
            {
                if (element.Attributes[attributeName] != null)
                {
                    element.Attributes.Remove(attributeName);
                }
            }
            catch (Exception ex)
            {
                _Logger.Trace(ex, string.Format("Unable to remove attribute {0}.", attributeName));
            }
        }

        /// <summary>
        /// Gets an attribute string, or null, if the value is not found.
        /// </summary>
        /// <param name="element">The element with the attribute.</param>
        /// <param name="name">The name of the attribute to get the value of.</param>
        /// <returns>The value as a string, or null if the value does not exist.</returns>
        internal static string GetAttributeStringOrDefault(AFElement element, string name)
        {
            AFAttribute attr = element.Attributes[name];

            if (attr == null)
            {
                return null;
            }

            AFValue value = attr.GetValue();

            if (value == null)
            {
                return null;
            }

            // Values that are not strings come back as null, not as text.
            return value.Value as string;
        }

        /// <summary>
        /// Try to convert string to integer
        /// </summary>
        /// <param name="parameter">string to convert</param>
        /// <param name="value">output integers</param>
        /// <returns>true/false</returns>
        internal static bool TryGetInt32(string parameter, out int value)
        {
            if (parameter == null)
            {
                value = 0;
                return false;
            }

            try
            {
                // Convert.ToInt32 with null would give 0. The null check above returns false
                // instead, so null counts as not supplied.
                value = Convert.ToInt32(parameter);
                return true;
            }
            catch
            {
                value = 0;
                return false;
            }
        }

        /// <summary>
        /// Try to convert string to boolean
        /// </summary>
        /// <param name="parameter">string to convert</param>
        /// <param name="value">output boolean</param>
        /// <returns>true/false</returns>
        internal static bool TryGetBool(string parameter, out bool value)
        {
            if (parameter == null)
            {
                // The default is true. A missing or invalid flag leaves the setting on, but the
                // result still reports that no value was read.
                value = true;
                return false;
            }

            try
            {
                value = Convert.ToBoolean(parameter);
                return true;
            }
            catch
            {
                value = true;
                return false;
            }
        }
        #endregion
    }
}
