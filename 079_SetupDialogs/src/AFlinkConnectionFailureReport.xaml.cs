/*
 * Backs a wizard page that reports a failed connection of the piaflink subsystem, reading
 * everything from the cached connection message held by DataArchive.PIaflinkHelper. Before the
 * page is shown, OnBeforeViewVisible asks whether that cached message indicates a failure. If it
 * does not, it throws SkipWizardViewException so the wizard passes over the page. Message and the
 * clipboard report repeat the same check and yield an empty string when it fails. Next and Back
 * stay enabled, Cancel is disabled, and pressing Next does nothing here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;

namespace SetupDialogs
{
	public class PI3AFlinkConnectionFailureReportViewModel: BaseViewModel, INotifyPropertyChanged
	{
		public PI3AFlinkConnectionFailureReportViewModel(WizardViewModel wizard)
			: base(wizard)
		{
			// The list always holds exactly one item, built from the same wizard.
			ReportItemList = new List<PI3AFlinkConnectionFailureReportItemViewModel>
			{
				new PI3AFlinkConnectionFailureReportItemViewModel(wizard),
			};
		}

		public string Message
		{
			get
			{
				// Re-read on every get, so the text follows the cache rather than a value taken at
				// construction.
				bool results = DataArchive.PIaflinkHelper.IsCachedMessageIndicativeOfConnectionFailure();
				if (results == false)
					return string.Empty;

				return DataArchive.PIaflinkHelper.GetCachedConnectionMessage().Message;
			}
		}

		public override string GetViewName()
		{
			return "PI AF Link Connection Failure Report";
		}

		public string ViewDescription
		{
			get
			{
				return	"The PI AF Link Subsystem (piaflink) failed to connect to AF Server. Because of this, some features of the PI Data Archive server will be unavailable, such as the ability to edit the PI Module Database and the ability to migrate the PI Batch Database to event frames. See KB01354 for additional information about this dialog.\n\n" + 
						"Details of the connection failure are shown below.";
			}
		}

		public List<PI3AFlinkConnectionFailureReportItemViewModel> ReportItemList { get; private set; }

		public void CopyReportToClipBoard()
		{
			System.Windows.Forms.Clipboard.SetText(GetReportText());
		}

		/// <summary>
		/// Joins the view description, the cached failure message and a fixed reference line, with
		/// a blank line between the parts. Yields an empty string when the cache shows no failure.
		/// </summary>
		string GetReportText()
		{
			bool results = DataArchive.PIaflinkHelper.IsCachedMessageIndicativeOfConnectionFailure();
			if (results == false)
				return string.Empty;

			StringBuilder builder = new StringBuilder();
			builder.Append(ViewDescription);
			builder.Append(Environment.NewLine);
			builder.Append(Environment.NewLine);
			builder.Append(DataArchive.PIaflinkHelper.GetCachedConnectionMessage().Message);
			builder.Append(Environment.NewLine);
			builder.Append(Environment.NewLine);
			builder.Append("Additional information:");
			builder.Append(Environment.NewLine);
			builder.Append("https://support.vendor.example/Troubleshooting/KB/KB01354");
			return builder.ToString();
		}

		public override void HandleNextButtonClick(bool isLastWizardView)
		{
		}

		public override bool IsNextButtonEnabled()
		{
			return true;
		}

		public override bool IsBackButtonEnabled()
		{
			return true;
		}

		public override bool IsCancelButtonEnabled()
		{
			return false;
		}

		public override void OnBeforeViewVisible(WizardTraverseDirection traverseDirection)
		{
			bool results = DataArchive.PIaflinkHelper.IsCachedMessageIndicativeOfConnectionFailure();
			if (results == false)
				throw new SkipWizardViewException(string.Format("PIaflink connection failure message not found. Skipping view."));
		}

		public override void OnAfterViewVisible(WizardTraverseDirection traverseDirection)
		{
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The event is raised through RunOnUIThread, so handlers run on the UI thread whichever
		/// thread calls this.
		/// </summary>
		public void OnPropertyChanged(string name)
		{
			var action = new Action(() =>
			{
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs(name));
			});

			RunOnUIThread(action);
		}

	}
}
