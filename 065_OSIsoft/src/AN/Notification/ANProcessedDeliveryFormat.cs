using OSIsoft.AN.Service;
using OSIsoft.AN.Constant;
using System;

namespace OSIsoft.AN.Notification
{
    /// <summary>
    /// This class represents the formatted output of the <code>OSIsoft.AF.Notification.DeliveryChannel</code> format operation.
    /// </summary>
    public sealed class ANProcessedDeliveryFormat
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ANProcessedDeliveryFormat()
        {
            // Public construction always uses this fixed version; other versions come only through
            // the internal constructor used for test sends.
            Version = 1210000;
        }
        internal ANProcessedDeliveryFormat(int version)
        {
            Version = version;
        }

        /// <summary>
        /// Gets the database version associated with the notification.
        /// </summary>
        public int Version { get; internal set; }
        #region private fields

        /// <summary>
        /// Hidden keys begin with this prefix. SetHiddenValue and TryGetHiddenValue add it
        /// themselves and skip the public key check, which is why the public accessors reject keys
        /// containing blocked characters.
        /// </summary>
        private const char _hiddenPropertyPrefix = '*';
        private ANProcessedDeliveryFormatResult _processedFormat = new ANProcessedDeliveryFormatResult();

        #endregion
        internal ANProcessedDeliveryFormatResult SerializableResult { get { return _processedFormat; } set { _processedFormat = value; } }

        /// <summary>
        /// This is the written PlugIn format. This should be a legal identifier that follows the same character restrictions as a GUID.
        /// </summary>
        /// <returns></returns>
        public string this[string key]
        {
            get
            {
                return GetValue(key);
            }
            set
            {
                SetValue(key, value);
            }
        }

        /// <summary>
        /// Setter for the format key specified.
        /// </summary>
        /// <param name="key">The formatted key value.</param>
        /// <param name="value">The value to associate with the specified formatted key.</param>
        public void SetValue(string key, string value)
        {
            ValidateKeyForPublicUse(key, true);
            // The dictionary indexer overwrites an existing value, so setting a key twice keeps
            // the last value.
            _processedFormat.FormatPropertyResults[key] = value;
        }
        /// <summary>
        /// Getter of the value associated with the specified format key.
        /// </summary>
        /// <param name="key">The formatted key value.</param>
        /// <returns>The value associated with the specified formatted key.</returns>
        public string GetValue(string key)
        {
            ValidateKeyForPublicUse(key, true);
            // The dictionary indexer throws when the key is missing; use TryGetValue when the key
            // may be absent.
            return _processedFormat.FormatPropertyResults[key];
        }
        /// <summary>
        /// Determines whether the ANProcessedDeliveryFormat contains the specified formatted key.
        /// </summary>
        /// <param name="key">The formatted key to check.</param>
        /// <returns>True if the format key is present, false otherwise.</returns>
        public bool ContainsKey(string key)
        {
            // Keys containing blocked characters cannot be public keys, so they report as absent
            // instead of throwing.
            if (!ValidateKeyForPublicUse(key, false))
                return false;
            return _processedFormat.FormatPropertyResults.ContainsKey(key);
        }

        /// <summary>
        /// Tries to get the value associated with the specified key.
        /// </summary>
        /// <param name="key">The formatted key value.</param>
        /// <param name="value">This value associated with the specified formatted key or null.</param>
        /// <returns></returns>
        public bool TryGetValue(string key, out string value)
        {
            if (!ValidateKeyForPublicUse(key, false))
            {
                value = null;
                return false;
            }
            return _processedFormat.FormatPropertyResults.TryGetValue(key, out value);
        }

        internal void SetHiddenValue(string key, string value)
        {
            string hiddenKey = _hiddenPropertyPrefix + key;
            if (_processedFormat.FormatPropertyResults.ContainsKey(hiddenKey))
            {
                _processedFormat.FormatPropertyResults[hiddenKey] = value;
            }
            else
            {
                _processedFormat.FormatPropertyResults.Add(hiddenKey, value);
            }
        }

        internal bool TryGetHiddenValue(string key, out string value)
        {
            return _processedFormat.FormatPropertyResults.TryGetValue(_hiddenPropertyPrefix + key, out value);
        }

        private static bool ValidateKeyForPublicUse(string key, bool throwIfInvalid)
        {
            // A null key passes validation and fails later in the dictionary lookup instead.
            if (key != null)
            {
                int index = key.IndexOfAny(AFConstants.DefaultBlockedChars);
                if (index >= 0)
                {
                    if (throwIfInvalid)
                        throw new ArgumentException(String.Format("Character at position {0} is invalid for string '{1}'", index, key));
                    else
                        return false;
                }
            }
            return true;
        }
    }
}
