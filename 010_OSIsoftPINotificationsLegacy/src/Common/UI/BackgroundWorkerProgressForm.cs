using System;
using System.Windows.Forms;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
	/// <summary>
	/// Simple non-modal progress reporting form for use in background worker threads
	/// </summary>
	public partial class BackgroundWorkerProgressForm : Form
	{
		/// <summary>
		/// Selects how the worker's ReportProgress user state is shown; see
		/// SelectedReportProgressMethod.
		/// </summary>
		public enum ReportProgressMethod
		{
			None = 0,
			Current,
			Log
		}

		private System.ComponentModel.BackgroundWorker _worker;
		private ReportProgressMethod _reportProgressMethod;

		/// <summary>
		/// Constructor for a progress form that won't be used with
		/// BackgroundWorker.ReportProgress - or if it is, the progress will be
		/// displayed in the progress form's progressbar
		/// </summary>
		/// <param name="worker">Background worker for which we display progress</param>
		/// <param name="actionString">A one-line string explaining what the BackgroundWorker
		/// is going to do- typically displayed in the top-most edit box on the 
		/// progress form</param>
		public BackgroundWorkerProgressForm(System.ComponentModel.BackgroundWorker worker, string actionString)
		{
			InitializeComponent();

			_worker = worker;
			txtAction.Text = actionString;
			//unless we unselect text in the action box, it can wind up with the
			//whole text selected if the text length changes, which is kind of ugly
			txtAction.Select(0, 0);

			Setup();
		}

		/// <summary>
		/// Constructor for a progress form that will be used with
		/// BackgroundWorker.ReportProgress - causes the ActionString box to
		/// be hidden (since the BackgroundWorker can't tell us what it is
		/// doing until after we've asked it to do the work)
		/// </summary>
		/// <param name="worker">Background worker for which we display progress</param>
		public BackgroundWorkerProgressForm(System.ComponentModel.BackgroundWorker worker)
		{
			InitializeComponent();

			_worker = worker;
			txtAction.Visible = false;

			Setup();
		}

		/// <summary>
		/// Determines what method we use to display progress information stored
		/// in the Background worker's ReportProgress user state.
		/// None - no results box will be displayed
		/// Current - the current value of the (only) results box shows the progress
		/// Log - a multi-line log is kept that records each progress report
		/// </summary>
		public ReportProgressMethod SelectedReportProgressMethod
		{
			get
			{
				return _reportProgressMethod;
			}
			set
			{
				if (value != _reportProgressMethod)
				{
					_reportProgressMethod = value;
					SetupProgressReportingUI();
				}
			}
		}


		#region Event handlers

		private void _worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			try
			{
				if (_reportProgressMethod == ReportProgressMethod.Log)
				{
					//In log mode, we stay open until the user clicks OK, so they can see
					//the results. Change the dialog result and swap UI items

					btnCancel.Enabled = false;
					btnOK.Enabled = true;
					// Log mode keeps the form open so the log can be read. OK then closes it with
					// Cancel if the worker was cancelled, otherwise with OK.
					btnOK.DialogResult = e.Cancelled ? DialogResult.Cancel : DialogResult.OK;
				}
				else
				{
					// Other modes close as soon as the worker finishes.
					DialogResult = e.Cancelled ? DialogResult.Cancel : DialogResult.OK;
					Close();
				}
			}
			catch
			{
				//swallow; don't let events propogate.
			}
		}

		private void _worker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			try
			{
				// ProgressPercentage must be within the bar's range, 0 to 100 by default. An
				// out-of-range value throws, is swallowed below, and leaves the text unchanged
				// too.
				progressBar1.Value = e.ProgressPercentage;

				switch (_reportProgressMethod)
				{
					case ReportProgressMethod.Current:
						// UserState must be non-null in Current and Log modes, otherwise the
						// report is dropped.
						txtResults.Text = e.UserState.ToString();
						break;
					case ReportProgressMethod.Log:
						txtResults.AppendText(Environment.NewLine + e.UserState.ToString());
						break;
					case ReportProgressMethod.None:
						//do nothing
						break;
				}
			}
			catch
			{
				//swallow; don't let events propogate.
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				DialogResult = btnOK.DialogResult;
				Close();
			}
			catch
			{
				//swallow; don't let events propogate.
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			try
			{
				// This only requests cancellation; the form stays open until RunWorkerCompleted
				// reports that the worker has stopped. Disabling the button prevents repeated
				// requests.
				if (_worker.WorkerSupportsCancellation)
				{
					_worker.CancelAsync();
				}
				btnCancel.Enabled = false;
			}
			catch
			{
				//swallow; don't let events propogate.
			}
		}
		#endregion

		/// <summary>
		/// Called from both constructors after InitializeComponent, because it touches the designer
		/// controls.
		/// </summary>
		private void Setup()
		{
			//if we can't cancel the BackgroundWorker, hide the Cancel button
			btnCancel.Visible = _worker.WorkerSupportsCancellation;

			// Without progress reporting the bar never moves.
			if (_worker.WorkerReportsProgress)
			{
				_worker.ProgressChanged += _worker_ProgressChanged;
			}

			_worker.RunWorkerCompleted += _worker_RunWorkerCompleted;

			SetupProgressReportingUI();
		}

		/// <summary>
		/// Current shows only the latest report without scroll bars. Log keeps every report, with a
		/// vertical scroll bar and an OK button for closing after completion.
		/// </summary>
		private void SetupProgressReportingUI()
		{
			switch (_reportProgressMethod)
			{
				case ReportProgressMethod.Current:
					txtResults.Visible = true;
					this.txtResults.ScrollBars = ScrollBars.None;
					btnOK.Visible = false;
					break;
				case ReportProgressMethod.Log:
					txtResults.Visible = true;
					this.txtResults.ScrollBars = ScrollBars.Vertical;
					btnOK.Visible = true;
					break;
				case ReportProgressMethod.None:
				default:
					txtResults.Visible = false;
					btnOK.Visible = false;
					break;
			}
		}
	}
}
