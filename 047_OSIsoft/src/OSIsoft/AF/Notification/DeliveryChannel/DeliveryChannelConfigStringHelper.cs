using OSIsoft.AN;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Keeps a delivery channel's settings as a config string with the channel's separators, such
    /// as "Style=REST;Url=http://host/api". An empty value removes its key.
    /// </summary>
    internal class DeliveryChannelConfigStringHelper
    {
        private readonly ANConfigStringParser _parser;

        public DeliveryChannelConfigStringHelper(IConfigurableDeliveryChannel channel)
        {
            _parser = new ANConfigStringParser
            {
                InnerSeparator = channel.InnerSeparator,
                OuterSeparator = channel.OuterSeparator
            };
        }

        public string ConfigString => _parser.Configuration;

        /// <summary>
        /// The value of the key, null where it is not set.
        /// </summary>
        public string GetValue(string key)
        {
            return _parser.GetValue(key);
        }

        /// <summary>
        /// Returns true when the stored value changed.
        /// </summary>
        public bool SetValue(string key, string value)
        {
            if (string.IsNullOrEmpty(value))
                return _parser.Remove(key);
            if (_parser.GetValue(key) == value.Trim())
                return false;
            _parser.AddNameValue(key, value);
            return true;
        }
    }
}
