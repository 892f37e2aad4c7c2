/*
 * Holds one separator in both string and char form, for either API.
 */
namespace OSIsoft.AN.Constants
{
    internal static class ANConstants
    {
        public const string Separator = ";";
        public const char SeparatorChar = ';';
    }
}
