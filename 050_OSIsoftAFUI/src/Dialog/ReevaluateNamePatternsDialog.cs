/*
 * Re-applies element template naming patterns to each element in a caller-supplied list while a
 * progress dialog is shown, sending a Success or Fail event per processed element and a closing
 * summary. ShowDialog does not display this form. Both overloads build a ProgressDialog, wire its
 * cancel button to a volatile flag, pass ResolveNamePatternsOperation as the work delegate, and
 * return the progress dialog's result. Help comes from this form's OnHelpRequested rather than
 * from the progress dialog. List must be set before ShowDialog is called.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI.Dialog
{
    internal class ReevaluateNamePatternsDialog : AFFormBase
    {
        #region Private Data Members

        /// <summary>
        /// Items to process. Only entries that are AFBaseElement with a template that has a
        /// non-empty naming pattern are resolved.
        /// </summary>
        private IList mList;
        /// <summary>
        /// Set by the cancel handler and read by the operation loop; volatile so the write is seen
        /// across threads. It is never cleared here, so once cancelled, the same instance processes
        /// no items on later runs.
        /// </summary>
        private volatile bool mUserCancelled;

        #endregion

        #region Constructors
        public ReevaluateNamePatternsDialog()
            : base()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Events/Properties/Indexers/Methods
        public System.Collections.IList List
        {
            get
            {
                return this.mList;
            }
            set
            {
                this.mList = value;
            }
        }

        /// <summary>
        /// Passes the owner and this form's Text to the progress dialog. The final null argument
        /// reaches the operation as param, which is not read.
        /// </summary>
        public override DialogResult ShowDialog(System.Windows.Forms.IWin32Window window)
        {
            DialogResult result = System.Windows.Forms.DialogResult.Cancel;

            ProgressDialog progDlg = null;
            try
            {
                progDlg = new ProgressDialog();

                // Removed in finally with an equal delegate (same target and method), so the
                // progress dialog keeps no reference to this form after it is disposed.
                progDlg.CancelButtonPressed +=
                    new ProgressDialog.CancelButtonPressedEventHandler(
                        dlg_CancelButtonPressed);

                result = progDlg.ShowDialog(
                    window,
                    this.Text,
                    new ProgressDialog.DoOperation(ResolveNamePatternsOperation),
                    null);
            }
            finally
            {
                if (progDlg != null)
                {
                    progDlg.CancelButtonPressed -=
                        new ProgressDialog.CancelButtonPressedEventHandler(
                            dlg_CancelButtonPressed);

                    progDlg.Dispose();
                }
            }

            return result;
        }

        void dlg_CancelButtonPressed(object sender, CancelEventArgs e)
        {
            mUserCancelled = true;
        }

        /// <summary>
        /// Same as the owner overload, but with no owner window.
        /// </summary>
        public override DialogResult ShowDialog()
        {
            DialogResult result = System.Windows.Forms.DialogResult.Cancel;

            ProgressDialog progDlg = null;
            try
            {
                progDlg = new ProgressDialog();

                progDlg.CancelButtonPressed +=
                    new ProgressDialog.CancelButtonPressedEventHandler(
                        dlg_CancelButtonPressed);

                result = progDlg.ShowDialog(
                    null,
                    this.Text,
                    new ProgressDialog.DoOperation(ResolveNamePatternsOperation),
                    null);
            }
            finally
            {
                if (progDlg != null)
                {
                    progDlg.CancelButtonPressed -=
                        new ProgressDialog.CancelButtonPressedEventHandler(
                            dlg_CancelButtonPressed);

                    progDlg.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Invoked by the progress dialog with the handler that receives progress events. The
        /// cancel flag is checked only at the top of each pass, so a resolve that has already
        /// started runs to completion.
        /// </summary>
        private void ResolveNamePatternsOperation(EventHandler<AFProgressEventArgs> handler, object param)
        {
            // An empty or null list returns before the summary, so no events are sent.
            if (List == null || List.Count <= 0)
            {
                return;
            }

            bool errorOccurs = false;
            AFProgressEventArgs progress = null;
            int operationsCompleted = 0;

            for (int i = 0; i < List.Count; i++)
            {
                if (mUserCancelled)
                {
                    break;
                }

                AFObject element = List[i] as AFObject;
                if (element == null)
                {
                    continue;
                }

                // Only AFBaseElement entries expose Template; other AFObjects are skipped
                // silently.
                AFBaseElement eleElement = element as AFBaseElement;
                if (eleElement == null)
                {
                    continue;
                }
                
                try
                {
                    AFElementTemplate template = eleElement.Template;

                    // This continue sits inside the try, so an element without a template or
                    // pattern sends no event. Errors thrown while reading Template are still
                    // reported as Fail.
                    if (template == null || string.IsNullOrEmpty(template.NamingPattern))
                    {
                        continue;
                    }

                    // Success is reported whenever ResolveName returns without throwing.
                    AFNameSubstitution.ResolveName(element, null, null);
                    string msg = string.Format(OSIsoft.AF.UI.Properties.Resources.MSG_ReevaluateNamePatternsSucceeded, AFHelper.GetName(element));
                    progress = new AFProgressEventArgs(AFProgressStatus.Success,
                                                                       AFHelper.GetIdentity(element),
                                                                       AFHelper.GetID(element),
                                                                       msg);
                }
                catch (Exception ex)
                {
                    // One failure does not stop the loop; it only changes which summary is chosen.
                    errorOccurs = true;
                    progress = new AFProgressEventArgs(AFProgressStatus.Fail,
                                                                       AFHelper.GetIdentity(element),
                                                                       AFHelper.GetID(element),
                                                                       ex.Message);
                }

                // Counts list positions reached, including skipped ones. For example, [element,
                // null, element] reports 1 and then 3.
                operationsCompleted = i + 1;

                progress.OperationsCompleted = operationsCompleted;

                if (handler != null)
                {
                    handler(this, progress);
                }
            }

            // Precedence: cancelled with errors, then cancelled, then errors, then plain
            // completion.
            string finalMessage = OSIsoft.AF.UI.Properties.Resources.MSG_ReevaluateNamePatternsCompleted;
            if (mUserCancelled && errorOccurs)
                finalMessage = OSIsoft.AF.UI.Properties.Resources.MSG_ReevaluateNamePatternsCompletedUserCancelledWithErrors;
            else if (mUserCancelled)
                finalMessage = OSIsoft.AF.UI.Properties.Resources.MSG_ReevaluateNamePatternsCompletedUserCancelled;
            else if (errorOccurs)
                finalMessage = OSIsoft.AF.UI.Properties.Resources.MSG_ReevaluateNamePatternsCompletedWithErrors;

            // The summary is always sent with Fail status, AFIdentity.None and Guid.Empty,
            // whatever the outcome.
            progress = new AFProgressEventArgs(AFProgressStatus.Fail,
                                                                   AFIdentity.None,
                                                                   Guid.Empty,
                                                                   finalMessage);
            // Repeats the last position reached, which is 0 if cancelled before the first item.
            progress.OperationsCompleted = operationsCompleted;

            if (handler != null)
            {
                handler(this, progress);
            }
        }
        #endregion Public Events/Properties/Indexers/Methods

        #region Protected Events/Methods

        /// <summary>
        /// Opens the topic only when a base handler has not already handled the request.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            if (hevent.Handled)
                return;

            AFHelp.ShowHelpTopic("AF.chm", "GUID-04855214-BF37-484C-8B52-44643198EC50.html");
            hevent.Handled = true;
        }
        #endregion Protected Events/Methods

        #region Windows Forms Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReevaluateNamePatternsDialog));
            this.SuspendLayout();
            // 
            // ReevaluateNamePatternsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ReevaluateNamePatternsDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
