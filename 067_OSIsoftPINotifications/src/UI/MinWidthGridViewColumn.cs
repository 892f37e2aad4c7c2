namespace OSIsoft.PINotifications.UI
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// A grid view column with a minimum width
	/// </summary>
	internal class MinWidthGridViewColumn : GridViewColumn
	{
		#region Fields

		/// <summary>
		/// Identifies the <see cref="MinWidth"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty MinWidthProperty;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes static members of the <see cref="MinWidthGridViewColumn" /> class.
		/// </summary>
		static MinWidthGridViewColumn()
		{
			// The default of double.MinValue means no minimum applies until MinWidth is set, since
			// every width is at least that value.
			MinWidthGridViewColumn.MinWidthProperty =
				DependencyProperty.Register(
					"MinWidth",
					typeof(double),
					typeof(MinWidthGridViewColumn),
					new FrameworkPropertyMetadata(double.MinValue));

			// Overriding the Width metadata for this type only lets the coerce callback clamp
			// widths without affecting other GridViewColumn instances.
			GridViewColumn.WidthProperty.OverrideMetadata(
				typeof(MinWidthGridViewColumn),
				new FrameworkPropertyMetadata(null, new CoerceValueCallback(OnCoerceWidth)));
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets or sets a value representing the minimum width of the column.
		/// </summary>
		public double MinWidth
		{
			get { return (double)this.GetValue(MinWidthProperty); }
			set { this.SetValue(MinWidthProperty, value); }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Coerce callback used to detect when we autosize
		/// </summary>
		/// <param name="obj">The dependency object</param>
		/// <param name="baseValue">The desired width value</param>
		/// <returns>The coerce width for this grid column</returns>
		private static object OnCoerceWidth(DependencyObject obj, object baseValue)
		{
			MinWidthGridViewColumn header = obj as MinWidthGridViewColumn;

			// A hidden column is left at its requested width so it can still collapse below the
			// minimum; the check reads ANGridViewAttachedProperties.GetIsColumnVisible.
			if (header != null && (double)baseValue < header.MinWidth && ANGridViewAttachedProperties.GetIsColumnVisible(header))
			{
				return header.MinWidth;
			}

			// Widths at or above MinWidth, and objects of any other type, pass through unchanged.
			return baseValue;
		}

		#endregion Methods
	}
}
