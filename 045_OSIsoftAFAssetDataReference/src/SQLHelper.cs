/*
 * Appends a name to a StringBuilder for use in a query string. The name is wrapped in brackets
 * when it starts with a digit, when it matches a listed keyword ignoring case (so "and" becomes
 * "[and]"), or when it contains any character that is not a letter or digit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace OSIsoft.AF.Asset.DataReference
{
    internal static class SqlHelper
    {
        internal static StringBuilder AppendDBString(this StringBuilder sb, String strSource)
        {
            bool useBracket = false;
            // if starts with a digit, use bracket
            if (char.IsDigit(strSource, 0))
                useBracket = true;

            // if it is sql keyword, use bracket
            if (keywords.Contains(strSource, StringComparer.OrdinalIgnoreCase))
                useBracket = true;

            for (int i = 0; i < strSource.Length; i++)
            {
                if (!char.IsLetterOrDigit(strSource, i))
                {
                    useBracket = true;
                    break;
                }
            }

            if (useBracket)
            {
                sb.Append('[');
                for (int i = 0; i < strSource.Length; i++)
                {
                    // Inside brackets, ']' and '\' get a backslash in front: "a]b" becomes
                    // "[a\]b]", while "Name" is appended unchanged with no brackets.
                    if (strSource[i] == ']' || strSource[i] == '\\')
                        sb.Append('\\');
                    sb.Append(strSource[i]);
                }
                sb.Append(']');
            }
            else
            {
                sb.Append(strSource);
            }
            return sb;
        }

        static List<String> keywords = new List<String>()
                                        {
                                            "Parent",
"And",
"Between",
"Child",
"False",
"In",
"Is",
"Like",
"Not",
"Null",
"Or",
"Parent",
"True"
                                        };
    }
}
