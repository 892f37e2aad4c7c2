namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Formatter used below SDK 2.10.0; displayDigits is ignored by every method.
    /// </summary>
    public class LegacyAFSupport : INumericFormatter
    {
        public LegacyAFSupport(string doubleFormatString) {
            DoubleFormatString = doubleFormatString;
        }

        public string DoubleFormatString { get; set; }

        public string FormatDouble(double value, int? displayDigits)
        {
            return value.ToString(DoubleFormatString);
        }

        public string FormatSingle(float value, int? displayDigits)
        {
            //compat - ToString instead of to ToString(DoubleFormatString)
            return value.ToString();
        }

        public string FormatDecimal(decimal value, int? displayDigits)
        {
            //compat - ToString instead of to ToString(DoubleFormatString)
            return value.ToString();
        }

    }
}
