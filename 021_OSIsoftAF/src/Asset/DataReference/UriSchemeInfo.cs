using System;
using System.Collections.Generic;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Class acts as a repository of known information for schemes used by UriConfig
    /// </summary>
    internal class UriSchemeInfo
    {
        private UriSchemeInfo() { }

        public string SchemeName { get; private set; }

        public string SchemeSeparator { get; private set; }

        /// <summary>
        /// Flag to determine if the scheme supports port or not
        /// </summary>
        public bool SupportsPort { get; private set; }

        /// <summary>
        /// DefaultPort is only relevant if SupportsPort is true. If SupportsPort is true, then
        /// a null default port means there is no default port. If SupportsPort is false, this
        /// will return null all the time.
        /// </summary>
        public int? DefaultPort { get; private set; }

        /// <summary>
        /// Flag to determine if the scheme supports query or not
        /// </summary>
        public bool SupportsQuery { get; private set; }

        // These two vary for different schemes. This is because arbitrary characters are allowed in key/value
        // pair in uri query string, and ampersand and equals sign could be part of any key or value and might
        // conflict with them as key value pair separator. Therefore, the implementer of each scheme must be able
        // to properly escape these characters. Also note that this is to avoid I/B (implementation breaking) change
        // but still supporting some legacy attributes.
        public string QueryKeyValueSeparator { get; private set; }

        /// <summary>
        /// Query Pair Seprarator are also the Uri Query String separator between query pairs
        /// </summary>
        public string QueryPairSeparator { get; private set; }

        #region Scheme Helper

        /// <summary>
        /// Unknown is the fallback for every unlisted scheme and has an empty name, so Combine
        /// writes just ":" for it.
        /// </summary>
        internal static readonly UriSchemeInfo Unknown = new UriSchemeInfo
        {
            SchemeName = "",
            SchemeSeparator = ":",
            SupportsPort = true, DefaultPort = null,
            SupportsQuery = true, QueryKeyValueSeparator = "=", QueryPairSeparator = "&"
        };

        internal static readonly UriSchemeInfo Http = new UriSchemeInfo
        {
            SchemeName = Uri.UriSchemeHttp,
            SchemeSeparator = "://",
            SupportsPort = true, DefaultPort = 80,
            SupportsQuery = true, QueryKeyValueSeparator = "=", QueryPairSeparator = "&"
        };

        internal static readonly UriSchemeInfo Https = new UriSchemeInfo
        {
            SchemeName = Uri.UriSchemeHttps,
            SchemeSeparator = "://",
            SupportsPort = true, DefaultPort = 443,
            SupportsQuery = true, QueryKeyValueSeparator = "=", QueryPairSeparator = "&"
        };

        /// <summary>
        /// Coresight links share the Https settings, so changing Https changes Coresight query
        /// escaping too.
        /// </summary>
        internal static readonly UriSchemeInfo Coresight = Https;

        /// <summary>
        /// Coresight and Unknown are not listed here, so lookup only ever returns Http, Https or
        /// Unknown.
        /// </summary>
        internal static readonly IEnumerable<UriSchemeInfo> _knownSchemes = new[] { Http, Https };

        /// <summary>
        /// Method that looks up a scheme by name (i.e. "http", "https") based on a known list
        /// </summary>
        /// <param name="schemeName">known scheme name</param>
        /// <returns>
        /// If schemeName is found, then it'll return the corresponding URI
        /// If schemeName is not found, then it'll return UriSchemeUnknown that has default values
        /// </returns>
        public static UriSchemeInfo GetSchemeOrDefault(string schemeName)
        {
            foreach (var schemeInfo in _knownSchemes)
            {
                // The match ignores case, so "HTTP" finds Http; a null or unknown name falls
                // through to Unknown.
                if (string.Equals(schemeInfo.SchemeName, schemeName, StringComparison.OrdinalIgnoreCase))
                {
                    return schemeInfo;
                }
            }

            return UriSchemeInfo.Unknown;
        }

        #endregion
    }
}
