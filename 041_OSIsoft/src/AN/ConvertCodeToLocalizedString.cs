using System.Globalization;

namespace OSIsoft.AN
{
    /// <summary>
    /// Converts an error code into a localized message for the given culture.
    /// </summary>
    /// <param name="errorCode">The error code.</param>
    /// <param name="culture">The culture of the message.</param>
    /// <param name="args">Values to format into the message.</param>
    /// <returns>The localized message.</returns>
    internal delegate string ConvertCodeToLocalizedString(int errorCode, CultureInfo culture, params object[] args);
}
