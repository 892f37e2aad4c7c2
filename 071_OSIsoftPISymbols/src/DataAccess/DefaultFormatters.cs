using OSIsoft.PISymbols.DataLibrary;

namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// The formatters a data set gets when its builder has none of its own.
    /// </summary>
    public static class DefaultFormatters
    {
        /// <summary>
        /// General number format, times as short date and long time, and the same for the scale
        /// labels; a new formatter each time.
        /// </summary>
        public static BaseFormatter GeneralFormatter
        {
            get
            {
                return new BaseFormatter
                {
                    FormatType = FormatType.General,
                    TimeFormatter = new ShortDateLongTimeFormatter(),
                    ScaleFormatter = new BaseFormatter
                    {
                        FormatType = FormatType.General,
                        TimeFormatter = new ShortDateLongTimeFormatter()
                    }
                };
            }
        }
    }
}
