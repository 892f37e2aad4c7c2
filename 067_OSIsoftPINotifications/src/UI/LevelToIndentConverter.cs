namespace OSIsoft.PINotifications.UI
{
	using System;
	using System.Windows;
	using System.Windows.Data;

	/// <summary>
	/// This class converts a tree node's level to its left-indent value.
	/// </summary>
	public class LevelToIndentConverter : IValueConverter
	{
		#region Fields

		/// <summary>
		/// The indent size per level.
		/// </summary>
		private const double _IndentSize = 15d;

		#endregion Fields

		#region Methods

		/// <summary>
		/// Converts a level to a padding thickness.
		/// </summary>
		/// <param name="o">The level.</param>
		/// <param name="type">The Type of the value to convert.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">the culture to use in the converter</param>
		/// <returns>A new <see cref="Thickness"/> with uniform padding on the left.</returns>
		public object Convert(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
		{
			// Each level adds 15 units plus a fixed 4-unit base, so level 0 gives a left padding
			// of 4 and level 2 gives 34. The cast requires the bound value to be a boxed int.
			return new Thickness((int)o * _IndentSize + 4, 0, 0, 0);
		}

		/// <summary>
		/// Converts a given Thickness object to a level object.
		/// </summary>
		/// <param name="o">The object produced by the binding target.</param>
		/// <param name="type">The Type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>nothing. Calling this function will throw an Exception, since this function does not apply.</returns>
		public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
		{
			// Indent is display-only, so bindings using this converter must be one-way.
			throw new NotSupportedException();
		}

		#endregion Methods
	}
}
