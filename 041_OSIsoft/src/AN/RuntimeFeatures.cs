using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace OSIsoft.AN
{
    /// <summary>
    /// Features are encoded similar similar to a tag/Value with a delimiter between them
    /// describing a type of data. The following describes the various components that
    /// make up a feature. Features can be picked sparingly from the comment section.
    /// Example - "TraceLevel=Off;Features=None;Telemetry=Off;Version=8.0.0.0;"
    ///
    /// Feature - A string describing the type of data (Features in the above example)
    /// Delimiter - A characters separator used to separate the qualifier from the data (= in the above example)
    /// Value - The data associated with the feature
    /// </summary>
    internal static class RuntimeFeatures
    {
        /// <summary>
        /// Flags for features indicating trigger behavior
        /// </summary>
        [Flags]
        public enum Input
        {
            /// <summary>
            /// The members are bit flags and may be combined with |.
            /// </summary>
            NoTrigger = (1 << 0),
        }

        /// <summary>
        /// Flags for features indicating output specific behavior
        /// </summary>
        [Flags]
        public enum Output
        {
            Stateful = (1 << 0),
            NoOutputValue = (1 << 1),
            NeedsEventFrame = (1 << 2)
        }

        public const string FeatureQualifier = "Features";

        /// <summary>
        /// Returns default(T) when the description is null, the qualifier is absent, or the value
        /// does not parse. The first matching entry wins. The value is parsed case-sensitively, and
        /// for example "Features=Stateful;" gives Output.Stateful.
        /// </summary>
        public static T GetEnumFeature<T>(string description, string qualifier = FeatureQualifier)
                                                                            where T : struct, IConvertible
        {
            if (description == null)
            {
                return default(T);
            }

            foreach (string feature in description.Split(new char[] { ';' }))
            {
                // An entry containing more than one '=' is skipped, so a raw value must not
                // contain '=' or ';'.
                var components = feature.Split(new char[] { '=' });
                if (components.Length == 2 && string.Compare(qualifier, components[0], StringComparison.OrdinalIgnoreCase) == 0
                    && Enum.TryParse(components[1], out T parseResult))
                {
                    return parseResult;
                }
            }

            return default(T);
        }

        public static string GetFeature(string description, string qualifier = FeatureQualifier, bool decodeFeature = true)
        {
            if (description == null)
            {
                return null;
            }

            foreach (string feature in description.Split(new char[] { ';' }))
            {
                var components = feature.Split(new char[] { '=' });
                // The qualifier is matched ignoring case. Empty entries, such as the one after a
                // trailing ';', never match.
                if (components.Length == 2 && string.Compare(qualifier, components[0], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (!decodeFeature)
                    {
                        return components[1];
                    }

                    // UrlDecode also turns '+' into a space, so undecoded values containing '+'
                    // must use decodeFeature false.
                    return System.Net.WebUtility.UrlDecode(components[1]);
                }
            }

            return null;
        }

        public static string CreateFeature<T>(T feature, string qualifier = FeatureQualifier, bool encodeFeature = true)
        {
            // Only strings are URL-encoded, which escapes '=' and ';'. Other types are written as
            // they are. The trailing ';' lets features be concatenated.
            if (typeof(T) == typeof(string) && encodeFeature)
            {
                return $"{qualifier}={WebUtility.UrlEncode(feature as string)};";
            }
            return $"{qualifier}={feature};";
        }
    }
}
