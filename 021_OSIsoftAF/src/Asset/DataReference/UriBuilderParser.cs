using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using OSIsoft.AF.Asset.DataReference.Properties;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Collection of various parsing logic
    /// </summary>
    internal static class UriBuilderParser
    {
        #region Fields

        // This is the same string that .NET uses in its Uri class for Host, Port and Path
        private const string UriPatternDelimiters = "::/?#";

        // Uri pattern delimiter index is set to this value when the delimiter index is unassigned
        private const int Unassigned = -1;

        // These values represent the index of the delimiters within the above delimiters string
        // They are used to identify the previous delimiter from current delimiter by their index order
        private const int SchemeSuffix = 0;
        /// <summary>
        /// The delimiter string holds ':' twice, so the scheme suffix is index 0 and the port
        /// prefix index 1, and the two are told apart only by search order.
        /// </summary>
        private const int PortPrefix = 1;
        private const int PathPrefix = 2;
        private const int QueryPrefix = 3;
        private const int FragmentPrefix = 4;

        // Special prefixes used by Coresight
        private static readonly string[] CoresightPrefixes = new[]
            {
                CoresightPrefixDisplays,
                CoresightPrefixPBDisplays,
                CoresightPrefixPBDisplayName,
                CoresightPrefixEventDetails,
                CoresightPrefixEventComparison,
                CoresightPrefixPopupTrend
            };

        private const string CoresightPrefixDisplays = "#/Displays";
        private const string CoresightPrefixPBDisplays = "#/PBDisplays";
        private const string CoresightPrefixPBDisplayName = "#/PBDisplayName";
        private const string CoresightPrefixEventDetails = "#/EventDetails";
        private const string CoresightPrefixEventComparison = "#/EventComparison";
        private const string CoresightPrefixPopupTrend = "#/PopupTrend";

        #endregion

        /// <summary>
        /// A simple, low level parsing where it walks the configstring and find the endindex for
        /// Scheme, Host, Port, Path, Query and Fragment segment.
        /// </summary>
        /// <param name="configString">config string from UriConfigString</param>
        /// <returns>List of UriBuilderConfigSegment</returns>
        public static IEnumerable<UriBuilderConfigSegment> ParseSegments(string configString)
        {
            // A null or empty string yields no segments at all, not even an empty one.
            if (string.IsNullOrEmpty(configString))
            {
                yield break;
            }

            int lastFoundIndex = -1;
            int segmentStartIndex = 0;
            for (int i = 0; i < configString.Length; i++)
            {
                char c = configString[i];

                // Each search starts after the last delimiter found, so delimiters are only
                // recognised in order: once '/' is seen, a later ':' is plain text, and after '?'
                // a '/' no longer starts a path.
                int currentIndex = lastFoundIndex == -1 ? UriPatternDelimiters.IndexOf(c) : UriPatternDelimiters.IndexOf(c, lastFoundIndex + 1);
                if (currentIndex != -1)
                {
                    UriBuilderTokenType tokenType;
                    if (currentIndex == SchemeSuffix)
                    {
                        tokenType = UriBuilderTokenType.EndScheme;
                    }
                    else
                    {
                        // Any delimiter other than the scheme colon that comes before a scheme was
                        // found is rejected, so "host/path" throws.
                        if (lastFoundIndex == Unassigned)
                        {
                            throw new InvalidOperationException(
                                Resources.ERR_SchemeMustBeSpecified);
                        }
                        // A segment is named by the delimiter that opened it, not the one that
                        // closes it: text after "://" ends as host, text after '/' ends as path.
                        tokenType = GetEndTokenFromLastDelimiterIndex(lastFoundIndex);
                    }

                    yield return new UriBuilderConfigSegment(segmentStartIndex, i, tokenType);

                    // This logic is to help combine scheme and ':' together.
                    // Consider that .NET Uri usually is combined with all three (scheme, delimiter ':' and two forward slashes "//") together
                    // when transforming to full absoluteUri string. We do not need to discover these suffix explicitly as
                    // they could only come in a very specific order (i.e. scheme first, followed by ':' and:
                    // usually there would be two forward slashes that follow ':' which we could skip using the following logic
                    if (tokenType == UriBuilderTokenType.EndScheme && i + 2 < configString.Length && configString[i + 1] == '/' && configString[i + 2] == '/')
                    {
                        i = i + 2;
                    }

                    segmentStartIndex = i + 1;
                    lastFoundIndex = currentIndex;
                }
            }

            // A string with no delimiter yields nothing, so plain text without a scheme produces
            // no segments.
            if (lastFoundIndex != Unassigned)
            {
                yield return new UriBuilderConfigSegment(segmentStartIndex, configString.Length,
                                                         GetEndTokenFromLastDelimiterIndex(lastFoundIndex));
            }
        }

        /// <summary>
        /// Parse Config String to list of UriBuilderParseToken
        /// 
        /// Escaping Rules for Config String Format:
        /// 1. Char Single Quote ' is used to designate an Attribute Value
        /// 2. Char Percentage % is used to designate a Parameter Substitution
        /// 3. Characters not part of designation (i.e. quote or percentage) can be escaped by having a twin (i.e. '' or %%) and it will become single
        ///    for example P% designates % substitution with ABC value would become PABC, while P%% will become P%
        ///    similarly P' designates arbitrary value that goes between single quotes, where GHE value would become PGHE while P'' will become P'
        /// </summary>
        /// <param name="configString"></param>
        /// <returns></returns>
        public static IEnumerable<UriBuilderParseToken> Parse(string configString)
        {
            var contentStringBuilder = new StringBuilder();
            foreach (var seg in ParseSegments(configString))
            {
                for (int i = seg.StartIndex; i < seg.EndIndex; i++)
                {
                    char c = configString[i];
                    if (c == '%')
                    {
                        // The twin check reads past the segment end, so a "%%" pair is taken whole
                        // even when its second '%' would begin the next segment.
                        if ((i + 1 < configString.Length) && configString[i + 1] == '%')
                        {
                            contentStringBuilder.Append(c);
                            i++;
                        }
                        else
                        {
                            if (contentStringBuilder.Length > 0)
                            {
                                yield return new UriBuilderParseToken()
                                {
                                    TokenType = UriBuilderTokenType.StringLiteral,
                                    ContentString = contentStringBuilder.ToStringAndReset()
                                };
                            }

                            contentStringBuilder.Append('%');
                            // The substitution scan also ignores the segment end and stops only at
                            // the closing '%' or the end of the string; an unclosed "%abc" becomes
                            // "%abc%".
                            while (++i < configString.Length && configString[i] != '%')
                            {
                                contentStringBuilder.Append(configString[i]);
                            }

                            contentStringBuilder.Append('%');
                            yield return new UriBuilderParseToken
                            {
                                TokenType = UriBuilderTokenType.ParameterSubstitution,
                                ContentString = contentStringBuilder.ToStringAndReset()
                            };
                        }

                        continue;
                    }

                    if (c == '\'')
                    {
                        if ((i + 1 < configString.Length) && configString[i + 1] == '\'')
                        {
                            contentStringBuilder.Append(c);
                            i++;
                            continue;
                        }

                        if (contentStringBuilder.Length > 0)
                        {
                            yield return new UriBuilderParseToken()
                            {
                                TokenType = UriBuilderTokenType.StringLiteral,
                                ContentString = contentStringBuilder.ToStringAndReset()
                            };
                        }

                        // An attribute scan likewise crosses segment ends.
                        while (++i < configString.Length && configString[i] != '\'')
                        {
                            contentStringBuilder.Append(configString[i]);
                        }

                        // An empty attribute between quotes is dropped rather than emitted as an
                        // empty token.
                        if (contentStringBuilder.Length > 0)
                        {
                            yield return new UriBuilderParseToken
                            {
                                TokenType = UriBuilderTokenType.Attribute,
                                ContentString = contentStringBuilder.ToStringAndReset()
                            };
                        }
                        continue;
                    }

                    contentStringBuilder.Append(c);
                }

                if (contentStringBuilder.Length > 0)
                {
                    yield return new UriBuilderParseToken()
                    {
                        TokenType = UriBuilderTokenType.StringLiteral,
                        ContentString = contentStringBuilder.ToStringAndReset()
                    };
                }

                yield return new UriBuilderParseToken() { TokenType = seg.SegmentTerminator };
            }
        }

        public static bool IsCoresightUri(string configString)
        {
            if (string.IsNullOrEmpty(configString))
            {
                return false;
            }

            // Only the first '#' is tested, so a prefix after a later '#' is not recognised.
            int pos = configString.IndexOf('#');
            if (pos == -1)
            {
                return false;
            }

            foreach (string coresightPrefix in CoresightPrefixes)
            {
                // The comparison is case-insensitive and needs only the prefix, so "#/displays/12"
                // matches "#/Displays".
                if (string.Compare(configString, pos, coresightPrefix, 0, coresightPrefix.Length, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsCoresightUri(Uri uri)
        {
            // Uri.Fragment includes the leading '#', which is why the prefixes begin with '#'.
            if (string.IsNullOrEmpty(uri.Fragment))
            {
                return false;
            }

            foreach (string coresightPrefix in CoresightPrefixes)
            {
                if (uri.Fragment.StartsWith(coresightPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        public static IEnumerable<KeyValuePair<string, string>> ParseQuery(string queryString, bool fromUri)
        {
            // Empty pairs from "&&" or a trailing '&' are skipped; duplicate keys are all returned
            // in order.
            string[] keyValuePairs = queryString.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string pair in keyValuePairs)
            {
                string key;
                string value;

                int pos = pair.IndexOf('=');
                if (pos == -1)
                {
                    key = pair;
                }
                else
                {
                    key = pair.Substring(0, pos);
                }

                // A pair without '=' and one ending in '=' both give an empty value, so "a" and
                // "a=" cannot be told apart.
                if (pos == -1 || pos == pair.Length - 1)
                {
                    value = string.Empty;
                }
                else
                {
                    value = pair.Substring(pos + 1);
                }

                // Always unescaped from configstring and escape only '#' and '&'
                // This makes sure that characters that are unescaped or designates parameter substitution (e.g. '%' and ''')
                // remains the same after getting saved to config string and reloaded back
                if (!fromUri)
                {
                    key = key.DoublePercentUnescape("#&=");
                    value = value.DoublePercentUnescape("#&");
                }
                else
                {
                    // Text from a real Uri is unescaped once, then quote and percent are
                    // double-escaped so they are not read as attribute or substitution markers
                    // later.
                    key = System.Uri.UnescapeDataString(key).DoublePercentEscape("'%");
                    value = System.Uri.UnescapeDataString(value).DoublePercentEscape("'%");
                }

                yield return new KeyValuePair<string, string>(key, value);
            }
        }

        public static string Combine(
            UriSchemeInfo schemeInfo,
            string scheme = null,
            string host = null,
            string port = null,
            string path = null,
            IEnumerable<KeyValuePair<string, string>> query = null,
            string fragment = null)
        {
            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(scheme))
            {
                // Only ':' is escaped in the scheme, since a bare colon would end the scheme early
                // when the string is parsed again.
                sb.AppendDoublePercentEscape(scheme, ":").Append(schemeInfo.SchemeSeparator);
            }
            else
            {
                // if scheme is not set, we default to UriSchemeUnknown with empty string, and use the schemeInfo.
                // this just makes logic above simpler
                sb.Append(schemeInfo.SchemeName).Append(schemeInfo.SchemeSeparator);
            }

            if (!string.IsNullOrEmpty(host))
            {
                sb.AppendDoublePercentEscape(host, UriPatternDelimiters);
            }

            if (!string.IsNullOrEmpty(port))
            {
                sb.Append(":").AppendDoublePercentEscape(port, "/?#");
            }

            if (!string.IsNullOrEmpty(path))
            {
                sb.Append("/").AppendDoublePercentEscape(path, "?#");
            }

            if (query != null)
            {
                // Keys escape the key/value separator too, since '=' inside a key would split the
                // pair wrongly on reload; values keep '=' because only the first one splits.
                string charsToEscapeInKey = "#" + schemeInfo.QueryPairSeparator + schemeInfo.QueryKeyValueSeparator;
                string charsToEscapeInValue = "#" + schemeInfo.QueryPairSeparator;

                bool firstQueryPairOutput = true;
                foreach (var pair in query)
                {
                    // A pair with both key and value empty is dropped, so a query with only such
                    // pairs writes no '?'.
                    if (string.IsNullOrEmpty(pair.Key) &&
                        string.IsNullOrEmpty(pair.Value))
                    {
                        continue;
                    }

                    if (firstQueryPairOutput)
                    {
                        sb.Append("?");
                        firstQueryPairOutput = false;
                    }
                    else
                    {
                        sb.Append(schemeInfo.QueryPairSeparator);
                    }

                    sb.AppendDoublePercentEscape(pair.Key, charsToEscapeInKey)
                      .Append(schemeInfo.QueryKeyValueSeparator)
                      .AppendDoublePercentEscape(pair.Value, charsToEscapeInValue);
                }
            }

            if (!string.IsNullOrEmpty(fragment))
            {
                // The fragment is appended unescaped, unlike every other part.
                sb.Append("#").Append(fragment);
            }

            return sb.ToString();
        }

        public static string CombineForCoresight(
            string websiteAddress, string displayPath, IEnumerable<KeyValuePair<string, string>> parameters)
        {
            var sb = new StringBuilder();

            sb.AppendDoublePercentEscape(websiteAddress, "#");
            sb.Append("#").AppendDoublePercentEscape(displayPath, "?");

            if (parameters != null)
            {
                // No '#' is escaped here because the query follows the fragment; only the pair
                // separators need it.
                string charsToEscapeInKey = UriSchemeInfo.Coresight.QueryPairSeparator + UriSchemeInfo.Coresight.QueryKeyValueSeparator;
                string charsToEscapeInValue = UriSchemeInfo.Coresight.QueryPairSeparator;

                bool firstQueryPairOutput = true;
                foreach (var pair in parameters)
                {
                    if (string.IsNullOrEmpty(pair.Key) &&
                        string.IsNullOrEmpty(pair.Value))
                    {
                        continue;
                    }

                    if (firstQueryPairOutput)
                    {
                        sb.Append("?");
                        firstQueryPairOutput = false;
                    }
                    else
                    {
                        sb.Append(UriSchemeInfo.Coresight.QueryPairSeparator);
                    }

                    sb.AppendDoublePercentEscape(pair.Key, charsToEscapeInKey);
                    // An empty value drops the '=' too, so "a" is written rather than "a=", unlike
                    // Combine.
                    if (!string.IsNullOrEmpty(pair.Value))
                    {
                        sb.Append(UriSchemeInfo.Coresight.QueryKeyValueSeparator).AppendDoublePercentEscape(pair.Value, charsToEscapeInValue);
                    }
                }
            }

            return sb.ToString();
        }

        public static string ToStringAndReset(this StringBuilder sb)
        {
            var str = sb.ToString();
            // to avoid the need to setup a new StringBuilder *each* type we detect the end of a segment
            // we could reuse the same builder for the full loop we have been doing.
            sb.Length = 0;
            return str;
        }

        /// <summary>
        /// Encodes certain characters twice with percentage signs. When passed to Uri, it'll be interpreted twice and convert to the correct character.
        /// It is done this way so that CoresightWebId, whose format might change in the furture by including arbitrary characters, can be
        /// property stored and loaded into UriConfigString.ConfigurationString (which is based on Uri) without affecting getting/setting
        /// each property.
        /// For example, CoresightWebId would have a format of {"DisplayPath":"XXX","Parameters":"YYY"}. Characters '{', '"' and possibly anything
        /// could be in XXX or YYY. These characters need to be escaped properly in the ConfigurationString property map to ConfigurationString,
        /// by combining % character with escaped characters twice (so that when property is first read back from Uri, which unescapes it once,
        /// we still haven't encoded the configuration string yet).
        /// </summary>
        /// <param name="sb">StringBuilder to append the escaped string to</param>
        /// <param name="str">the string to encode between percentage signs</param>
        /// <param name="charsToEscape">chars that need to escaped with percentage signs</param>
        /// <returns>the StringBuilder, after appending escaped string to it</returns>
        public static StringBuilder AppendDoublePercentEscape(this StringBuilder sb, string str, string charsToEscape)
        {
            if (string.IsNullOrEmpty(str))
            {
                return sb;
            }

            for (int i = 0; i < str.Length; i++)
            {
                if (charsToEscape.IndexOf(str[i]) != -1)
                {
                    // If charsToEscape contains one of the character in str at index i, we need to escape it twice
                    sb.Append('%').Append(System.Uri.EscapeDataString(str[i].ToString(CultureInfo.InvariantCulture)));
                }
                else if (sb != null)
                {
                    sb.Append(str[i]);
                }
            }

            return sb;
        }

        /// <summary>
        /// Encodes certain characters twice with percentage signs. When passed to Uri, it'll be interpreted twice and convert to the correct character.
        /// It is done this way so that CoresightWebId, whose format might change in the furture by including arbitrary characters, can be
        /// property stored and loaded into UriConfigString.ConfigurationString (which is based on Uri) without affecting getting/setting
        /// each property.
        /// For example, CoresightWebId would have a format of {"DisplayPath":"XXX","Parameters":"YYY"}. Characters '{', '"' and possibly anything
        /// could be in XXX or YYY. These characters need to be escaped properly in the ConfigurationString property map to ConfigurationString,
        /// by combining % character with escaped characters twice (so that when property is first read back from Uri, which unescapes it once,
        /// we still haven't encoded the configuration string yet).
        /// </summary>
        /// <param name="str">the input string</param>
        /// <param name="charsToEscape">chars that need to escaped with percentage signs</param>
        /// <returns>a string that has been encoded with percentage signs</returns>
        public static string DoublePercentEscape(this string str, string charsToEscape)
        {
            // When nothing needs escaping the same string instance is returned with no allocation.
            if (str.IndexOfAny(charsToEscape.ToCharArray()) == -1)
            {
                return str;
            }

            var sb = new StringBuilder();
            sb.AppendDoublePercentEscape(str, charsToEscape);
            return sb.ToString();
        }

        /// <summary>
        /// Decode a string with double percentage signs. Works the other way around.
        /// </summary>
        /// <param name="str">the input string</param>
        /// <param name="charsToUnescape">chars that need to be unescaped with percentage signs</param>
        /// <returns>a string where the double percentage encoded chars have been decoded</returns>
        public static string DoublePercentUnescape(this string str, string charsToUnescape)
        {
            StringBuilder sb = null;

            for (int i = 0; i < str.Length; i++)
            {
                // Requires four characters from i, so "%%23" at the very end of the string is not
                // decoded and stays as written.
                if (str[i] == '%' && i + 3 < str.Length && str[i + 1] == '%')
                {
                    string unescapeToken = System.Uri.UnescapeDataString(str.Substring(i + 1, 3));

                    // Only chars listed in charsToUnescape are decoded; any other "%%xx" is copied
                    // through unchanged.
                    if (charsToUnescape.Contains(unescapeToken))
                    {
                        if (sb == null)
                        {
                            // The builder is made on the first decode with the prefix before it
                            // copied in, so strings with nothing to decode are returned as they
                            // are.
                            sb = new StringBuilder(str, 0, i, str.Length + 8);
                        }

                        sb.Append(unescapeToken);
                        // Together with the loop's own step this skips all four chars of "%%xx".
                        i = i + 3;
                    }
                    else if (sb != null)
                    {
                        sb.Append(str[i]);
                    }
                }
                else if (sb != null)
                {
                    sb.Append(str[i]);
                }
            }

            return sb?.ToString() ?? str;
        }

        private static UriBuilderTokenType GetEndTokenFromLastDelimiterIndex(int lastDelimiterIndex)
        {
            switch (lastDelimiterIndex)
            {
                case SchemeSuffix:
                    return UriBuilderTokenType.EndHost;
                case PortPrefix:
                    return UriBuilderTokenType.EndPort;
                case PathPrefix:
                    return UriBuilderTokenType.EndPath;
                case QueryPrefix:
                    return UriBuilderTokenType.EndQuery;
                case FragmentPrefix:
                    return UriBuilderTokenType.EndFragment;
                default:
                    // Only reached if a delimiter index outside 0 to 4 is passed in.
                    throw new InvalidOperationException("Unexpected path delimiter index: "
                        + lastDelimiterIndex.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
