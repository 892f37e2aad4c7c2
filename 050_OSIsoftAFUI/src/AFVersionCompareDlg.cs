using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
	public partial class AFVersionCompareDlg : AFFormBase
	{
		#region Construction

		public AFVersionCompareDlg()
		{
			// Required designer implementation
			InitializeComponent();

			// Create the fonts
			CreateFonts();

			// Set the default registry key
			SetDefaultRegistryKey();
		}
		#endregion

		#region Methods

		/// <summary>
		/// Rebuilt from the form font each time it changes; skipped while the compare control does
		/// not exist.
		/// </summary>
		private void CreateFonts()
		{
			if (afVersionCompare != null)
			{
				try 
				{
					afVersionCompare.ChangedFont = CreateFontType(FontStyle.Bold);
					afVersionCompare.DeletedFont = CreateFontType(FontStyle.Strikeout);
					afVersionCompare.NewFont = CreateFontType(FontStyle.Bold | FontStyle.Italic);
				}
				catch (Exception)
				{
					// At least we have the default bold font
				}
			}
		}

		protected override void OnFontChanged(EventArgs e)
		{
			// Nodes styled after this use fonts derived from the new form font.
			CreateFonts();
			base.OnFontChanged (e);
		}
		
		public void SetCollection(IList collection)
		{
			Text = Properties.Resources.TITLE_Compare;
			afVersionCompare.SetCollection(collection);
		}

		public void SetVersionableObject(IAFVersionable afobject)
		{
			Text = Properties.Resources.TITLE_ShowHistory;
			afVersionCompare.SetVersionableObject(afobject);
		}

		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Description("Gets or sets the read-only flag.")]
		[System.ComponentModel.Category("AF")]
		public override bool ReadOnly
		{
			get
			{
				return base.ReadOnly;
			}
			set
			{
				base.ReadOnly = value;
				// Kept in step so the embedded control follows the dialog's read-only state.
				afVersionCompare.ReadOnly = value;
			}
		}

		#endregion

		#region Methods

		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad (e);
		}

		private Font CreateFontType(FontStyle style)
		{
			Font font = Font;
			try
			{
				// If this throws, the unstyled form font is returned, so a node may show no style.
				font = new Font(font, style);
			}
			catch (Exception)
			{
				// At least we have the default bold font
			}
			return font;
		}
		#endregion

		#region Events

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			// Perform default help
			base.OnHelpRequested (hevent);

			// Check to see if help was already handled
			if (hevent.Handled)
			{
				return;
			}

			// Show the form-specific help topic
			AFHelp.ShowHelpTopic("AF.chm", "GUID-82600FEB-897C-4A54-9AEF-34FD40BF5003.html");

			// Specify that help was handled
			hevent.Handled = true;
		}

		#endregion
    }
}
