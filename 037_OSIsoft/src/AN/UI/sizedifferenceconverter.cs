using System;
using System.Globalization;
using System.Windows.Data;

namespace OSIsoft.AN.UI
{
	/// <summary>
	/// IMultivalueConverter that calculates the Height for an Expander
	/// so the total height of the Expander, its header and its sibling items
	/// is equal to the total height of its parent container.
	/// </summary>
	public class SizeDifferenceConverter : IMultiValueConverter
	{
		/// <summary>
		/// Returns the difference of values[0] minus sum(values[1:]).
		/// </summary>
		/// <param name="values">memebers sizes.</param>
		/// <param name="targetType">Type to convert to.</param>
		/// <param name="parameter">Padding adjust, if specified.</param>
		/// <param name="culture">CultureInfo to be passed to convertion function.</param>
		/// <returns></returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null || values.Length == 0)
			{
				throw new ArgumentException("Incorrect number of values");
			}

			// Parse Total Size
			double totalSize;
			// Every value goes through ToString and is parsed in the current culture, not the
			// culture argument. A null entry throws here.
			if (!double.TryParse(values[0].ToString(), out totalSize) || double.IsNaN(totalSize))
			{
				throw new ArgumentException("Invalid first value: NaN");
			}

			// Sum sub-member sizes
			double subMemberSize = 0;
			double currentSize;
			// Values that are NaN or cannot be parsed, such as an unmeasured ActualHeight, count
			// as 0 rather than failing the whole result.
			for (int i = 1; i < values.Length; i++)
			{
				// If Not NaN, Add Size
				if (double.TryParse(values[i].ToString(), out currentSize) && !double.IsNaN(currentSize))
				{
					subMemberSize += currentSize;
				}
			}

			// Parse Padding Adjustment if Specified
			double paddingAdjust;
			// The padding only decides whether to clamp to zero and is not subtracted from the
			// result. With total 300, sizes 100 and 150, and padding 60, the sum 310 exceeds 300,
			// so the result is 0. With padding 40, the result is 50.
			if (parameter == null || !double.TryParse(parameter.ToString(), out paddingAdjust) || double.IsNaN(paddingAdjust))
			{
				paddingAdjust = 0;
			}

			// Return Value or Zero if Negative
			return (subMemberSize + paddingAdjust) > totalSize ? 0 : totalSize - subMemberSize;
		}

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value that is produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value. If the method returns <see langword="null"/>, the valid <see langword="null"/> value is used.
		///   <see cref="T:System.Windows.DependencyProperty"/>.<see langword="UnsetValue"/> indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> if it is available, or else will use the default value.
		///   <see cref="T:System.Windows.Data.Binding"/>.<see langword="DoNothing"/> indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> or the default value.
		/// </returns>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
