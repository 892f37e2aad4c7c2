/*
 * Radio button drawn on a transparent background whose ReadOnly flag works by disabling the
 * control.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Summary description for AFRadioButton.
	/// </summary>
	public class AFRadioButton : RadioButton
	{
		private bool mbReadOnly;

        public AFRadioButton() : base()
        {
			BackColor = Color.Transparent;
        }

        // if read only is set we should disable the button
		/// <summary>
		/// If true, the combo box is read only.
		/// </summary>
		[DefaultValue(false), Bindable(true), Browsable(true), Description("If true, the combo box is read only."), Category("AF")]
		public bool ReadOnly
		{
			get { return mbReadOnly; }
			set
			{
				// Only a real change toggles Enabled and repaints; ReadOnly true disables the
				// button, so it greys out and ignores clicks.
				if (mbReadOnly != value)
				{
					mbReadOnly = value;
					Enabled = !value;
					Invalidate();
				}
			}
		}
    }
}
