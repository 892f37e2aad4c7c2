/*
 * Shows the processes holding files in use that setup can ignore, and drops each one from the list
 * once it exits. The list view model builds one item per process that the wizard's combination
 * model reports. A background task then polls once a second, and when any listed process has
 * stopped, RefreshList rebuilds the list from those still running, raises a change notification on
 * the UI thread and refreshes the wizard buttons. On Next, the chosen file-in-use action is
 * persisted, and an Ignore choice also changes the ini settings of the modules that
 * GetSetupModulesWithQbMinusOrQn matches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using SetupDialogs.AF;

namespace SetupDialogs
{
    public class IgnorableProcessListViewModel : BaseViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Kept to reach the combination model, the module helper, shutdown and the UI-thread
        /// dispatch.
        /// </summary>
        private WizardViewModel m_Wizard;

        private bool m_IsNextButtonEnabled = true;
        
        /// <summary>
        /// RefreshList replaces this reference rather than editing the list, so a loop that is
        /// enumerating the old list is not disturbed by the swap.
        /// </summary>
        private List<IgnorableProcessViewModel> m_ProcessList = new List<IgnorableProcessViewModel>();
        
        public IgnorableProcessListViewModel(WizardViewModel wizard)
            : base(wizard)
        {            
            m_Wizard = wizard;
            
            // Entries are only ever removed from this list afterwards; processes that start later
            // are never added.
            foreach (ProcessListItem item in m_Wizard.GetServiceAndProcessListCombinationModel().GetProcessesToDisplayInGuiThatCanBeIgnored(false))
            {
                m_ProcessList.Add(new IgnorableProcessViewModel(item, wizard));
            }

            // The poll runs off the UI thread and ends once the list is empty; if no processes
            // were found, the task ends at once.
            Task.Factory.StartNew(() =>
            {
                while (m_ProcessList.Count > 0)
                {
                    // Sleeping first means the first check happens one second after construction.
                    System.Threading.Thread.Sleep(1000);

                    foreach (IgnorableProcessViewModel process in m_ProcessList)
                    {
                        // Each IsRunning read checks the PID again, so a pass makes one check per
                        // item until it finds a stopped one.
                        if (!process.IsRunning)
                        {
                            RefreshList();
                            // After a refresh the loop stops enumerating the old list and the
                            // while re-reads the new one; with three processes where the second
                            // exits, the next pass sees two.
                            break;
                        }
                    }
                }
            }).ContinueWith(t =>
            {
                // Only a faulted task shuts the wizard down; normal completion when the list
                // empties does nothing.
                if (t.IsFaulted)
                {
                    m_Wizard.Shutdown("Unexpected exception occurred while refreshing the ignorable process list", t.Exception);
                }
            });
        }

        private void RefreshList()
        {
            // Every process is checked again here, so all that stopped since the poll are dropped
            // at once, not only the one the poll found.
            var newList = new List<IgnorableProcessViewModel>();                       
            foreach (IgnorableProcessViewModel process in m_ProcessList)
            {
                if (process.IsRunning)
                {
                    newList.Add(process);
                }
            }
            m_ProcessList = newList;
            // Called from the background task, so the notification has to go through
            // OnPropertyChanged, which dispatches to the UI thread.
            OnPropertyChanged("ProcessList");
            
            RefreshWizardButtons();
        }

        public FileInUseActionEnum FilesInUseAction { get; set; }

        public List<IgnorableProcessViewModel> ProcessList
        {
            get { return m_ProcessList; }
        }
                       
        public override string GetViewName()
        {
            return "Processes Holding Files In Use";
        }

        /// <summary>
        /// Collects the install or upgrade modules whose ini module name appears, ignoring case,
        /// inside any name from the command-line list; a module is added once per matching name, so
        /// two matching names add it twice.
        /// </summary>
        private IEnumerable<SetupXml.InstallModuleInfo> GetSetupModulesWithQbMinusOrQn()
        {
            var result = new List<SetupXml.InstallModuleInfo>();
            List<string> nameList = null;

            try
            {
                nameList = SetupIniHelper.GetSetupModuleNameListWithQbMinusOrQnOnCommandLine();
            }
            catch (Exception exception)
            {
                string message = string.Format("Failed to find setup modules that are being installed silently. Exception: {0}.", exception.Message);
                Logger.LogException(exception, message);
                // nameList stays null here, so the method goes on to return an empty list.
                m_Wizard.Shutdown(ShutdownExitCode.ErrorUnexpectedException, message);
            }

            if (nameList != null)
            {
                foreach (SetupXml.InstallModuleInfo module in m_Wizard.SetupModuleHelper.ModulesToBeInstalledOrUpgraded)
                {
                    foreach (string name in nameList)
                    {
                        // This is a substring test, so an entry "ClientSetup" would match a module
                        // named "Client".
                        if (name.IndexOf(module.SetupIniModuleInfo.Name, StringComparison.InvariantCultureIgnoreCase) >= 0)
                        {
                            result.Add(module);
                        }
                    }
                }
            }

            return result;
        }

        public override void HandleNextButtonClick(bool IsLastWizardView)
        {
            // The action is stored whatever it is, before any Ignore-specific handling.
            PersistedDialogData.FileInUseAction = FilesInUseAction;

            // Other actions need nothing further here.
            if (FilesInUseAction == FileInUseActionEnum.Ignore)
            {
                foreach (var module in GetSetupModulesWithQbMinusOrQn())
                {
                    //bug 275884 - do not shut down the running processes if /QbatchMinus (/qbm-) or /qn was included on the setup.exe command line
                    SetupIniHelper.DisableAutomaticApplicationShutdownForSetupModule(module.SetupIniModuleInfo.Name);

                    //bug 266722 - do not shut down and restart the monitored application if /QbatchMinus (/qbm-) or /qn was included on the setup.exe command line
                    if(string.Compare(module.SetupXmlModuleInfo.Id, AF.SetupKit.ModuleId, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        SetupIniHelper.AppendRuntimeParameter(module.SetupIniModuleInfo.Name, new SetupIniRuntimeParameter("SHUTDOWN_OPTIONS", "2", false), "Disabling automatic application restart for AF Client kit");
                    }
                }
            }
        }
                
        /// <summary>
        /// Returns the field, which starts true.
        /// </summary>
        public override bool IsNextButtonEnabled()
        {
            if (!m_IsNextButtonEnabled)
            {
                return false;
            }
            
            return true;
        }

        public override bool IsBackButtonEnabled()
        {
            return true;
        }

        public override bool IsCancelButtonEnabled()
        {
            return true;
        }

        public override void OnBeforeViewVisible(WizardTraverseDirection traverseDirection)
        {
        }

        public override void OnAfterViewVisible(WizardTraverseDirection traverseDirection)
        {
        }

        #region ### INotifyPropertyChanged ###

        /// <summary>
        /// Defines the event that the Presenter model fires when its property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires the PropertyChanged event when a property value changes.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            // Copying the handler to a local means a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            Action action = () => {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            };

            RunOnUIThread(action);
        }
        #endregion
    }
    
    /// <summary>
    /// One row of the list; every property reads through to the wrapped ProcessListItem.
    /// </summary>
    public class IgnorableProcessViewModel : INotifyPropertyChanged
    {
        private WizardViewModel m_Wizard;
        private ProcessListItem m_IgnorableStopListItem;

        public IgnorableProcessViewModel(ProcessListItem item, WizardViewModel wizard)
        {            
            m_IgnorableStopListItem = item;
            m_Wizard = wizard;
        }
        
        public string FileDisplayName
        {
            get { return m_IgnorableStopListItem.DisplayName; }
        }

        public int ProcessId
        {
            get { return m_IgnorableStopListItem.PID; }
        }

        public bool IsRunning
        {
            // Not cached: each read checks the PID live, and no change notification is raised when
            // it changes.
            get { return ProcessHelper.IsProcessRunning(m_IgnorableStopListItem.PID); }
        }

        public bool IsService
        {
            get { return m_IgnorableStopListItem.IsService; }
        }

        #region ### INotifyPropertyChanged ###

        /// <summary>
        /// Defines the event that the Presenter model fires when its property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires the PropertyChanged event when a property value changes.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            Action action = () => {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            };

            // This class has no RunOnUIThread of its own, so it dispatches through the wizard.
            m_Wizard.RunOnUIThread(action);
        }

        #endregion
    }    
}
