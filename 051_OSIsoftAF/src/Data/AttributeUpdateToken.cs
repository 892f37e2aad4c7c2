using System;

using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// An attribute a data pipe must bring up to date after a change, with the data the pipe keeps
    /// for its sign-up (its routing token). The configuration of the attribute's data reference is
    /// noted when the token is made, so a change of it since can be seen.
    /// </summary>
    internal sealed class AttributeUpdateToken
    {
        private readonly string _configString;
        private readonly Guid _dataReferencePlugInID;
        private readonly Type _type;

        internal AttributeUpdateToken(AFAttribute stream, object streamData)
        {
            Stream = stream ?? throw new ArgumentNullException(nameof(stream));
            StreamData = streamData;
            _configString = ConfigString(stream);
            _dataReferencePlugInID = stream.DataReferencePlugIn?.ID ?? Guid.Empty;
            _type = stream.Type;
        }

        /// <summary>The attribute.</summary>
        internal AFAttribute Stream { get; }

        /// <summary>The pipe's data for the sign-up of the attribute.</summary>
        internal object StreamData { get; }

        /// <summary>
        /// True when the attribute's data reference, its configuration or its value type is no
        /// longer what it was when the token was made: the sign-up must be made again.
        /// </summary>
        internal bool IsAttributeConfigurationChanged
        {
            get
            {
                if (Stream.IsDeleted)
                    return true;
                if ((Stream.DataReferencePlugIn?.ID ?? Guid.Empty) != _dataReferencePlugInID)
                    return true;
                if (_type != Stream.Type)
                    return true;
                return !string.Equals(_configString, ConfigString(Stream), StringComparison.Ordinal);
            }
        }

        private static string ConfigString(AFAttribute attribute)
        {
            try
            {
                return attribute.ConfigString ?? string.Empty;
            }
            catch (Exception ex) when (!(ex is OutOfMemoryException))
            {
                // A configuration that cannot be read counts as a configuration of its own.
                return ex.GetType().FullName;
            }
        }
    }
}
