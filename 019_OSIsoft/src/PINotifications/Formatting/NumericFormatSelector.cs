using System;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Chooses the formatter type once from the SDK version; each call then creates a new formatter
    /// with the given double format.
    /// </summary>
    public class NumericFormatSelector : INumericFormatSelector
    {
        private static readonly Version DisplayDigitsSupportVersion = new Version(2, 10 ,0);
        public NumericFormatSelector(Version effectiveVersion)
        {
            _selectorFunc = GetSelectorFunc(effectiveVersion);
        }

        private static Func<string, INumericFormatter> GetSelectorFunc(Version sdkVersion)
        {
            // From 2.10.0 on, formatters honour displayDigits; earlier versions get the legacy
            // formatter.
            if (sdkVersion >= DisplayDigitsSupportVersion)
            {
                return (doubleFormat) => new AFDisplayDigitsSupport(doubleFormat);
            }
            return (doubleFormat) => new LegacyAFSupport(doubleFormat);
        }

        private readonly Func<string,INumericFormatter> _selectorFunc;
        public INumericFormatter GetFormatter(string doubleFormat)
        {
            return _selectorFunc.Invoke(doubleFormat);
        }
    }
}
