using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Dialog;
using OSIsoft.AF.Search;
using System.Globalization;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Implements the progress dialog, used to provide progress dialogs
	/// for long running operations. Operations pass a DoOperation delegate
	/// which reports progress and status through the dialog.
	/// </summary>		
	internal partial class ProgressDialog : AFFormBase
	{
		/// <summary>
		/// Progress callback for cross-thread control visibility
		/// </summary>
		/// <param name="text"></param>
		private delegate void AddTextCallback(string text);

		/// <summary>
		/// Finished callback for cross-thread control visibility
		/// </summary>
		private delegate void FinishedCallback();

		/// <summary>
		/// Progress callback for cross-thread control visibility
		/// </summary>
		/// <param name="operations"></param>
		private delegate void OperationsCompletedCallback(int operations);

		/// <summary>
		/// Event handler to hold cancel button pressed event.
		/// The management dialog will use this to Cancel the open dialog to refresh the list when done
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		internal delegate void CancelButtonPressedEventHandler(object sender, CancelEventArgs e);

		/// <summary>
		/// Delegate which will perform the real operation
		/// </summary>
		public delegate void DoOperation(EventHandler<AFProgressEventArgs> handler, object param);

		#region Private Variables

		/// <summary>
		/// True when the user has requested to cancel the operation.
		/// </summary>
		private bool bCancel;

		/// <summary>
		/// Operation completed
		/// </summary>
		private bool bFinished;

		/// <summary>
		/// Normally the Cancel button is still enabled after the user pressed it to 
		/// notify them the operation is cancelling.
		/// </summary>
		private bool mDisableCancelUntilCompletion = false;

		/// <summary>
		/// Thread to be used in operations.
		/// </summary>
		private System.Threading.Thread thread;

		/// <summary>
		/// DoOperation delegate which will perform the real operation.
		/// </summary>
		private DoOperation operation;

		/// <summary>
		/// Parameter passed to DoOperation's operation.
		/// </summary>
		private object param;

		/// <summary>
		/// Current progress state of the operation.
		/// </summary>
		private AFProgressStatus mProgressStatus;

		/// <summary>
		/// The parent progress dialog creator.
		/// </summary>
		private IProgressDialogParent mProgressParent = null;

		/// <summary>
		/// Stores if we should stop prompting the user about future error messages.
		/// </summary>
		private bool mIgnoreFutureErrors = false;

		/// <summary>
		/// Stores a list keeping track of any errors.
		/// </summary>
		private List<string> mErrors;

		#endregion

		#region Construction

		/// <summary>
		/// AFProgressDialog constructor
		/// </summary>
		public ProgressDialog()
		{
			// Designer setup must run before SetDefaultRegistryKey, which works on the initialized
			// form.
			InitializeComponent();

			// Set the registry key (sub key under the main Adapter key) where this form will save its state, and restore its state from  (if SaveWindowState is set to true).
			// First one should set it in the constructor.  Then it can be overridden in the Form_Load.
			SetDefaultRegistryKey();
		} // ProgressDialog

		#endregion

		#region Public Functions

		/// <summary>
		/// Controls when an errors requesting a retry or continue gets prompted with a response.
		/// True to show the continue message with the error. False does not show the continue message.
		/// </summary>
		public bool ShowContinueMessageOnError
		{
			get;
			set;
		}

		/// <summary>
		/// Event triggered when the cancel button is pressed
		/// </summary>
		[Description("Event when the user presses the Cancel button."), Category("AF")]
		internal event CancelButtonPressedEventHandler CancelButtonPressed;
		/// <summary>
		/// With no subscriber the event args keep the value the caller created them with, so that
		/// default decides the outcome.
		/// </summary>
		protected virtual void OnCancelButtonPressed(CancelEventArgs e)
		{
			if (CancelButtonPressed != null)
				CancelButtonPressed(this, e);
		}

		/// <summary>
		/// Toggles the wait cursor
		/// </summary>
		/// <param name="bSetTheWaitCursor"></param>
		private void SetTheWaitCursor(bool bSetTheWaitCursor)
		{
			SetWaitCursor(this, bSetTheWaitCursor);
			SetWaitCursor(txtLog, bSetTheWaitCursor);
			SetWaitCursor(txtOperationsCompleted, bSetTheWaitCursor);
		}

		/// <summary>
		/// Normally the Cancel button is still enabled after the user pressed it to 
		/// notify them the operation is cancelling.  In cases where there is no
		/// cleanup to maintain data integrity, the button can be disabled until the cancel
		/// is complete.
		/// </summary>
		/// <value>True if the Cancel button should be disabled until the cancel process is complete, False if the button should keep showing the operation is trying to cancel.</value>
		public bool DisableCancelUntilCompletion
		{
			get
			{
				return mDisableCancelUntilCompletion;
			}
			set
			{
				mDisableCancelUntilCompletion = value;
			}
		}

		/// <summary>
		/// When DisableCancelUntilCompletion is set, the button is disabled once Cancel is pressed
		/// and stays disabled until Finished re-enables it. OnClosing also refuses to close while
		/// it is disabled.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (DisableCancelUntilCompletion && bCancel)
			{
				btnCancel.Enabled = false;
			}
		}

		/// <summary>
		/// Creates and Shows a Modal Form
		/// </summary>
		/// <param name="window"></param>
		/// <param name="title"></param>
		/// <param name="operation"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		public DialogResult ShowDialog(IWin32Window window, string title, DoOperation operation, object param)
		{
			// Reset ignore any future error messages.
			mIgnoreFutureErrors = false;

			// Reset any keep track of errors.
			mErrors = null;

			// These must be set before ShowDialog: Load starts the worker, which reads operation
			// and param and takes Text as the thread name.
			this.Text = title;
			this.operation = operation;
			this.param = param;

			DialogResult result = DialogResult.Cancel;

			try
			{
				// Finished also clears the wait cursor; the finally clears it again in case
				// ShowDialog throws.
				SetTheWaitCursor(true);
				result = ShowDialog(window);
			}
			finally
			{
				SetTheWaitCursor(false);
			}

			return result;
		} // ShowDialog

		/// <summary>
		/// Reports current progress state.
		/// </summary>
		/// <value></value>
		public AFProgressStatus ProgressStatus
		{
			get
			{
				return mProgressStatus;
			}
		}

		#endregion

		#region Private Functions

		/// <summary>
		/// Evaluates the error text to see if it is not null or empty and then adds it to the error state list.
		/// </summary>
		/// <param name="text"></param>
		private void AddError(string text)
		{
			// Don't add empty error text to the list.
			if (string.IsNullOrEmpty(text))
				return;

			// If we don't have an initialized list, create one.
			if (mErrors == null)
				mErrors = new List<string>();

			mErrors.Add(text);
		}

		/// <summary>
		/// Added as the out going event handler delegate so the progress dialog
		/// can get control of the operation
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="arg"></param>
		public void ProgressEventHandler(object sender, AFProgressEventArgs arg)
		{
			// Runs on the worker thread. OperationsCompleted and AddText marshal to the UI thread
			// with Invoke, so the worker blocks until each update is handled.
			OperationsCompleted(arg.OperationsCompleted);

			string resultText = arg.ToString();

			AddText(resultText);

			// Update the last known progress status.
			mProgressStatus = arg.Status;

			// The cancel check comes after logging, so the last progress line still appears.
			// Setting arg.Cancel asks the operation to stop.
			if (bCancel)
			{
				arg.Cancel = true;
				return;
			}

			// RetryNeeded always goes down the prompt path. Error prompts only when
			// ShowContinueMessageOnError is set; otherwise it is just recorded. If the operation
			// reports it cannot continue, no prompt is shown and nothing is recorded here.
			if ((arg.Status == AFProgressStatus.Error) || (arg.Status == AFProgressStatus.RetryNeeded))
			{
				if (ShowContinueMessageOnError || arg.Status == AFProgressStatus.RetryNeeded)
				{
					string text = null;
					if (ProgressParent != null)
						text = ProgressParent.GetContinueMessage(resultText);

					if (string.IsNullOrEmpty(text))
						text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_ProgressErrorOccurred, resultText);

					string message = String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_DoWishToContinue, text);

					if (arg.CanContinue)
					{
						// Once the user has chosen to ignore further errors, each later
						// continuable error is accepted without a prompt but still recorded.
						if (mIgnoreFutureErrors == true)
						{
							arg.Cancel = false;
							arg.CancelNext = false;
							AddError(resultText);
							return;
						}

						// ContinueErrorMessage may set mIgnoreFutureErrors through the ref
						// argument. That is how the ignore choice sticks for the rest of the run.
						if (ContinueErrorMessage(resultText, ref mIgnoreFutureErrors))
						{
							arg.Cancel = false;
							arg.CancelNext = false;
							AddError(resultText);
							return;
						}
						else
						{
							// The stopping error is added only if errors were already recorded. So
							// a run stopped at its first error leaves mErrors null, and the Show
							// Errors button stays hidden.
							arg.Cancel = true;
							// If the user doesn't want to continue and if we have a list of errors, add the current error 
							// that they stopped processing on since its not in the list yet.
							if (mErrors != null)
							{
								AddError(resultText);
							}
						}
					}
				}
				else // Option to continue is turned off, stop at this point.
				{
					AddError(resultText);
				}
			}
		}

		/// <summary>
		/// Shows the list of collected errors in a dialog.
		/// </summary>
		private void ShowErrorList()
		{
			// Only shows something when at least one error was recorded. Any failure of the list
			// dialog is swallowed.
			if (mErrors != null && mErrors.Count > 0)
			{
				try
				{
					using (StringListDialog dialog = new StringListDialog())
					{
						dialog.Text = String.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_OperationErrors, this.Text);
						dialog.List = mErrors;

						dialog.ShowDialog(this);
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Write the operations count to the text box based on the thread, since this is different.
		/// </summary>
		/// <param name="operations"></param>
		private void OperationsCompleted(int operations)
		{
			// Invoke re-enters this same method on the UI thread, where InvokeRequired is false.
			if (txtOperationsCompleted.InvokeRequired)
			{
				OperationsCompletedCallback d = new OperationsCompletedCallback(OperationsCompleted);
				this.Invoke(d, new object[] { operations });
			}
			else
			{
				try
				{
					txtOperationsCompleted.Text = operations.ToString(CultureInfo.CurrentCulture);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Write the text addition to the text box based on the thread, since this is different.
		/// </summary>
		/// <param name="text"></param>
		internal void AddText(string text)
		{
			if (txtLog.InvokeRequired)
			{
				AddTextCallback d = new AddTextCallback(AddText);
				this.Invoke(d, new object[] { text });
			}
			else
			{
				// The worker can keep reporting after the dialog has been closed, so additions are
				// dropped once the log box is disposed.
				if (!txtLog.IsDisposed) // GFE - 81265 - Async cancel of dialog was crashing
				{
					// Lines are only queued here. timer_Tick appends them in batches, avoiding one
					// text box update per progress event.
					Application.DoEvents();
					mTextAdditions.Add(text);
					timer.Start();
				}
			}
		}

		/// <summary>
		/// Holds the list of text additions to the progress window.
		/// </summary>
		private List<string> mTextAdditions = new List<string>();

		/// <summary>
		/// timer_Tick moves the log text additions in bulk instead of one at a time.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void timer_Tick(object sender, EventArgs e)
		{
			// Both AddText and this tick run on the UI thread, so mTextAdditions needs no lock.
			foreach (string text in mTextAdditions)
			{
				// if the text has data then we want to start a new line before the new data
				if (txtLog.TextLength > 0)
					txtLog.AppendText("\r\n" + text);
				else
					txtLog.Text = text;

				int length = txtLog.TextLength;
				// When the log reaches MaxLength, about the first 20 percent is dropped, cut at a
				// line boundary. Example: TextLength 10000 and MaxLength 10000 give a search start
				// of 2000. Everything after the first '\n' at or past index 2000 is kept. With no
				// newline past that point, nothing is trimmed.
				if (length >= txtLog.MaxLength)
				{
					// Then grab from the last 20 percent being chunked off onwards.
					int percent20 = ((length * 2) / 10);
					percent20 = txtLog.Text.IndexOf('\n', percent20);
					if (percent20 > 0)
					{
						txtLog.Text = txtLog.Text.Substring(percent20 + 1);
					}
				}
			}
			mTextAdditions.Clear();
		}

		/// <summary>
		/// Removes the cancel option on the dialog.  Has to be thread safe.
		/// </summary>
		private void Finished()
		{
			// Called from the worker's finally block, so it runs once per operation whether the
			// operation succeeded, failed or was cancelled.
			if (btnCancel.InvokeRequired)
			{
				FinishedCallback d = new FinishedCallback(Finished);
				this.Invoke(d);
			}
			else
			{
				// Setup the errors button if it should be visible
				if (mErrors != null && mErrors.Count > 0)
				{
					this.btnShowErrors.Visible = true;
					// Position the show errors button to the left of the cancel button to be easy to use and move it into better tab locaion.
					List<Button> buttons = new List<Button>();
					buttons.Add(this.btnShowErrors);
					buttons.Add(this.btnCancel);
					CenterButtonsHorizontally(buttons);
				}

				// Re-enabling and relabelling the button, then setting bFinished, is what lets
				// OnClosing and btnCancel_Click close the dialog.
				btnCancel.Enabled = true;
				btnCancel.Text = OSIsoft.AF.UI.Properties.Resources.LABEL_CloseButton;
				bFinished = true; // giving OK button temporary close shot
				SetTheWaitCursor(false);
			}
		}

		/// <summary>
		/// Invokes the delegate performing the real operation
		/// </summary>
		private void OperationThreadStart()
		{
			// Exceptions from the operation are written to the log rather than rethrown. Finished
			// always runs, so the dialog can always be closed.
			try
			{
				// Covers a cancel that was accepted before the worker got this far.
				if (bCancel)
					return;

				if (operation != null)
					operation(new EventHandler<AFProgressEventArgs>(ProgressEventHandler), param);

				return;
			}
			catch (Exception ex)
			{
				AddText(String.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.MSG_Error, ex.Message));
			}
			finally
			{
				Finished();
			}
		} // OperationThreadStart

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// Flags the form to re-run AdjustTheControlsForLocalization after a resize.
			this.AdjustControlsForLocalization = true;
		}

		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization();

			try
			{
				// Stretches the log to end just above the Cancel button, keeping both controls'
				// margins between them.
				int bottomMarginAdj = (txtLog.Margin.Bottom + btnCancel.Margin.Top);
				txtLog.Height = btnCancel.Top - bottomMarginAdj - txtLog.Top;
			}
			catch (Exception)
			{
			}
		}

		#endregion

		/// <summary>
		/// Until Finished has run, every close request is refused, including Esc and the title bar
		/// close. Cancelling only goes through btnCancel_Click.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if (!btnCancel.Enabled)
			{
				e.Cancel = true;
				return;
			}
			if (bFinished)
			{
				base.OnClosing(e);
				return;
			}
			e.Cancel = true;
		}

		#region Events

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// After completion, ShowDialog returns Cancel if the user had cancelled and OK
			// otherwise.
			if (bFinished && bCancel)
			{
				DialogResult = DialogResult.Cancel;
			}
			else if (bFinished && !bCancel)
			{
				DialogResult = DialogResult.OK;
			}
			else
			{
				CancelEventArgs args = new CancelEventArgs(true); // We default to true so that if no one handles he event we will not return a false when they expected a cancel. - 81587
				OnCancelButtonPressed(args);

				if (args.Cancel)
				{
					// The button's designer DialogResult of Cancel is already applied when Click
					// runs. Resetting it to None keeps the dialog open while the worker winds
					// down.
					DialogResult = DialogResult.None;
					AddText(OSIsoft.AF.UI.Properties.Resources.LABEL_CancellingButton);
					bCancel = true;
					if (DisableCancelUntilCompletion)
						btnCancel.Enabled = false;
				}
			}
		}

		private void ProgressDialog_Load(object sender, EventArgs e)
		{
			// Started on Load so the window handle exists before the worker calls Invoke. The
			// background flag keeps the thread from holding the process open. Copying the UI
			// culture makes the worker's resource strings match the UI.
			System.Threading.ThreadStart threadStart = new System.Threading.ThreadStart(OperationThreadStart);
			thread = new System.Threading.Thread(threadStart);
			thread.Name = this.Text;
			thread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			thread.IsBackground = true;
			thread.Start();
		} // ProgressDialog_Load

		#endregion

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);

			if (hevent.Handled)
				return;

			string fileName = "AF.chm";
			string topicId = "GUID-8A58A015-31AB-4BD1-827D-00134C093285.html";

			// The built-in topic is used unless both HelpFile and HelpTopic are set.
			if (!string.IsNullOrEmpty(this.HelpFile) && !string.IsNullOrEmpty(this.HelpTopic))
			{
				fileName = this.HelpFile;
				topicId = this.HelpTopic;
			}

			AFHelp.ShowHelpTopic(fileName, topicId);

			// Mark the event as handled so the calling control doesn't display the parent form's help topic.
			hevent.Handled = true;
		} // OnHelpRequested

		private void btnShowErrors_Click(object sender, EventArgs e)
		{
			ShowErrorList();
		}

		internal IProgressDialogParent ProgressParent
		{
			get { return mProgressParent; }
			set { mProgressParent = value; }
		}
	} // ProgressDialog Class
} // End of OSIsoft namespace
