using OSIsoft.AF;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Numeric Format Selector Interface
    /// </summary>
    public interface INumericFormatSelector
    {
        /// <summary>
        /// Gets Numeric Formatter
        /// </summary>
        /// <param name="doubleFormat">Number Format, ie., $x.xxx</param>
        INumericFormatter GetFormatter(string doubleFormat);
    }
}
