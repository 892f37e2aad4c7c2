/*
 * Builds the final buffering upgrade report page of the setup wizard from a list of UpgradeOutput
 * results. The constructor wraps the results in item view models grouped by status and composes a
 * one-line count summary. The same item list also feeds the clipboard text. When Next is clicked
 * on the last view, the page disables Next. Depending on LaunchBufferingManagerWhenSetupCompletes,
 * it then either starts the Buffering Manager on a background task and shuts down, or shuts down
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.ComponentModel;
using OSIsoft.PISystemConfiguration;
using System.Resources;
using System.Diagnostics;
using System.ServiceProcess;
using System.Security;
using System.Security.Principal;
using OSIsoft.SMT.Buffering.Configuration;
using OSIsoft.PISystemConfiguration.Extensions;

namespace SetupDialogs
{
    internal class BufferingReportViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private WizardViewModel m_Wizard;
        public string ReportSummary { get; set; }
        private bool m_IsNextButtonEnabled = true;
        private bool m_LaunchBufferingManagerWhenSetupCompletes = true;

        private List<BufferingReportItemViewModel> m_ReportItems = new List<BufferingReportItemViewModel>();

        public List<BufferingReportItemViewModel> ReportItemList
        {
            get { return m_ReportItems; }
        }

        #region Constructor
        public BufferingReportViewModel(WizardViewModel wizard, List<UpgradeOutput> BufMgrUpgradeOutput)
            : base(wizard)
        {
            m_Wizard = wizard;

            int numErrors;

            // The four passes fix the display order: all ErrorNoUpgrades items, then
            // ErrorSomeUpgrades, Warning and Information, each group in input order. Results with
            // any other status never reach the list or the counts.
            int numErrorNoUpgrades = AddReportItemTypeToViewModel(BufMgrUpgradeOutput, UpgradeOutput.Statuses.ErrorNoUpgrades);
            int numErrorSomeUpgrades = AddReportItemTypeToViewModel(BufMgrUpgradeOutput, UpgradeOutput.Statuses.ErrorSomeUpgrades);
            int numWarnings = AddReportItemTypeToViewModel(BufMgrUpgradeOutput, UpgradeOutput.Statuses.Warning);
            int numInfo = AddReportItemTypeToViewModel(BufMgrUpgradeOutput, UpgradeOutput.Statuses.Information);

            // Only ErrorNoUpgrades items count as errors, and ErrorSomeUpgrades items are added to
            // the warning count. For example, 1 ErrorNoUpgrades, 2 ErrorSomeUpgrades, 0 Warning
            // and 1 Information give "1 error, 2 warnings, and 1 informational message". Each
            // plural suffix is dropped only when its count is exactly 1, so 0 stays plural.
            numErrors = numErrorNoUpgrades;
            ReportSummary = string.Format("{0} error{1}, {2} warning{3}, and {4} informational message{5}",
                                          numErrors, numErrors == 1 ? "" : "s",
                                          numWarnings + numErrorSomeUpgrades, (numWarnings + numErrorSomeUpgrades) == 1 ? "" : "s",
                                          numInfo, numInfo == 1 ? "" : "s");
        }

        /// <summary>
        /// Scans the whole report once per call, appends matching items to m_ReportItems and
        /// returns how many matched. An empty report yields 0 and adds nothing.
        /// </summary>
        private int AddReportItemTypeToViewModel(List<UpgradeOutput> report, UpgradeOutput.Statuses statustype)
        {
            int number = 0;
            foreach (UpgradeOutput bufmgrreportitem in report)
            {
                if (bufmgrreportitem.Status == statustype)
                {
                    m_ReportItems.Add(new BufferingReportItemViewModel(m_Wizard, bufmgrreportitem));

                    number++;
                }
            }

            return number;
        }

        #endregion //Constructor

        public override string GetViewName()
        {
            if (GetCommandLineOptions().Caller == Caller.PostInstallTasks)
            {
                return "Buffering Manager Report";
            }
            else
            {
                //should not have made it to this page for any other conditions!
                return "Internal Error";
            }
        }

        /// <summary>
        /// Does nothing unless this is the last wizard view.
        /// </summary>
        public override void HandleNextButtonClick(bool IsLastWizardView)
        {
            if (IsLastWizardView)
            {
                // Cleared first so the wizard reports Next as disabled while the launch or
                // shutdown proceeds.
                m_IsNextButtonEnabled = false;

                //Setup is finished - user has viewed this pane and an option to launch buffering manager
                if (m_LaunchBufferingManagerWhenSetupCompletes)
                {
                    //Run this operation on a separate thread so that this thread doesn't get blocked...
                    Task.Factory.StartNew(() =>
                    {
                        // Runs off the calling thread. It catches its own start failures and still
                        // reaches Shutdown afterwards.
                        LaunchBufferingManagerAndExit();
                    }).ContinueWith(t =>
                    {
                        // Only exceptions thrown outside the inner try block reach this check.
                        // Examples are the error dialog or Shutdown. They end the wizard through
                        // m_Wizard.Shutdown with the aggregate exception.
                        if (t.IsFaulted)
                        {
                            //SDK exceptions come through as aggregate exceptions
                            m_Wizard.Shutdown("Unexpected exception occurred while launching buffering manager", t.Exception);
                        }
                    }
                    );
                }
                else
                {
                    //user doesn't want to launch the buffering manager when setup completes...
                    Shutdown(ShutdownExitCode.SuccessfullyCompletedWizard_SuppressDialog, null);
                }
            }
        }

        public override bool IsNextButtonEnabled()
        {
            return m_IsNextButtonEnabled;
        }

        public override bool IsBackButtonEnabled()
        {
            //note - even though the back button is enabled - there's nothing to go back to in the buffering manager workflow
            //because the user cannot configure anything at this point...
            return true;
        }

        public override bool IsCancelButtonEnabled()
        {
            return false;
        }

        public override void OnBeforeViewVisible(WizardTraverseDirection traverseDirection)
        {
        }

        public override void OnAfterViewVisible(WizardTraverseDirection traverseDirection)
        {
        }

        public bool LaunchBufferingManagerWhenSetupCompletes
        {
            get { return m_LaunchBufferingManagerWhenSetupCompletes; }
            set { m_LaunchBufferingManagerWhenSetupCompletes = value; }
        }

        #region Launch Option
        /// <summary>
        /// A failed Process.Start is logged and shown to the user, but the wizard still shuts down
        /// with the successful exit code.
        /// </summary>
        private void LaunchBufferingManagerAndExit()
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = PathHelper.GetBufferingManagerPath();

                Logger.LogMessage(string.Format("Starting Buffering Manager process: {0}", psi.FileName));

                Process.Start(psi);
            }
            catch (Exception exp)
            {
                Logger.LogException(exp,"Failed to start BufferingManager.exe");
                ShowErrorDialog("Failed to start BufferingManager.exe. Error: " + exp.Message, "Startup Error");
            }

            Shutdown(ShutdownExitCode.SuccessfullyCompletedWizard_SuppressDialog, null);
        }
        #endregion //Launch Option

        #region Clip Board Support
        public void CopyReportToClipBoard()
        {
            System.Windows.Clipboard.SetText(GetReportText());
        }

        /// <summary>
        /// Writes one line per item in list order: the status enum member name, a tab, then the
        /// message, for example Warning, a tab, and the warning text.
        /// </summary>
        private string GetReportText()
        {
            StringBuilder strbld = new StringBuilder();

            foreach (BufferingReportItemViewModel reportitem in m_ReportItems)
            {
                strbld.Append(reportitem.ReportItemStatus.ToString());
                strbld.Append("\t");
                strbld.AppendLine(reportitem.ReportItemMessage);
            }

            return strbld.ToString();
        }

        #endregion

        #region PropertyChanged Handling

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            Action raiseEvent = () =>
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            };

            // Raised through the base class's RunOnUIThread, while the item view models use the
            // wizard's.
            base.RunOnUIThread(raiseEvent);
        }

        #endregion
    }
}
