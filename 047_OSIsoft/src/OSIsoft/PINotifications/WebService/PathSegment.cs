using System;

namespace OSIsoft.PINotifications.WebService
{
    /// <summary>
    /// One token of a parameter path: a plain name, or a name with an integer index such as
    /// "items[2]".
    /// </summary>
    internal class PathSegment
    {
        public static PathSegment Empty { get; } = new PathSegment(String.Empty, String.Empty, false);

        public PathSegment(string rawValue, string name, bool isValid, int? index = null)
        {
            RawValue = rawValue;
            Name = name;
            IsValid = isValid;
            Index = index;
        }

        public string RawValue { get; }
        public string Name { get; }
        public bool IsValid { get; }

        public int? Index { get; }

        public static PathSegment Parse(string input)
        {
            if (input == null) throw new ArgumentNullException(nameof(input));
            // Empty input returns the shared Empty segment, which is invalid.
            if (input == string.Empty) return Empty;

            // Since valid data values don't contain brackets, use these to determin if element is array for not
            int indexOpenBracket = input.IndexOf('[');
            int indexClosingBracket = input.IndexOf(']');

            //If open and closing brackets are found and closing bracket is last character in string, element is an array
            if (indexOpenBracket > -1 && indexClosingBracket == input.Length - 1)
            {
                // The bracket form needs ']' as the last character: "items[2]" gives Name "items"
                // and Index 2, "items[x]" is invalid, and "[3]" is valid with an empty name.
                int elementIndex;
                if (Int32.TryParse(input.Substring(indexOpenBracket + 1, indexClosingBracket - indexOpenBracket - 1), out elementIndex))
                {
                    string name = input.Substring(0, indexOpenBracket);
                    return new PathSegment(input, name, true, elementIndex);
                }
                return new PathSegment(input, String.Empty, false);
            }

            // Check if only one of the brackets exist
            if (indexOpenBracket > -1 || indexClosingBracket > -1)
            {
                // A lone bracket, or a ']' not at the end as in "a]" or "a[1]b", makes the segment
                // invalid.
                return new PathSegment(input, String.Empty, false);
            }

            return new PathSegment(input, input, true);
        }

        /// <summary>
        /// Equality and hashing use only RawValue, so "a[02]" and "a[2]" differ even though both
        /// have index 2.
        /// </summary>
        public override int GetHashCode()
        {
            return this.RawValue?.GetHashCode() ?? 0;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is PathSegment right))
            {
                return false;
            }

            return this.RawValue == right.RawValue;
        }

        public override string ToString() => this.RawValue;
    }
}
