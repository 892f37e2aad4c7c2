/*
 * Holds the service's common configuration, currently one folder path, as a WCF data contract. The
 * path is never left null or empty: the setter swaps such values for
 * DefaultRuntimeStorageFolderPath, and SetDefaults runs both from the constructor and before
 * deserialization, so a payload that omits the member still yields the default. Equality and
 * hashing both compare the path with ordinal case-insensitive rules, so they stay consistent when
 * instances are used as keys in hashed collections.
 */
namespace OSIsoft.AN.WCF
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    internal class ANConfigurationCommonParameters : IExtensibleDataObject, IEquatable<ANConfigurationCommonParameters>
    {
        public static readonly string DefaultRuntimeStorageFolderPath = ANDataIO.PianoCommonFolder;

        private string _runtimeStorageFolderPath;

        public ANConfigurationCommonParameters()
        {
            SetDefaults();
        }

        /// <summary>
        /// Default value for common service parameters this is with default values and does not represent
        /// the service's current configuration settings.
        /// </summary>
        public static ANConfigurationCommonParameters Default => new ANConfigurationCommonParameters();

        /// <summary>
        /// The folder where the NotPersisted is located.
        /// </summary>
        [DataMember(Name = "RuntimeStorageFolderPath")]
        public string RuntimeStorageFolderPath
        {
            get { return _runtimeStorageFolderPath; }
            set
            {
                // Deserialization also assigns through this setter because the DataMember sits on
                // the property, so an empty incoming value becomes the default too.
                _runtimeStorageFolderPath = string.IsNullOrEmpty(value)
                    ? DefaultRuntimeStorageFolderPath
                    : value;
            }
        }

        #region Interface implementation

        public ExtensionDataObject ExtensionData { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (this == obj)
            {
                return true;
            }

            var other = obj as ANConfigurationCommonParameters;
            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        public override int GetHashCode()
        {
            // Uses the same rule as Equals, so two paths differing only in letter case, such as
            // C:\Data and c:\data, hash alike.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(RuntimeStorageFolderPath);
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine($@"RuntimeStorageFolderPath:{RuntimeStorageFolderPath}");
            return sb.ToString();
        }

        public bool Equals(ANConfigurationCommonParameters other)
        {
            if (other == null || !RuntimeStorageFolderPath.Equals(other.RuntimeStorageFolderPath, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return true;
        }

        #endregion Interface implementation

        /// <summary>
        /// The serializer does not run the constructor, so this seeds the default before any
        /// incoming member is applied.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            SetDefaults();
        }

        private void SetDefaults()
        {
            RuntimeStorageFolderPath = DefaultRuntimeStorageFolderPath;
        }
    }

}
