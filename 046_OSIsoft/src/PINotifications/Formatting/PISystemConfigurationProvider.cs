/*
 * Keeps formatting settings as attributes of one AF element at DatabaseName\ElementPath, by
 * default Configuration\OSIsoft\PIANO, in the given PISystem. Each method finds that element again
 * through AFObject.FindObject, so a change to DatabaseName or ElementPath applies on the next
 * call. When the element is missing, reads report the key as absent, saves do nothing and the
 * permission check returns false. Reads use the key as one attribute name, while saves read '|' in
 * the key as a path into child attributes.
 */
using System;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;

namespace OSIsoft.PINotifications.Formatting
{
    internal class PISystemConfigurationProvider : IConfigurationProvider
    {
        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

        private PISystem _piSystem;
        public static string DefaultDatabaseName { get; } = "Configuration";
        public string DatabaseName { get; set; } = DefaultDatabaseName;
        public static string DefaultElementPath { get; } = "OSIsoft\\PIANO";
        public string ElementPath { get; set; } = DefaultElementPath;

        public PISystemConfigurationProvider(PISystem piSystem)
        {
            _piSystem = piSystem;
        }

        public bool CanWriteDataInConfigDB(out string errorMsg)
        {
            string configElementPath = DatabaseName + @"\" + ElementPath;
            errorMsg = null;
            if (AFObject.FindObject(configElementPath, _piSystem) is AFElement configElement)
            {
                // Both data write and object write rights are required because saving may add
                // attributes as well as set values; a missing element returns false with errorMsg
                // still null.
                bool writable = configElement.Security.CanWriteData && configElement.Security.CanWrite;
                if (!writable)
                {
                    errorMsg = $@"Trusted sites cannot be configured as user '{_piSystem.CurrentUserName}' does not have write access to '{configElement.Name}' element in the configuration database.";
                }
                return writable;
            }

            return false;
        }

        public void SaveConfigurationSetting(string key, string value)
        {
            try
            {
                // A key such as "A|B|C" names top attribute A on the element, its child B and
                // grandchild C, and any missing level is added during the walk down.
                string[] parameters = key.Split('|');

                var configElementPath = DatabaseName + @"\" + ElementPath;
                if (AFObject.FindObject(configElementPath, _piSystem) is AFElement configElement)
                {
                    AFAttribute attribute = configElement.Attributes[parameters[0]];

                    // Create the attribute if it doesn't exist
                    if (attribute == null)
                    {
                        attribute = configElement.Attributes.Add(parameters[0]);
                    }

                    // The value is written only for a multi-segment key; the last attribute in the
                    // chain is typed as string and receives it.
                    if (parameters.Length > 1 && attribute != null)
                    {
                        var parentAttribute = attribute;
                        for (int i = 1; i < parameters.Length; i++)
                        {
                            var paramName = parameters[i];
                            attribute = parentAttribute.Attributes[paramName];
                            if (attribute == null)
                                attribute = parentAttribute.Attributes.Add(paramName);

                            parentAttribute = attribute;
                        }

                        attribute.Type = typeof(string);
                        attribute.SetValue(new AFValue(value));
                    }

                    // CheckIn commits the added attributes and the new value to the AF server.
                    configElement.CheckIn();
                }
            }
            catch (Exception e)
            {
                // The failure is logged with its key and value and then rethrown, so callers still
                // see it.
                _Logger.Error(e, "SaveConfigurationSetting throws an error for parameter:{0} value:{1}", key, value.Trim());
                throw;
            }
        }

        public bool TryGetValue(string key, out string value)
        {
            var configElementPath = DatabaseName + @"\" + ElementPath;
            if (AFObject.FindObject(configElementPath, _piSystem) is AFElement configElement)
            {
                AFAttribute attribute = configElement.Attributes[key];
                if (attribute != null)
                {
                    // An attribute that exists but holds a null or non-string value still returns
                    // true with an empty string, which GetValueOrDefault then treats like a
                    // missing setting.
                    value = attribute.GetValue()?.Value as string ?? string.Empty;
                    return true;
                }
            }

            value = null;
            return false;
        }
    }
}
