using System;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using System.Globalization;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Implements the Set Maximum Query Size dialog, for allowing the user to change
	/// the setting of the maximum size of a query result.
	/// </summary>
	internal partial class SetMaximumQuerySizeDialog : AFFormBase
	{
		/// <summary>
		/// Constructs a new instance of the set maximum query size dialog.
		/// </summary>
		public SetMaximumQuerySizeDialog()
		{
			InitializeComponent();

			// Set the registry key (sub key under the main Adapter key) where this form will save its state, and restore its state from  (if SaveWindowState is set to true).
			// First one should set it in the constructor.  Then it can be overridden in the Form_Load.
			SetDefaultRegistryKey();
		} // SetMaximumQuerySizeDialog

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Initialize the dialog from the user settings.
			UserSettings.RestoreMaximumQuerySize();
			// Reloads the stored setting on each show, so the box starts from the saved value.
			this.txtMaxPagingSize.Value = UserSettings.MaximumQueryCount;
		}

		protected override void EndShowDialog(DialogResult dr)
		{
			base.EndShowDialog(dr);

			// Clamp to the minimum and save the final settings.
			if (dr == DialogResult.OK)
			{
				int value = this.txtMaxPagingSize.Value;

				int minimum = UserSettings.MinimumMaximumQueryCount;

				// Values below the minimum are raised to it, the user is told, and the dialog
				// still closes and saves. Example: entering 0 saves the minimum.
				if (value < minimum)
				{
					value = minimum;

					string invalidEntryMessage = String.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_BelowMinimumResetting, DrawingHelper.StripAmpersandAndColon(label1.Text), minimum);
					DisplayErrorMessage(Properties.Resources.CAPTION_BelowMinimum, invalidEntryMessage);
				}

				// Save the final settings to the user settings.
				UserSettings.MaximumQueryCount = value;
				// Persisted only on OK; Cancel leaves the stored value unchanged.
				UserSettings.SaveMaximumQuerySize();
			}
		} // EndShowDialog

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);

			if (hevent.Handled)
				return;

			AFHelp.ShowHelpTopic("AF.chm", "GUID-ADAC37F8-1CEA-4917-932D-3299ED1CC197.html");

			hevent.Handled = true;
		} // OnHelpRequested
	} // SetMaximumQuerySizeDialog
} // End of OSIsoft namespace
