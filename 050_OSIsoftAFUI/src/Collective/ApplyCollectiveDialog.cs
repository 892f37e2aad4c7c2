#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.Collective;

#endregion

namespace OSIsoft.AF.UI.Collective 
{
    /// <summary>
    /// Dialog window to run the Apply operation for AFCollective Edit.
    /// </summary>
    internal class ApplyCollectiveDialog : AFFormBase
    {
        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyCollectiveDialog"/> class.
        /// </summary>
        public ApplyCollectiveDialog()
        {
            InitializeComponent();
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
        #region Properties
        /// <summary>
        /// Progress status to be used in the dialog.
        /// </summary>
        public AFProgressStatus ProgressStatus
        {
            get
            {
                return mProgressStatus;
            }
        }

        /// <summary>
        /// The AF Collective whose changes are to be applied.
        /// </summary>
        public OSIsoft.AF.Collective.AFCollective AFCollective
        {
            get
            {
                return mAFCollective;
            }
            set
            {
                mAFCollective = value;
            }
        }
        #endregion

        #region Dialog Commands
        /// <summary>
        /// Shows the progress dialog and initiates the job to apply the collective changes.
        /// </summary>
        public override DialogResult ShowDialog(IWin32Window window)
        {
            DialogResult dialogresult = DialogResult.Cancel;
            ProgressDialog progressDialog = null;
    
            try
            {
                // This form is never displayed itself. ShowDialog runs the apply operation inside
                // a ProgressDialog, using this form's Text as its title.
                progressDialog = new ProgressDialog();
                // The parameter passed is null because ApplyCollectiveOperation ignores it.
                dialogresult = progressDialog.ShowDialog(window, Text, new ProgressDialog.DoOperation(ApplyCollectiveOperation), null);
                // ProgressStatus holds only what was copied here, so it has no value until
                // ShowDialog has completed. If the progress dialog throws, it stays unassigned and
                // the exception propagates after disposal.
                mProgressStatus = progressDialog.ProgressStatus;

            }
            finally
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
            }

            return dialogresult;
        }

        /// <summary>
        /// Same as ShowDialog(null)
        /// </summary>
        public override DialogResult ShowDialog()
        {
            // Routes the parameterless overload through the progress path so the base form is
            // never shown.
            return ShowDialog(null);
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Passes the progress handler to ApplyChanges so the progress dialog receives its updates.
        /// With no AFCollective set, the operation does nothing.
        /// </summary>
        private void ApplyCollectiveOperation(EventHandler<AFProgressEventArgs> handler, object param)
        {
            if (AFCollective != null)
            {
                AFCollective.ApplyChanges(handler);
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
        #endregion

        #region System Generated Code
        private IContainer components;
        private AFCollective mAFCollective;
        private AFProgressStatus mProgressStatus;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplyCollectiveDialog));
            this.SuspendLayout();
            // 
            // ApplyCollectiveDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ApplyCollectiveDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
