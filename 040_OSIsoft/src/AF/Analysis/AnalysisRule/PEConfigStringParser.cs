/*
 * Reads and writes the performance equation rule's configuration string as an ordered list of
 * name-value pairs. Setting Configuration parses the whole string with TryParse into a new list
 * and copies it in only on success, so malformed text leaves no pairs rather than some of them.
 * Reading Configuration joins the pairs in order, quoting a value through Encode wherever parsing
 * would otherwise change it. AddNameValue, ContainsName and GetValue all find names through
 * IndexOf, which ignores case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// The configuration string of the performance equation rule: name=value pairs separated by
    /// ';'. A value that holds ';', '=', a quote or leading or trailing blanks is written in double
    /// quotes, with inner quotes doubled, e.g. Expression="a := 'b'; c := a = 1".
    /// </summary>
    internal sealed class PEConfigStringParser
    {
        /// <summary>
        /// Kept in insertion order, which the Configuration getter preserves; parsing may leave two
        /// pairs with the same name, and then IndexOf and every lookup see only the first.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _pairs = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// The whole configuration string. Text that is not a list of name=value pairs holds no pairs.
        /// </summary>
        public string Configuration
        {
            // Returns null rather than an empty string when there are no pairs; StringCompare
            // treats the two as equal.
            get { return _pairs.Count == 0 ? null : string.Join(";", _pairs.Select(p => p.Key + "=" + Encode(p.Value))); }
            set
            {
                _pairs.Clear();
                List<KeyValuePair<string, string>> pairs;
                if (value != null && TryParse(value, out pairs))
                {
                    _pairs.AddRange(pairs);
                }
            }
        }

        /// <summary>
        /// Sets a value, replacing the one of the same name (names ignore case).
        /// </summary>
        public void AddNameValue(string name, string value)
        {
            // Replacing in place keeps the pair's position, but the stored name takes this call's
            // casing, so setting expression over Expression writes expression back out.
            int index = IndexOf(name);
            // A null value is stored as empty, so GetValue returns empty for it; a null from
            // GetValue therefore always means the name is absent.
            var pair = new KeyValuePair<string, string>(name, value ?? string.Empty);
            if (index < 0)
            {
                _pairs.Add(pair);
            }
            else
            {
                _pairs[index] = pair;
            }
        }

        public bool ContainsName(string name)
        {
            return IndexOf(name) >= 0;
        }

        public string GetValue(string name)
        {
            int index = IndexOf(name);
            return index < 0 ? null : _pairs[index].Value;
        }

        /// <summary>
        /// Whether two configuration strings are the same (null and empty are the same).
        /// </summary>
        public static bool StringCompare(string left, string right)
        {
            // Ordinal, so unlike name lookup this comparison is case sensitive, and it compares
            // the whole strings, not their pairs.
            return string.Equals(left ?? string.Empty, right ?? string.Empty, StringComparison.Ordinal);
        }

        private int IndexOf(string name)
        {
            return _pairs.FindIndex(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase));
        }

        private static string Encode(string value)
        {
            // An empty value, or one with leading or trailing blanks, is quoted because the
            // unquoted branch of TryParse trims: unquoted, " a" would read back as "a".
            if (value.Length == 0 || value.IndexOfAny(new[] { ';', '=', '"' }) >= 0 || value.Trim().Length != value.Length)
            {
                // Inner quotes are doubled, so ab"c is written as "ab""c".
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value;
        }

        private static bool TryParse(string text, out List<KeyValuePair<string, string>> pairs)
        {
            pairs = new List<KeyValuePair<string, string>>();
            int i = 0;
            while (i < text.Length)
            {
                int equals = text.IndexOf('=', i);
                if (equals < 0)
                {
                    // Text after the last pair that holds no '=' must be blank: "A=1; " parses,
                    // but "A=1;x" fails the whole string.
                    return text.Substring(i).Trim().Length == 0;
                }
                string name = text.Substring(i, equals - i).Trim();
                if (!IsName(name))
                {
                    return false;
                }
                i = equals + 1;
                var value = new StringBuilder();
                // The quote must follow '=' directly: in A= "x" the blank sends the value to the
                // unquoted branch, which then fails on the quote.
                if (i < text.Length && text[i] == '"')
                {
                    i++;
                    for (;;)
                    {
                        if (i >= text.Length)
                        {
                            return false;
                        }
                        if (text[i] == '"')
                        {
                            // A doubled quote is an escaped quote; a single quote ends the value.
                            if (i + 1 < text.Length && text[i + 1] == '"')
                            {
                                value.Append('"');
                                i += 2;
                                continue;
                            }
                            i++;
                            break;
                        }
                        value.Append(text[i++]);
                    }
                    while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
                    // After the closing quote, only blanks may come before the ';' or the end of
                    // the text.
                    if (i < text.Length && text[i] != ';')
                    {
                        return false;
                    }
                }
                else
                {
                    int end = text.IndexOf(';', i);
                    if (end < 0) end = text.Length;
                    string raw = text.Substring(i, end - i);
                    // An unquoted value may not hold '=' or a quote, because only a quoted value
                    // can carry them.
                    if (raw.IndexOf('=') >= 0 || raw.IndexOf('"') >= 0)
                    {
                        return false;
                    }
                    value.Append(raw.Trim());
                    i = end;
                }
                pairs.Add(new KeyValuePair<string, string>(name, value.ToString()));
                // Steps past the ';'; at the end of the text this takes i beyond the length and
                // ends the loop. Trace: A=1;B="x;y" yields A=1 as i moves from 3 to 4, then B=x;y.
                i++;
            }
            return true;
        }

        private static bool IsName(string name)
        {
            // A name starts with a letter or underscore and continues with letters, digits or
            // underscores; an empty name, as in "=1", fails the whole parse.
            return name.Length > 0 && (char.IsLetter(name[0]) || name[0] == '_') && name.All(c => char.IsLetterOrDigit(c) || c == '_');
        }
    }
}
