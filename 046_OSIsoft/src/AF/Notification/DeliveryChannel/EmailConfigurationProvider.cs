using System;
using NLog;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.PINotifications.Internal.Legacy;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Reads and saves the email delivery channel configuration stored in the plugin metadata of the PI System.
    /// </summary>
    public class EmailConfigurationProvider : IConfigurationProvider
    {
        private PISystem _piSystem;

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Constructor used to initialize the provider with the PISystem configured for the session.
        /// </summary>
        /// <param name="piSystem"></param>
        public EmailConfigurationProvider(PISystem piSystem)
        {
            _piSystem = piSystem;
        }

        /// <summary>
        /// Get the email of the logged in user. 
        /// </summary>
        /// <returns></returns>
        public string GetCurrentUserEmail()
        {
            var contact = AFContact.GetCurrentUser(_piSystem);
            // With no contact for the current user, an empty string is returned rather than null.
            if (contact != null)
                return contact.EMail;

            return string.Empty;
        }

        /// <summary>
        /// Get the configuration parameter from the plugin metadata for the AFSystem
        /// </summary>
        /// <returns>The stored value, or the default value when none is found</returns>
        public string GetConfigurationParameter(string key, string defaultValue)
        {
            // Failures are logged and swallowed, so callers get defaultValue both when the key is
            // absent and when the lookup throws.
            try
            {
                if (AN.ANConfigurationManager.ContainsString(_piSystem, AFPlugIn.PlugInType.DeliveryChannel, Email.PlugInId, key))
                {
                    return AN.ANConfigurationManager.GetString(_piSystem, AFPlugIn.PlugInType.DeliveryChannel, Email.PlugInId, key);

                }
            }
            catch (System.Exception ex)
            {
                _Logger.Error(ex, "GetConfigurationParameter error key:{0} defaultValue:{1}", key, defaultValue);
            }

            return defaultValue;
        }

        /// <summary>
        /// Save the configuration parameter to the plugin metadata for the AFSystem
        /// </summary>
        public void SaveConfigurationSetting(string parameter, string value)
        {
            try
            {
                // A failed save is logged and the exception is passed on to the caller.
                AN.ANConfigurationManager.AddString(_piSystem, AFPlugIn.PlugInType.DeliveryChannel, Email.PlugInId, parameter, value, true);
            }
            catch (System.Exception ex)
            {
                _Logger.Error(ex, "SaveConfigurationSetting error parameter:{0} value:{1}", parameter, value);
                throw;
            }
        }
    }
}
