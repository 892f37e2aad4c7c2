/*
 * Hosts an AFPropertyPage above an OK/Cancel button strip, sizes the form so the page fits, and
 * keeps the dialog open when saving fails. The constructor installs the page through the
 * PropertyPage setter and keys saved settings by the page's type name. Layout runs when the page
 * is set and again from DoGeneralWork: the form grows to fit the page plus the button strip, and
 * that size becomes the minimum. OK calls Save on the page; a false result or an exception sets
 * mCancelClose, which the next OnClosing consumes to cancel exactly one close.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI.Dialog
{
	internal class PropertyPageDialog : AFFormBase
    {
        #region Construction and initialization

        public PropertyPageDialog() :
            base()
        {
            InitializeControl();
        }

        /// <summary>
        /// With a null page, the dialog keeps the default registry key set in InitializeControl and
        /// shows only the buttons.
        /// </summary>
        public PropertyPageDialog(AFPropertyPage propertyPage) :
            base()
        {
            InitializeControl();

            if (propertyPage != null)
            {
                this.PropertyPage = propertyPage;
                // Overrides the default key, which InitializeControl set just before, so settings
                // are stored per page type.
                base.RegistryKey = propertyPage.GetType().ToString();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void
        Dispose(bool disposing)
        {
            if (disposing)
            {
				// The PropertyPage needs to be removed from the dialog before disposing.
				try
				{
					// The page is detached before base.Dispose, which disposes child controls, so
					// the page is not disposed along with the form. Any error during removal is
					// ignored.
					if (this.PropertyPage != null)
					{
						this.Controls.Remove(this.PropertyPage);
					}
				}
				catch (Exception)
				{
					;
				}

				if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeControl()
        {
            this.InitializeComponent();

            // Gap from Cancel's right and bottom edges to the client edges, measured from the
            // designer layout before any page is added. Its height is reused as the bottom margin
            // in layout.
            mButtonPadding = new System.Drawing.Size(
                this.ClientSize.Width - this.btnCancel.Right,
                this.ClientSize.Height - this.btnCancel.Bottom);

            base.SetDefaultRegistryKey();
        }
        #endregion Construction and initialization

        #region Public Properties\Methods
        /// <summary>
        /// Gets or sets a reference to the <see cref="AFPropertyPage">AFPropertyPage</see>
        /// to be displayed by this <see cref="PropertyPageDialog"/>.
        /// </summary>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFPropertyPage PropertyPage
        {
            get
            {
                return mPropertyPage;
            }
            // We would not want the property page to be changed between OnLoad and OnClosed.
            protected set
            {
                // The setter is protected, so outside callers can supply a page only through the
                // constructor. The old page is removed before the swap so two pages never share
                // the form.
                if (mPropertyPage != null)
                {
                    this.Controls.Remove(mPropertyPage);
                }
                
                mPropertyPage = value;

                if (mPropertyPage != null)
                {
                    this.Controls.Add(mPropertyPage);
                    this.LayoutThePropertyPage();
                }
            }
        }

        #endregion Public Properties/Methods

        #region Protected Methods/Properties

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (this.PropertyPage != null)
            {
                this.Controls.Add(this.PropertyPage);
            }
        }

        /// <summary>
        /// Layout is repeated after the base work, so any size changes that work makes are followed
        /// by re-fitting the page.
        /// </summary>
        protected override void DoGeneralWork()
        {
            base.DoGeneralWork();

            LayoutThePropertyPage();
        }

        /// <summary>
        /// Uses the preferred size of the property page to determine the minimum size of the
        /// property page dialog. If the dialog is shrunk below the preferred size of the
        /// property page, its edges are stretched down/right until the entire property page
        /// is in view. Also sets the proper anchors on the form controls so that they
        /// move/stretch properly.
        /// </summary>
        private void LayoutThePropertyPage()
        {
            if (this.PropertyPage == null)
            {
                return;
            }

            try
            {
                this.SuspendLayout();

                // Anchoring is cleared while the form is resized in code so the page is not moved
                // or stretched by those changes. The finally block restores all four anchors so
                // later user resizing stretches the page.
                this.PropertyPage.Anchor = System.Windows.Forms.AnchorStyles.None;

                int propertyPageWidth = Math.Max(
                    this.PropertyPage.MinimumSize.Width,
                    this.PropertyPage.Width);
                // Non-client width: outer width minus client width, for example borders.
                int dlgClientWidthAvailable = this.Width - this.ClientSize.Width;
                if (this.ClientSize.Width < propertyPageWidth)
                {
                    this.Width = propertyPageWidth + dlgClientWidthAvailable;
                }

                int dlgClientHeightAvailable = this.Height - this.ClientSize.Height;
                // Height kept below the page for the buttons: bottom padding plus button height
                // plus the button's top margin plus the page's bottom margin. Example: 12 + 23 + 3
                // + 3 = 41.
                int ppReservedHeight =
                    mButtonPadding.Height +
                    this.btnCancel.Height +
                    this.btnCancel.Margin.Top +
                    this.PropertyPage.Margin.Bottom;

                int propertyPageHeight = Math.Max(
                    this.PropertyPage.MinimumSize.Height,
                    this.PropertyPage.Height);

                // Example: page 300, reserved 41, client height 320. Because 320 < 341 and the
                // non-client height is 39, Height becomes 300 + 39 + 41 = 380.
                if (this.ClientSize.Height < propertyPageHeight + ppReservedHeight)
                {
                    this.Height = propertyPageHeight + dlgClientHeightAvailable + ppReservedHeight;
                }

                this.PropertyPage.Location = new System.Drawing.Point(0, 0);
                // The page fills the client width and everything above the reserved strip.
                this.PropertyPage.Width = this.ClientSize.Width;
                this.PropertyPage.Height = this.ClientSize.Height - ppReservedHeight;

                // The current size is frozen as the minimum. It can be larger than the page needs
                // if the form was already bigger, and it is recomputed whenever layout runs again.
                this.MinimumSize = new System.Drawing.Size(this.Width, this.Height);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Reached even when the empty catch swallowed an error. PropertyPage is non-null
                // here because of the early return above.
                this.PropertyPage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
                this.ResumeLayout();
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // One-shot: the flag is cleared as it cancels, so a later close attempt proceeds
            // normally.
            if (mCancelClose)
            {
                mCancelClose = false;
                e.Cancel = true;
            }
            else
            {
                base.OnClosing(e);
            }
        }

        /// <summary>
        /// btnOK's DialogResult of OK triggers the close; this handler only sets mCancelClose so
        /// OnClosing can veto that close.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // An exception here is shown to the user and sets mCancelClose, so the
                // dialog stays open.
                if (this.PropertyPage != null && (!this.PropertyPage.Save()))
                {
                    this.mCancelClose = true;
                }
            }
            catch (Exception ex)
            {
                // Shows the error using the dialog title as the caption, before the close is
                // vetoed.
                DrawingHelper.DisplayErrorMessage(this, this.Text, null, ex);
                this.mCancelClose = true;
            }
        }

        #endregion Protected Methods/Properties

        #region Windows Form Designer-generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyPageDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.CausesValidation = false;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // PropertyPageDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PropertyPageDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);

        }

        #endregion Windows Form Designer-generated code     
   
        #region Private Members

        /// <summary>
        /// Set once in InitializeControl from the Cancel button position.
        /// </summary>
        private System.Drawing.Size mButtonPadding;
        private AFPropertyPage mPropertyPage = null;
        /// <summary>
        /// Set by btnOK_Click and consumed and reset by OnClosing.
        /// </summary>
        private bool mCancelClose = false;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        #endregion
    }
}
