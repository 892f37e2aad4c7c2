/*
 * Runs one case-runner button action inside a modal ProgressDialog. ShowDialog opens the progress
 * dialog with CaseRunnerOperation as its operation. That method keeps the progress callback and
 * calls BeginCaseRunner, which calls ThreadProcedure directly. ThreadProcedure calls
 * CaseRunnerControl.ButtonActionCall with CaseRunnerButtonID, RunAsNeeded and PriorAction, stores
 * the result in CaseRunnerButtonAction, tallies OperationsCompleted, and always finishes with a
 * Complete progress event. Trace messages from the control are appended to the open progress
 * dialog, and its Cancel button is re-raised as CancelButtonPressed. Callers set the control and
 * the inputs before ShowDialog and read CaseRunnerButtonAction afterwards.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Security.Permissions;
using System.Windows.Forms;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;


namespace OSIsoft.AF.UI
{
	internal class ExecuteCaseOperations : AFFormBase
    {
		public ExecuteCaseOperations()
			: base()
		{
		    InitializeComponent();
			SetDefaultRegistryKey ();
		}

        internal delegate void CancelButtonPressedEventHandler(object sender, CancelEventArgs e);

        internal AFCaseRunnerCtrl CaseRunnerControl
        {
            get { return mCaseRunnerControl; }
            set
            {
                // Detaching from the previous control keeps a replaced control from still feeding
                // trace text into this form.
                if (mCaseRunnerControl != null)
                {
                    mCaseRunnerControl.TraceMessageArrived -= new AFCaseRunnerCtrl.TraceMessageArrivedEventHandler(mCaseRunnerControl_TraceMessageArrived);
                }
                mCaseRunnerControl = value;
                if (mCaseRunnerControl != null)
                {
                    mCaseRunnerControl.TraceMessageArrived += new AFCaseRunnerCtrl.TraceMessageArrivedEventHandler(mCaseRunnerControl_TraceMessageArrived);
                }
            }
        }
		
		[Category("AF")]
		[Description("Event when the user presses the Cancel button.")]
		internal event CancelButtonPressedEventHandler CancelButtonPressed;
		protected virtual void OnCancelButtonPressed(CancelEventArgs e)
		{
			if (CancelButtonPressed != null)
			{
				CancelButtonPressed(this, e);
			}
		}

      
        private void mCaseRunnerControl_TraceMessageArrived(object sender, TraceDataEventArgs e)
        {
            // A failure while formatting or appending a trace line is swallowed so that tracing
            // can never stop the case run.
            try
            {
                // add it to the Thread Progress Control
                if (ProgressDialog != null && ProgressDialog.IsHandleCreated && !String.IsNullOrEmpty(e.Message))
                {
                    // Create a formated version of the message using a resource string and the format
                    string message = string.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_CaseTraceMessage, e.EventTime, e.TraceEventType, e.Message);

                    ProgressDialog.AddText(message);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// RunAsNeeded - Used to indicate if the button is being run to fix the configuration
        /// or if it is being run as a default operation
        /// </summary>
		internal bool RunAsNeeded
      {
      get {return mRunAsNeeded;}
      set {mRunAsNeeded = value;}
      }

        /// <summary>
        /// PriorAction - Indicates to the element button whether or not the subcase button was 
        /// selected. Buttons like Add may need this information
        /// </summary>
		internal bool PriorAction
      {
      get {return mPriorAction;}
      set {mPriorAction = value;}
      }

      /// <summary>
      /// CaseRunnerButtonID - Identifies which ID of CaseRunner button we are vectoring to.
      /// </summary>
	  internal CaseRunnerButton CaseRunnerButtonID
      {
      get {return mCaseRunnerButtonID;}
      set {mCaseRunnerButtonID = value;}
      }

      /// <summary>
      /// CaseRunnerButtonAction - after performing a operation which returns a CaseRunnerButtonAction, the action
      /// should be captured here.
      /// </summary>
      internal CaseRunnerButtonAction CaseRunnerButtonAction
      {
      get {return mCaseRunnerButtonAction;}
      set {mCaseRunnerButtonAction = value;}
      }

		private ProgressDialog ProgressDialog
		{
			get { return mProgressDialog; }
			set { mProgressDialog = value; }
		}

		public override DialogResult ShowDialog(IWin32Window window)
		{
			// Cancel is both the re-entry answer and the fallback if ProgressDialog.ShowDialog
			// throws before a result is set.
			DialogResult result = DialogResult.Cancel;

			// A non-null ProgressDialog means a run is already on screen, so a second call returns
			// Cancel at once.
			if (ProgressDialog != null)
				return result;

			try
			{
				ProgressDialog = new ProgressDialog();
				ProgressDialog.CancelButtonPressed += new ProgressDialog.CancelButtonPressedEventHandler(ProgressDialog_CancelButtonPressed);
				ProgressDialog.FormBorderStyle = FormBorderStyle.Sizable;
				ProgressDialog.SaveWindowState = true;
				// This blocks until the progress dialog closes; the operation runs under it and
				// reports through the handler it receives.
				result = ProgressDialog.ShowDialog(window, this.Text, new ProgressDialog.DoOperation(CaseRunnerOperation), null);
			}
			finally
			{
				// Unsubscribing, disposing and clearing the field lets a later ShowDialog start a
				// fresh run.
				if (ProgressDialog != null)
				{
					ProgressDialog.CancelButtonPressed -= new ProgressDialog.CancelButtonPressedEventHandler(ProgressDialog_CancelButtonPressed);
					ProgressDialog.Dispose();
					ProgressDialog = null;
				}
			}

			return result;
		}

		private void ProgressDialog_CancelButtonPressed(object sender, CancelEventArgs e)
		{
			OnCancelButtonPressed(e);
		}

		public override DialogResult ShowDialog()
		{
			return ShowDialog(null);
		}

		private void CaseRunnerOperation(EventHandler<AFProgressEventArgs> handler, object param)
		{
			// The handler must be stored before the run starts, because RaiseProgressEvent drops
			// every event while progressHandler is null.
			this.progressHandler = handler;
			BeginCaseRunner();
		}


		protected int OperationsCompleted
		{
			get { return mOperationsCompleted; }
			set { mOperationsCompleted = value; }
		}

		#region Thread Management

		private bool bContinueThread = true;
		private bool bThreadRunning = false;
		private bool mUserCancelledTheOperation;
        private bool mRunAsNeeded; //  Used to indicate if the button is being run to fix the configuration, or if it is being run as a default operation
        /// <summary>
        /// The CollectElements default is what runs if the caller never sets CaseRunnerButtonID.
        /// </summary>
        private CaseRunnerButton mCaseRunnerButtonID = CaseRunnerButton.CollectElements;
        private bool mPriorAction; // Indicates to the element button whether or not the subcase button was selected. Buttons like Add may need this information
        /// <summary>
        /// Failed stays as the result when CaseRunnerControl is null or ButtonActionCall throws,
        /// because neither path assigns a new value.
        /// </summary>
        private CaseRunnerButtonAction mCaseRunnerButtonAction = CaseRunnerButtonAction.Failed; // Output parameter to indicate if the button needs to perform additional work after this operation
		private ProgressDialog mProgressDialog;
        private AFCaseRunnerCtrl mCaseRunnerControl;
		private EventHandler<AFProgressEventArgs> progressHandler;
		private int mOperationsCompleted;

		private void BeginCaseRunner()
		{
			// The guard makes a nested or repeated start a no-op until the finally block in
			// ThreadProcedure clears ThreadRunning.
			if (ThreadRunning == true)
				return;

			ThreadRunning = true;
			OperationsCompleted = 0;
			ContinueThread = true;

			ThreadProcedure();
		}

		public void RaiseProgressEvent(object sender, AFProgressEventArgs args)
		{
			if (progressHandler != null)
			{
				progressHandler(sender, args);
				// Cancel is read back after the handler returns, so whichever event is raised last
				// decides the cancelled status in the final message.
				UserCancelledTheOperation = args.Cancel;
			}
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);

			if (hevent.Handled)
				return;

			AFHelp.ShowHelpTopic(@"AF.chm", @"GUID-E7EC2CE3-7C19-4CAE-B74A-867661FCF15D.html");

			hevent.Handled = true;
		}


        private void ThreadProcedure()
        {
            try
            {
                UserCancelledTheOperation = false;

                if(CaseRunnerControl != null)
                {
                    // The control's counter is zeroed first so the sum below adds only this call's
                    // work. Example: if ButtonActionCall performs 3 operations,
                    // OperationsCompleted goes from 0 to 3 and the Complete event reports 3.
                    CaseRunnerControl.OperationsPerformed = 0;
                    CaseRunnerButtonAction = CaseRunnerControl.ButtonActionCall(CaseRunnerButtonID, RunAsNeeded, PriorAction);
                    OperationsCompleted += CaseRunnerControl.OperationsPerformed;
                }
            }
            catch (Exception ex)
            {
                // On an exception the sum above is skipped, so an error from a fresh run is
                // reported as operation 1 with the exception text.
                AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.Error, AFIdentity.None, Guid.Empty, ex.Message);
                args.OperationsCompleted = ++OperationsCompleted;
                RaiseProgressEvent(this, args);
            }
            finally
            {
                // The finally block clears the running flag and sends the Complete event on both
                // the success path and the error path.
                ThreadRunning = false;
                OnCreateConfigComplete();
            }
        }
		private bool ContinueThread
		{
			// Both flags are only read and written under mLockObject.
			get { lock(mLockObject) { return bContinueThread; } }
			set { lock(mLockObject) { bContinueThread = value; } }
		}

		private bool ThreadRunning
		{
			get { lock(mLockObject) { return bThreadRunning; } }
			set { lock(mLockObject) { bThreadRunning = value; } }
		}

		private void OnCreateConfigComplete()
        {
            this.Cursor = Cursors.Default;

            string statusMessage = Properties.Resources.MSG_CaseActionsCompleted;
            // The cancellation message replaces the normal one only when the last progress handler
            // set Cancel.
            if (UserCancelledTheOperation)
                statusMessage = Properties.Resources.MSG_UserCancelledCreateConfig;

            AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.Complete, AFIdentity.None, Guid.Empty, statusMessage);
            args.OperationsCompleted = OperationsCompleted;
            RaiseProgressEvent(this, args);
        }

		protected bool UserCancelledTheOperation
		{
			get { return mUserCancelledTheOperation; }
			set { mUserCancelledTheOperation = value; }
		}
		#endregion

		private void DisplayStatusSucceededMessage(AFAttribute attribute)
		{
			// A null attribute gives an empty path, so the formatted message still builds.
			string path = (attribute as AFObject != null) ? AFHelper.GetParentPathWithoutDatabase(attribute) : String.Empty;
			string message = String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_CreateConfigSpecificSucceeded, path);

			RaiseProgressEvent(attribute, message);
		}

		private void DisplayErrorMessage(AFAttribute attribute, Exception ex)
		{
			string path = (attribute as AFObject != null) ? AFHelper.GetParentPathWithoutDatabase(attribute) : String.Empty;
			string msg = (ex != null) ? ex.Message : String.Empty;
			string message = String.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_CreatingDataReferenceConfigError, path, msg);

			RaiseProgressEvent(attribute, message);
		}

		private void RaiseProgressEvent(AFAttribute attribute, string message)
		{	
			// Every warning counts as one operation, so OperationsCompleted rises by one for each
			// attribute reported.
			Guid id = (attribute as AFObject != null) ? attribute.ID : Guid.Empty;
			AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.Warning, AFIdentity.Attribute, id, message);
			args.OperationsCompleted = ++OperationsCompleted;

			RaiseProgressEvent(this, args);
		}

		private void DisplayNotSupported(AFAttribute attribute)
		{
			string path = (attribute as AFObject != null) ? AFHelper.GetParentPathWithoutDatabase(attribute) : String.Empty;
			string message = String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_NoDataReferenceConfigured, path);

			RaiseProgressEvent(attribute, message);
		}

		private void NoAttributesFoundSupportingCreateConfig()
		{
			// This Fatal event carries no attribute ID and does not change OperationsCompleted.
			AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.Fatal, AFIdentity.Attribute, Guid.Empty, Properties.Resources.MSG_NoAttributesFoundContainingCreateConfig);
			RaiseProgressEvent(this, args);
		}

		#region Dispose & InitializeComponent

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
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExecuteCaseOperations));
            this.SuspendLayout();
            // 
            // ExecuteCaseOperations
            // 
            resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ExecuteCaseOperations";
			this.ShowIcon = false;
            this.ResumeLayout(false);

		}
		#endregion
	}

}
