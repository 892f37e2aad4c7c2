/*
 * Hosts a collective property page in a modal dialog with OK and Cancel buttons. Setting
 * Collective hands the same object to the page, which does the editing and saving. Pressing OK
 * asks the page to save. If the save returns false or throws, the dialog result is reset to None
 * so the form stays open. Help requests the base class leaves unhandled open a fixed help topic,
 * and localization adjustment right-aligns the two buttons.
 */
#region Using directives
using System;
using System.Windows.Forms;
using OSIsoft.AF.Collective;
using OSIsoft.AF.UI.PropertyPage;
using System.ComponentModel;
#endregion

namespace OSIsoft.AF.UI.Collective
{
	/// <summary>
	/// A dialog used to edit the advanced options of a collective.
	/// </summary>
    public class AdvancedCollectiveOptionsDialog : AFFormBase
    {
        #region Construction and Destruction
        public AdvancedCollectiveOptionsDialog()
        {
            InitializeComponent();
            HelpFile = "AF.chm";
            HelpTopic = "GUID-8CE2545D-E797-4015-9D93-C3C472E10ECE.html";

            SetDefaultRegistryKey();
        }
        #endregion
        #region Properties

        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)
        ]
        public AFCollective Collective
        {
            get
            {
                return mCollective;
            }
            set
            {
                // The field and the page hold the same reference, so set this before the dialog is
                // shown, or the page has nothing to save.
                mCollective = value;
                afCollectivePage.Collective = value;
            }
        }
        #endregion
        #region Events
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // btnOK carries DialogResult.OK from InitializeComponent, so the form closes with
                // OK unless this handler resets the result to None.
                if (!this.afCollectivePage.Save())
                {
                    DialogResult = System.Windows.Forms.DialogResult.None;
                }
            }
            catch (Exception exception)
            {
                // Resetting before the message box appears keeps the dialog open after an
                // exception, so the user can correct the values and try again.
                DialogResult = System.Windows.Forms.DialogResult.None;

                DisplayErrorMessage(this.Text, exception);
            }
        }
        #endregion
        #region Overrides
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            if (hevent.Handled)
            {
                return;
            }
            OSIsoft.AF.UI.AFHelp.ShowHelpTopic("AF.chm", "GUID-8CE2545D-E797-4015-9D93-C3C472E10ECE.html");
            hevent.Handled = true;
        }

        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();

            // Cancel sits ten of its right margins in from the form's right edge, and OK sits one
            // margin to its left. For example, with width 400, button widths 75 and margins 3,
            // Cancel.Left = 400 - (75 + 30) = 295 and OK.Left = 295 - 78 = 217.
            btnCancel.Left = this.Width - (btnCancel.Width +
                                           btnCancel.Margin.Right*10);
            btnOK.Left = btnCancel.Left - (btnOK.Width +
                                           btnOK.Margin.Right);
        }
        #endregion
        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        #endregion

        #region Windows Form Designer generated code
        private IContainer components;
        private OSIsoft.AF.UI.PropertyPage.AFCollectivePage afCollectivePage;
        private Button btnOK;
        private Button btnCancel;
        private AFCollective mCollective;
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof (AdvancedCollectiveOptionsDialog));
            this.afCollectivePage = new OSIsoft.AF.UI.PropertyPage.AFCollectivePage();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // afCollectivePage
            // 
            resources.ApplyResources(this.afCollectivePage, "afCollectivePage");
            this.afCollectivePage.BackColor = System.Drawing.Color.Transparent;
            this.afCollectivePage.HelpContext = ((long) (0));
            this.afCollectivePage.HelpFile = "AF.chm";
            this.afCollectivePage.HelpTopic = "GUID-716E7C67-5218-4492-9F1B-1BCDC60354CD.html";
            this.afCollectivePage.MultiSelect = false;
            this.afCollectivePage.Name = "afCollectivePage";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // AdvancedCollectiveOptionsDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.afCollectivePage);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvancedCollectiveOptionsDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
