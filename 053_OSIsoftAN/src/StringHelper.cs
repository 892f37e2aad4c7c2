/*
 * Replaces only the first case-insensitive, culture-invariant occurrence of a substring, returning
 * the text unchanged when there is no match.
 */
namespace OSIsoft.AN
{
    internal static class StringHelper
    {
        public static string ReplaceFirst(this string text, string search, string replace)
        {
            var pos = text.IndexOf(search, System.StringComparison.InvariantCultureIgnoreCase);
            if (pos < 0)
            {
                return text;
            }
            // For example, "A-b-B" with search "B" and replace "x" finds pos 2 and returns
            // "A-x-B".
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }
    }
}
