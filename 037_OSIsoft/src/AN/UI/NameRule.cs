using System;
using System.Globalization;
using System.Windows.Controls;
using System.Runtime.InteropServices;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Implements a ValidationRule to check a string does not have invalid characters
    /// </summary>
    [ComVisible(false)]
    public class NameRule : ValidationRule
    {
        /// <summary>
        /// BlockedChars are an array of characters that are not allowed in AF Names as defined by Asset Analytics.
        /// </summary>
        private static char[] _defaultBlockedChars = new char[] {'*', '?', ';', '{', '}', '[', ']', '|', '\\', '`', '\'', '\"'};

        /// <summary>
        /// Initializes a new instance of the NameRule class.
        /// </summary>
        public NameRule()
        {

        }

        /// <summary>
        /// Initializes a new instance of the NameRule class.
        /// </summary>
        /// <param name="invalidCharacterUsed">This is used if an invalid character is entered in the string. It is should take the format "{0} {1}"</param>
        /// <param name="nameCannotBeEmpty">This is used if the string value is null or empty.</param>
        public NameRule(string invalidCharacterUsed, string nameCannotBeEmpty)
        {
            InvalidCharacterUsed = invalidCharacterUsed;
            NameCannotBeEmpty = nameCannotBeEmpty;
        }

        /// <summary>
        /// The message to return when an invalid character is entered in the string value. The message will not be displayed anywhere in the UI. 
        /// WPF Databinding requires this to be set on the ValidationRule so an error message can be constructed.
        /// This is a format string and should be in the format of "{0} {1}".
        /// </summary>
        public string InvalidCharacterUsed { get; set; }

        /// <summary>
        /// The message to return when the string is null or empty. The message will not be displayed anywhere in the UI.
        /// WPF Databinding requires this to be set on the ValidationRule so an error message can be constructed.
        /// </summary>
        public string NameCannotBeEmpty { get; set; }

        /// <summary>
        /// The characters a name may not hold; _defaultBlockedChars when not set.
        /// </summary>
        public char[] BlockedCharacters { get; set; }

        /// <summary>
        /// Validates the string value does not contains any invalid characters as defined by _defaultBlockedChars.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A non-string value becomes null here and is reported as an empty name rather than as
            // an invalid one.
            string strValue = value as string;
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                int blockedIdx = 0;
                // Only the first blocked character in the string is reported. For "a;b*", the
                // message names ';'.
                blockedIdx = strValue.IndexOfAny(BlockedCharacters ?? _defaultBlockedChars);
                // IndexOfAny returns -1 if no matches were found.
                if (blockedIdx >= 0)
                {
                    string blockedCharacter = strValue[blockedIdx].ToString();
                    // If { or } are invalid characters, and they are used in a format string, they need to be escaped with another { or }. 
                    // An invalid string like "{}" would crash the UI app because the format string would use 1 instead of escaping to "{}".
                    if (blockedCharacter == "{")
                    {
                        blockedCharacter = "{{";
                    }
                    else if (blockedCharacter == "}")
                    {
                        blockedCharacter = "}}";
                    }
                    // The combined message is passed through String.Format a second time, so any
                    // brace coming from InvalidCharacterUsed must also be escaped, or formatting
                    // throws.
                    return new ValidationResult(false, 
                        String.Format(string.Format("{0} {1}", (InvalidCharacterUsed ?? string.Empty).Replace("{", "{{").Replace("}", "}}"), blockedCharacter)));
                }
            }
            else if (string.IsNullOrWhiteSpace(strValue))
            {
                return new ValidationResult(false, this.NameCannotBeEmpty);
            }

            return new ValidationResult(true, null);
        }
    }
}
