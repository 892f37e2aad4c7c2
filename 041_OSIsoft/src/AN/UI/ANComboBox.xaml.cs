using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
	/// <summary>
	/// Control used in the UI for pick
	/// </summary>
	internal partial class ANComboBox : ComboBox
	{
		public ANComboBox()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Override
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			if (_isFirstLoad)
			{
				// We need to give the Popup a width when the comboBox is first initialized
				// Store the current selected index to restore later

				_selected = SelectedIndex;
				// Cleared so the measure is not limited by the selected item's content.
				SelectedIndex = -1;

				// Subscribe to the loaded event so that we can try to measure after the templates have been applied
				Loaded += ANComboBox_Loaded;
			}
		}

		/// <summary>
		/// Restore SelectedIndex once we've measured and given the ComboBox a width
		/// </summary>
		private void ANComboBox_Loaded(object sender, RoutedEventArgs e)
		{
			if (_isFirstLoad)
			{
				// Assumes the template has a PART_Popup with a FrameworkElement child; otherwise
				// this throws.
				FrameworkElement child = (GetTemplateChild("PART_Popup") as System.Windows.Controls.Primitives.Popup).Child as FrameworkElement;

				// Force measuring of the ContentPresenter in the popup
				child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

				// Update the ComboBox width based on the unconstrained desired width.
				// Includes width of drop down button, uses fixed border size (even when rendered with a large theme)

				MinWidth = child.DesiredSize.Width + 19;
				_isFirstLoad = false;
				// Restored after sizing, so the selection made before load is kept.
				SelectedIndex = _selected;
			}
		}

		private int _selected;
		private bool _isFirstLoad = true;
	}
}
