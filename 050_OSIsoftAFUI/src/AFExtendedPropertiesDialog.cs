/*
 * Shows and edits the extended properties of one object in a dialog. Setting
 * ExtendedPropertiesParent passes the object to the hosted AFExtendedPropertiesPage and refreshes
 * it. The OK button sends pending changes back through AFOperations.ApplyChanges. The form's own
 * AFMenu becomes the page's context menu, and its events are forwarded to the page only while the
 * page has focus. ReadOnly is copied onto the page.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Permissions;

using OSIsoft.AF.UI.PropertyPage;

namespace OSIsoft.AF.UI
{
	internal class AFExtendedPropertiesDialog : AFFormBase
	{
		#region Construction

		public AFExtendedPropertiesDialog()
			: base()
		{
			InitializeComponent();

			HelpFile = @"AF.chm";
			HelpTopic = @"GUID-31586D6A-F344-4708-A4B6-AE6D9D1F1FE3.html";

            // These hooks must come after InitializeComponent, which creates
            // afExtendedPropertiesCtrl; afmenu already exists because field initializers run
            // before the constructor body.
            this.afmenu.BeforeOpening += new CancelEventHandler(this.OnMenuBeforeOpening);
            this.afmenu.Opening += new CancelEventHandler(this.OnMenuOpening);
            this.afmenu.MenuItemClicked += new MenuItemClickedEventHandler(this.OnMenuItemClicked);

            this.afExtendedPropertiesCtrl.ContextMenuStrip = this.afmenu;

			SetDefaultRegistryKey ();
		}
		#endregion


		protected AFMenu afmenu = new AFMenu();

		#region Properties, Events & Overrides

		private object mExtendedPropertiesParent;

		[DefaultValue(null)]
		[Bindable(false)]
		[Browsable(true)]
		[Category("AF")]
		[Description("The parent of the extended properties.")]
		public object ExtendedPropertiesParent
		{
			get{return this.mExtendedPropertiesParent;}
			set
			{
				this.mExtendedPropertiesParent = value;

				// The field keeps the new value even if the page rejects it or fails to refresh;
				// the error is shown to the user rather than thrown to the caller.
				try
				{
					this.afExtendedPropertiesCtrl.AFObject = value;
					this.afExtendedPropertiesCtrl.Refresh();
				}
				catch(Exception ex)
				{
					DisplayErrorMessage(ex);
				}
			}
		}

		/// <summary>
		/// btnOK is both AcceptButton and CancelButton, so Enter and Esc both run this handler and
		/// apply changes.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// With no parent there is nothing to apply, and the button's DialogResult.OK
				// simply closes the form.
				if ( ExtendedPropertiesParent != null)
				{
					AFOperations.ApplyChanges( ExtendedPropertiesParent);
				}
			}
			catch(Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		[DefaultValue(false)]
		[Bindable(true)]
		[Browsable(true)]
		[Category("AF")]
		[Description("Gets or sets the read-only flag.")]
		public override bool ReadOnly
		{
			get { return base.ReadOnly; }
			set
			{
				// The base flag and the page flag are set together so the form and its page never
				// disagree.
				base.ReadOnly = value;				
				this.afExtendedPropertiesCtrl.ReadOnly = value;
			}
		}

		public void OnMenuBeforeOpening(object sender, CancelEventArgs e)
		{
			// Cancelling here stops the shared menu from opening at all when focus is outside the
			// page.
			if (this.afExtendedPropertiesCtrl.ContainsFocus)
			{
				this.afExtendedPropertiesCtrl.OnMenuBeforeOpening(sender, e);
			}
			else
			{
				e.Cancel = true;
			}
		}

		public void OnMenuOpening(object sender, CancelEventArgs e)
		{
			// No else branch is needed, because OnMenuBeforeOpening has already cancelled the menu
			// in the unfocused case.
			if (afExtendedPropertiesCtrl.ContainsFocus)
			{
				afExtendedPropertiesCtrl.OnMenuOpening(sender, e);
			}
		}

        public void OnMenuItemClicked(object sender, MenuItemClickedEventArgs e)
        {
            this.afExtendedPropertiesCtrl.OnMenuItemClicked(sender, e);
        }

        #endregion

        #region InitializeComponent

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btnOK;
		private OSIsoft.AF.UI.PropertyPage.AFExtendedPropertiesPage afExtendedPropertiesCtrl;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFExtendedPropertiesDialog));
			this.btnOK = new System.Windows.Forms.Button();
			this.afExtendedPropertiesCtrl = new OSIsoft.AF.UI.PropertyPage.AFExtendedPropertiesPage();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			// afExtendedPropertiesCtrl
			// 
			resources.ApplyResources(this.afExtendedPropertiesCtrl, "afExtendedPropertiesCtrl");
			this.afExtendedPropertiesCtrl.HelpContext = ((long)(0));
			this.afExtendedPropertiesCtrl.Name = "afExtendedPropertiesCtrl";
			// 
			// AFExtendedPropertiesDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnOK;
			this.Controls.Add(this.afExtendedPropertiesCtrl);
			this.Controls.Add(this.btnOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AFExtendedPropertiesDialog";
			this.ShowIcon = false;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
