/*
 * Runs CaptureValues on each event frame in a caller-supplied list while a progress dialog is
 * shown, reporting one progress event per processed item and then a closing summary event.
 * ShowDialog does not display this form itself. Both overloads create a ProgressDialog, wire its
 * cancel button to a volatile flag, pass CaptureValuesOperation as the work delegate, and return
 * whatever the progress dialog returns. The operation checks the flag before each item, so a
 * cancel stops the loop between items, never in the middle of one. List must be set before
 * ShowDialog is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI.Dialog
{
    internal class CaptureValuesDialog : AFFormBase
    {
        #region Private Data Members

        /// <summary>
        /// Items to process. Entries that are not AFEventFrame are skipped, so a mixed list is
        /// accepted.
        /// </summary>
        private IList mList;
        /// <summary>
        /// Written by the cancel handler and read by the operation loop; volatile so the loop sees
        /// the write even if it runs on another thread. Nothing in this class clears it, so after
        /// one cancel, later ShowDialog calls on the same instance process no items and report only
        /// the summary.
        /// </summary>
        private volatile bool mUserCancelled;

        #endregion

        #region Constructors

        public CaptureValuesDialog()
            : base()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Events/Properties/Indexers/Methods

        /// <summary>
        /// Read on every loop pass, so List.Count is re-evaluated for each item.
        /// </summary>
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
        /// The owner window and this form's Text become the progress dialog's owner and title. Only
        /// this overload gives the progress dialog a help file and topic.
        /// </summary>
        public override DialogResult ShowDialog(System.Windows.Forms.IWin32Window window)
        {
            DialogResult result = System.Windows.Forms.DialogResult.Cancel;

            ProgressDialog progDlg = null;
            try
            {
                progDlg = new ProgressDialog();

                // The handler is removed in finally with a new delegate instance; this works
                // because delegates with the same target and method compare equal.
                progDlg.CancelButtonPressed +=
                    new ProgressDialog.CancelButtonPressedEventHandler(
                        dlg_CancelButtonPressed);

                progDlg.HelpFile = "AF.chm";
                progDlg.HelpTopic = "GUID-2F643022-62D4-4A66-B4FC-27A137D359BA.html";
                // The trailing null is the param argument forwarded to CaptureValuesOperation,
                // which does not read it.
                result = progDlg.ShowDialog(
                    window,
                    this.Text,
                    new ProgressDialog.DoOperation(CaptureValuesOperation),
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
        /// Same flow as the owner overload, but with no owner window and no help file or topic set
        /// on the progress dialog.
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
                    new ProgressDialog.DoOperation(CaptureValuesOperation),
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
        /// Called by the progress dialog with a handler that receives each AFProgressEventArgs. The
        /// loop sends one Success or Fail event per event frame, then one summary event.
        /// </summary>
        private void CaptureValuesOperation(EventHandler<AFProgressEventArgs> handler, object param)
        {
            // Returns before the summary is built, so a null or empty list produces no progress
            // events at all.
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

                // A skipped entry sends no event, but the count still advances by position. For
                // example, with [frame, string, frame] the reports carry 1 and then 3.
                AFEventFrame eventFrame = List[i] as AFEventFrame;
                if (eventFrame == null)
                {
                    continue;
                }

                try
                {
                    // A thrown exception becomes a Fail event with its message, and the loop moves
                    // on to the next item instead of stopping.
                    eventFrame.CaptureValues();
                    string msg = string.Format(OSIsoft.AF.UI.Properties.Resources.MSG_CaptureValuesSucceeded, AFHelper.GetName(eventFrame));
                    progress = new AFProgressEventArgs(AFProgressStatus.Success,
                                                                       AFHelper.GetIdentity(eventFrame),
                                                                       AFHelper.GetID(eventFrame),
                                                                       msg);
                }
                catch (Exception ex)
                {
                    errorOccurs = true;
                    progress = new AFProgressEventArgs(AFProgressStatus.Fail,
                                                                       AFHelper.GetIdentity(eventFrame),
                                                                       AFHelper.GetID(eventFrame),
                                                                       ex.Message);
                }

                // Counts list positions reached, not successes.
                operationsCompleted = i + 1;

                progress.OperationsCompleted = operationsCompleted;

                if (handler != null)
                {
                    handler(this, progress);
                }
            }

            // Chooses the summary by precedence: cancelled with errors, then cancelled, then
            // errors, then plain completion.
            string finalMessage = OSIsoft.AF.UI.Properties.Resources.MSG_CaptureValuesCompleted;
            if (mUserCancelled && errorOccurs)
                finalMessage = OSIsoft.AF.UI.Properties.Resources.MSG_CaptureValuesCompletedUserCancelledWithErrors;
            else if (mUserCancelled)
                finalMessage = OSIsoft.AF.UI.Properties.Resources.MSG_CaptureValuesCompletedUserCancelled;
            else if (errorOccurs)
                finalMessage = OSIsoft.AF.UI.Properties.Resources.MSG_CaptureValuesCompletedWithErrors;

            // The summary always carries Fail status, AFIdentity.None and Guid.Empty, even when
            // every item succeeded. OperationsCompleted repeats the last position reached, which
            // is 0 if a cancel arrived before the first item.
            progress = new AFProgressEventArgs(AFProgressStatus.Fail,
                                                                   AFIdentity.None,
                                                                   Guid.Empty,
                                                                   finalMessage);
            progress.OperationsCompleted = operationsCompleted;

            if (handler != null)
            {
                handler(this, progress);
            }
        }

        /// <summary>
        /// Marks the request handled without opening a topic; help for this operation is instead
        /// given to the progress dialog in ShowDialog(window).
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            if (hevent.Handled)
                return;

            hevent.Handled = true;
        }
        #endregion Public Events/Properties/Indexers/Methods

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CaptureValuesDialog));
            this.SuspendLayout();
            // 
            // CaptureValuesDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CaptureValuesDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
