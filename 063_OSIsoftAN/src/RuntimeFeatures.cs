/*
 * Stores features inside a description string as semicolon-separated qualifier=value pairs, by
 * default under the "Features" qualifier. CreateFeature writes one pair ending in ';' so pairs can
 * be appended, and the two readers scan the split pairs for the first whose qualifier matches
 * case-insensitively, returning it parsed as an enum or as decoded text. The flag enums and
 * expression group names sit alongside as shared constants.
 */
using System;
using System.Net;

namespace OSIsoft.AN
{
    internal static class RuntimeFeatures
    {
        public const string FeatureQualifier = "Features";

        [Flags]
        public enum Input
        {
            // --------------------------------------------------
            // expression trigger requirements
            // --------------------------------------------------
            NoTrigger = 0x00000001
        }

        [Flags]
        public enum Output
        {
            // --------------------------------------------------
            // expression output behavior restrictions
            // --------------------------------------------------

            // expression requires different values per output
            // per execution (e.g. outputs derived from multiple
            // inputs, accumulators, etc)
            None = 0,

            Stateful = 0x00000001, // 2^0

            // expressions that generate event n without output
            // values (e.g. event n setting event count)
            NoOutputValue = 0x00000002, // 2^1

            // expression outputs must directly correlate 1:1
            // with expression event frames.
            NeedsEventFrame = 0x00000004, // 2^2

            /// <summary>
            /// Alias holding the same value 2 as NoOutputValue, so either name parses to that flag.
            /// </summary>
            NoOutputValues = NoOutputValue
        }

        public static T GetEnumFeature<T>(this string description, string qualifier = FeatureQualifier) where T : struct, IConvertible
        {
            if (description == null) return default(T);
            foreach (var p in description.Split(';'))
            {
                var pair = p.Split('=');
                // Entries without exactly one '=' are skipped, such as the empty entry after a
                // trailing ';' or "Features=a=b", which splits into three parts.
                if (pair.Length != 2) continue;
                if (string.Compare(qualifier, pair[0], StringComparison.OrdinalIgnoreCase) != 0) continue;
                T value;
                // Enum.TryParse here is case-sensitive and accepts names, comma lists such as
                // "Stateful, NoOutputValue" (giving 3) or numbers; a failed parse moves on to
                // later pairs.
                if (!Enum.TryParse(pair[1], out value)) continue;
                return value;
            }
            // With no match this is the enum's zero value, which is None for Output.
            return default(T);
        }

        public static string GetFeature(string description, string qualifier = FeatureQualifier, bool decodeFeature = true)
        {
            if (description == null) return null;
            foreach (var p in description.Split(';'))
            {
                var pair = p.Split('=');
                if (pair.Length != 2) continue;
                if (string.Compare(qualifier, pair[0], StringComparison.OrdinalIgnoreCase) != 0) continue;
                if (decodeFeature) return WebUtility.UrlDecode(pair[1]);
                return pair[1];
            }
            return null;
        }

        public static string CreateFeature<T>(T feature, string qualifier = FeatureQualifier, bool encodeFeature = true)
        {
            // Only strings are URL-encoded, so '=' and ';' inside them cannot break the pair
            // format; other types go in through their ToString text, e.g. Output.Stateful gives
            // "Features=Stateful;".
            if (typeof(T) == typeof(string) && encodeFeature)
            {
                return $"{qualifier}={WebUtility.UrlEncode(feature as string)};";
            }
            return $"{qualifier}={feature};";
        }
    }

    internal class PEExpressionGroupConstants
    {
        // AF formula expression works with event frame, aka. event,
        // and an event with no start or end trigger represents a snapshot
        public const string GroupName = "ExpressionGroupDefinitions";
        public const string DefaultSeverity = "DefaultSeverity";
        public const string SupportedSeverities = "SupportedSeverities";
        public const string VariablesName = "Variables";
        public const string StartTriggersName = "Start triggers";
        public const string EndTriggersName = "End triggers";
        public const string OutputsName = "Outputs";
        public const string LegacyTimeTrueValue = "LegacyTimeTrueValue";
        public const string LegacyTimeTrueVariable = "LegacyTimeTrueVariable";
        public const string EventFrameTemplateID = "EventFrameTemplateID";
    }
}
