using System;
using System.Windows.Forms;

using OSIsoft.PISDKControls.SMT;
using OSISoft.PISDKDiagnostics;

namespace OSIsoft.PISDKControls.SMT
{
    /// <summary>
    /// Uses a TaskDialog as a CommonDialog.
    /// </summary>
    public class TaskDialogCommonDialog : CommonDialog
    {
        #region Private Members
        private TaskDialog taskDialog;
        private int taskDialogResult;
        private bool verificationFlagCheckedResult;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new wrapped instance pointing to a given TaskDialog.
        /// </summary>
        /// <param name="taskDialog">The TaskDialog this CommonDialog will wrap.</param>
        public TaskDialogCommonDialog(TaskDialog taskDialog)
        {
            // A null dialog is rejected here, so RunDialog and Reset never need their own null
            // check.
            if (taskDialog == null)
                throw new ArgumentNullException("taskDialog");
            this.taskDialog = taskDialog;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the wrapped TaskDialog.
        /// </summary>
        public TaskDialog TaskDialog
        {
            get { return taskDialog; }
        }

        /// <summary>
        /// Gets the result from the last showing of this dialog.
        /// </summary>
        public int TaskDialogResult
        {
            get { return taskDialogResult; }
        }

        /// <summary>
        /// Gets the state of the verification flag from the last run of this dialog.
        /// </summary>
        public bool VerificationFlagCheckedResult
        {
            get { return verificationFlagCheckedResult; }
        }
        #endregion

        #region Public Access Methods
        /// <summary>
        /// Resets the wrapped TaskDialog.
        /// </summary>
        public override void Reset()
        {
            // Forwards to the wrapped dialog; the stored result and verification flag are left as
            // they were.
            this.taskDialog.Reset();
        }

        /// <summary>
        /// Executes the shown TaskDialog, and determines a result.
        /// </summary>
        /// <param name="hwndOwner">The hWnd of the owning window.</param>
        protected override bool RunDialog(IntPtr hwndOwner)
        {
            // Both results are kept in fields so callers can read them through the properties
            // after ShowDialog returns.
            taskDialogResult = taskDialog.Show(hwndOwner, out verificationFlagCheckedResult);
            // Any result other than 2 counts as accepted, so ShowDialog reports OK for every
            // button but that one.
            return !(taskDialogResult == 2);
        }
        #endregion
    }
}
