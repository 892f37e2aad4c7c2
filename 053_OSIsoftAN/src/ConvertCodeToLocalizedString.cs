using System.Globalization;

namespace OSIsoft.AN
{
    /// <summary>
    /// Represents a method which given a numeric error code converts it to its localized string.
    /// </summary>
    /// <param name="errorCode">The numeric error code to convert.</param>
    /// <param name="culture">
    /// The Locale/User specific culture indentifier in which the error string
    /// will be returned
    /// </param>
    /// <param name="args">Any additional arguments for the error string.</param>
    /// <returns>The localized error message.</returns>
    internal delegate string ConvertCodeToLocalizedString(int errorCode, CultureInfo culture, params object[] args);
}
