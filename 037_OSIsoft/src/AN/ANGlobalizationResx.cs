using System;
using System.Globalization;
using System.Linq;

namespace OSIsoft.AN
{
    /// <summary>
    /// Delegate definition, used to allow for downcalls to this dll into the AN.exe
    /// to perform localization on a given error code.
    /// </summary>
    /// <param name="errorCode">
    /// The error code from the <see cref="ANErrorCodeExtra" /> enumeration.
    /// </param>
    /// <param name="culture">The culture information to use when formatting the data.</param>
    /// <param name="args">Arguments to be passed through into the formatter to the string.</param>
    /// <returns>The formatted string that represents the localized output for this error.</returns>
    internal delegate string ConvertCodeToLocalizedString(int errorCode, CultureInfo culture, params object[] args);
}
