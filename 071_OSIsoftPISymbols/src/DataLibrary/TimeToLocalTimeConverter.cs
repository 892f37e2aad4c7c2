using System;
using System.Globalization;
using System.Windows.Data;

namespace OSIsoft.PISymbols.DataLibrary
{
	/// <summary>
	/// Normalizes typed date text to the current culture's form. Text that holds only a time is
	/// returned unchanged.
	/// </summary>
	public class TimeToLocalTimeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Don't use the culture that comes from WPF.  It's always InvariantCulture
			culture = CultureInfo.CurrentCulture;
			string stringValue = string.Empty;

			if (value != null)
			{
				stringValue = value.ToString();

				DateTime tryDate;
				if (!String.IsNullOrEmpty(stringValue) && DateTime.TryParse(stringValue, culture, DateTimeStyles.AllowTrailingWhite |
					DateTimeStyles.AllowInnerWhite | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.NoCurrentDateDefault, out tryDate))
				{
					// A minimum date means the text had no date part, because NoCurrentDateDefault
					// is set.
					if (tryDate.Date == DateTime.MinValue.Date)
					{
						return stringValue;
					}
					else
						return tryDate.ToString();
				}
			}

			return stringValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Don't use the culture that comes from WPF.  It's always InvariantCulture
			culture = CultureInfo.CurrentCulture;
			string stringValue = string.Empty;

			if (value != null)
			{
				stringValue = value.ToString();

				DateTime tryDate;
				if (!String.IsNullOrEmpty(stringValue) && DateTime.TryParse(stringValue, culture, DateTimeStyles.AllowTrailingWhite |
					DateTimeStyles.AllowInnerWhite | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.NoCurrentDateDefault, out tryDate))
				{
					// A time-only entry becomes an invariant text with a 24-hour time and
					// fractional seconds, and K appends the offset only when the parsed kind
					// carries one.
					if (tryDate.Date == DateTime.MinValue.Date)
					{
						// Must pass local time zone so it doesn't use the machine time zone
						return tryDate.ToString("HH':'mm':'ss'.'FFFFFFFK", CultureInfo.InvariantCulture);
					}
					else
						return tryDate.ToString();
				}
			}

			return stringValue;
		}
	}
}
