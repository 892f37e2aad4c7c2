namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Numeric Formatter Interface
    /// </summary>
    public interface INumericFormatter
    {
        /// <summary>
        /// Formats Double, Value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="displayDigits"></param>
        /// <returns></returns>
        string FormatDouble(double value, int? displayDigits);
        /// <summary>
        /// Formats Single Value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="displayDigits"></param>
        /// <returns></returns>
        string FormatSingle(float value, int? displayDigits);
        /// <summary>
        /// Formats decimal value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="displayDigits"></param>
        /// <returns></returns>
        string FormatDecimal(decimal value, int? displayDigits);
    }
}
