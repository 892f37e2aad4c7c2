using System;
using System.Windows.Forms;
using System.Drawing;
using OSIsoft.AF.Search;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Data;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Implements the dialog for selecting the display unit of measure
	/// for a unit of measure.
	/// </summary>
	internal partial class AFSelectDisplayUOM : AFFormBase
	{
		protected bool mPersist;
		protected UOM mUOM = null;
		protected UOM mDefaultUOM = null;
		protected UOM mDisplayUOM = null;

		/// <summary>
		/// Constructs the dialog for the specified unit of measure.
		/// </summary>
		/// <param name="uom"></param>
		public AFSelectDisplayUOM(UOM uom)
		{
			UOM = uom;

			InitializeComponent();

			// Set the registry key (sub key under the main Adapter key) where this form will save its state, and restore its state from  (if SaveWindowState is set to true).
			// First one should set it in the constructor.  Then it can be overridden in the Form_Load.
			SetDefaultRegistryKey();
		} // AFSelectDisplayUOM

		#region Public Properties

		/// <summary>
		/// Gets or sets the DefaultUOM.
		/// </summary>
		/// <value>The UOM.</value>
		public UOM DefaultUOM
		{
			get
			{
				return mDefaultUOM;
			}
			set
			{
				mDefaultUOM = value;
			}
		} // DefaultUOM

		/// <summary>
		/// The DisplayUOM mapping for the UOM.
		/// </summary>
		public UOM DisplayUOM
		{
			get
			{
				return mDisplayUOM;
			}
			set
			{
				mDisplayUOM = value;
			}
		} // DisplayUOM

		/// <summary>
		/// Gets or sets the UOM.
		/// </summary>
		/// <value>The UOM.</value>
		public UOM UOM
		{
			get
			{
				return mUOM;
			}
			set
			{
				mUOM = value;
			}
		} // UOM

		/// <summary>
		/// Make the settings of the Display UOM persistent.
		/// </summary>
		/// <value>True if the Display UOM setting is persistent.</value>
		public bool Persist
		{
			get
			{
				return mPersist;
			}
			set
			{
				mPersist = value;
			}
		} // Persist

		#endregion Public Properties

		#region Protected Methods

		/// <summary>
		/// Called from Form.Load after all controls have been initialized.
		/// </summary>
		protected override void InitializeShowDialog()
		{
			base.InitializeShowDialog();

			// Fill the list with the units of measure of the same class.
			if (UOM != null)
			{
				// Offers only units of the same class as UOM. With a null UOM the combo stays
				// empty.
				cmbUOMs.InitializeObject(UOM.Class.UOMs);
				cmbUOMs.AFSelection = UOM;
			}
			chkPersistDisplayUOM.Checked = Persist;
		} // InitializeShowDialog

		protected override void EndShowDialog(DialogResult dr)
		{
			base.EndShowDialog(dr);

			// Take the selected unit of measure.
			if (dr == DialogResult.OK)
			{
				// The selection becomes DisplayUOM (null if it is not a UOM); UOM stays the
				// source unit. Persist takes the "make persistent" box.
				DisplayUOM = cmbUOMs.AFSelection as UOM;
				Persist = chkPersistDisplayUOM.Checked;
			}
		} // EndShowDialog

		#endregion Protected Methods

		#region Events

		private void cmbUOMs_DrawItem(object sender, DrawItemEventArgs e)
		{
			// Draw the background of the ListBox control for 
			//	each item.
			e.DrawBackground();
			Brush myBrush = null;

			try
			{
				string uomName = string.Empty;
				Image img = null;

				// Populate the string and image variables, if needed:
				if (e.Index > -1)
				{
					// An index of -1 means there is no item to draw, so only the background is
					// painted.
					object uom = cmbUOMs.Items[e.Index];
					uomName = uom.ToString();
					if (uomName == null)
						uomName = string.Empty;

					// A unit that is both the default and the mapped unit is labelled as default.
					if (object.Equals(uom, this.DefaultUOM))
						uomName = OSIsoft.AF.UI.Properties.Resources.LABEL_Default + uomName;
					else if (object.Equals(uom, this.DisplayUOM))
						uomName = OSIsoft.AF.UI.Properties.Resources.LABEL_Mapped + uomName;

					String key = AFImageList.GetStateImageKey(AFImageList.ImageListAFObject20, uom);
					if (!string.IsNullOrEmpty(key))
					{
						img = AFImageList.ImageListAFObject20.Images[key];
					}
				}

				// Set the brush color:
				if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
				{
					// Selected text uses the combo's BackColor to contrast with the highlight that
					// DrawBackground painted.
					myBrush = new System.Drawing.SolidBrush(cmbUOMs.BackColor);
				}
				else
				{
					myBrush = new System.Drawing.SolidBrush(cmbUOMs.ForeColor);
				}

				Rectangle textRectangle = e.Bounds;

				// Draw image, if there is one:
				if (img != null)
				{
					img = AFOperations.ResizeImage(img, 0, 0, false);
					// Text is shifted right by the image width. Its width keeps the full bounds
					// width.
					textRectangle = new Rectangle(e.Bounds.Left + img.Width, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
					Point imgPoint = DrawingHelper.GetCenterLocation(e.Bounds, img.Size);
					
					// An image at least as tall as the row is top-aligned instead of centred, and
					// it is always left-aligned.
					if (img.Size.Height >= e.Bounds.Height)
						imgPoint.Y = e.Bounds.Top;
					imgPoint.X = e.Bounds.Left;
						
					e.Graphics.DrawImage(img, imgPoint);
				}

				// Draw the current item text:
				e.Graphics.DrawString(uomName, cmbUOMs.Font, myBrush,
						textRectangle);

				// Draw the focus rectangle if the mouse hovers
				//	over an item:
				e.DrawFocusRectangle();
			}
			finally
			{
				// A new brush is made for each drawn item, so it is disposed here even if drawing
				// throws.
				if (myBrush != null)
				{
					myBrush.Dispose();
					myBrush = null;
				}
			}
		} // cmbUOMs_DrawItem

		#endregion Events

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);

			if (hevent.Handled)
				return;

			AFHelp.ShowHelpTopic("AF.chm", "GUID-9CCE4428-1914-4B9F-95A6-569F2A40CE55.html");

			hevent.Handled = true;
		} // OnHelpRequested
	} // AFSelectDisplayUOM
} // End of OSIsoft namespace
