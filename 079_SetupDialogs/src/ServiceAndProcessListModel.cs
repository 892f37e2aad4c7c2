/*
 * For the pre-install step, builds the sets of services the wizard must stop, the services the MSI
 * must stop and the services that must be running, and finds services and interactive processes
 * holding listed files in use. Service sets are dictionaries keyed by lowercase name. Adding a
 * service also adds each service depending on it, and a service in an earlier set is kept out of
 * later ones: wizard stops before MSI stops before files-in-use. The files-in-use scan runs lazily
 * and is cached until a caller asks for a refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.ServiceProcess; //was added as a reference
using SetupDialogs.SetupXml;


namespace SetupDialogs
{

   
    public partial class ServiceAndProcessListModel : BaseModel
    {
        WizardViewModel m_Wizard;

        /// <summary>
        /// Both stop dictionaries are filled only by the constructor.
        /// </summary>
        private Dictionary<string, ServiceController> m_dictWizardMandatoryStop = new Dictionary<string, ServiceController>();
        private Dictionary<string, ServiceController> m_dictMSIMandatoryStop = new Dictionary<string, ServiceController>();
        /// <summary>
        /// Null until the first files-in-use scan, and that null is what makes the getters scan.
        /// </summary>
        IDictionary<Int32, FileInUseInfo> m_dictAllProcessesHoldingFilesInuse;
        /// <summary>
        /// Non-service processes holding files in use that have a window or run outside session 0,
        /// rebuilt on each scan.
        /// </summary>
        Dictionary<int, FileInUseInfo> m_dictInteractiveProcessesHoldingFilesInuse;
        Dictionary<string, ServiceController> m_dictServicesHoldingFilesInuse;
        private List<string> m_WizardEnsureStartedList = new List<string>();
        List<ServiceElement> m_ServiceActionList;

        /// <summary>
        /// GetServiceList accepts only the single values 1, 2 and 8; a combination or
        /// WizardEnsureStarted throws.
        /// </summary>
        [Flags]
        public enum ServiceListFlags
        {
            MSIMandatoryStop = 1,
            WizardMandatoryStop = 2,
            FilesInUseByServices = 8,

            WizardEnsureStarted = 16
        }
        public WizardViewModel GetWizard()
        {
            return m_Wizard; 
        }

        /// <summary>
        /// bRefreshFilesInUse matters only for FilesInUseByServices, where it forces a new scan.
        /// </summary>
        public List<ServiceController> GetServiceList(ServiceListFlags action, bool bRefreshFilesInUse = false)
        {
            switch (action)
            {
                case ServiceListFlags.WizardMandatoryStop:
                    return m_dictWizardMandatoryStop.Values.ToList();
                case ServiceListFlags.MSIMandatoryStop:
                    return m_dictMSIMandatoryStop.Values.ToList();
                case ServiceListFlags.FilesInUseByServices:
                    return GetFilesInUseByServices(bRefreshFilesInUse);
                default:
                    throw new Exception(String.Format("Internal error. Unhandled ServiceNodeAction {0} passed to GetServiceActionList", action.ToString()));            
            }
        }

        public List<string> WizardEnsureStartedList
        {
            get
            {
                return m_WizardEnsureStartedList;
            }
        }

        /// <summary>
        /// Fills the lists only when Caller is PreInstallTasks; for other callers all three stay
        /// empty.
        /// </summary>
        public ServiceAndProcessListModel(WizardViewModel wizard) : base(wizard)
        {
            m_Wizard = wizard;

            // Only the pretest requires the service lists, other installers do not use this functionality
            if (GetCommandLineOptions().Caller == Caller.PreInstallTasks)
            {
                m_ServiceActionList = m_Wizard.SetupModuleHelper.GetServiceActionLists();
                                
                // The wizard list is filled before the MSI list because
                // CheckAddServiceToMSIMandatoryStopList skips services already in the wizard list.
                foreach (ServiceController service in ServiceElement.GetServiceList(ServiceElement.ActionFlags.WizardStops, m_ServiceActionList))
                {
                    CheckAddServiceToWizardMandatoryStopList(service);
                }

                foreach (ServiceController service in ServiceElement.GetServiceList(ServiceElement.ActionFlags.MSIStops, m_ServiceActionList))
                {
                    CheckAddServiceToMSIMandatoryStopList(service);
                }

                foreach (string servicename in ServiceElement.GetServiceNameList(ServiceElement.ActionFlags.WizardEnusuresStarted, m_ServiceActionList))
                {
                    CheckAddServiceToEnsureStartedList(servicename);
                }

               
                // WizardEnsureStarted is skipped because GetServiceList throws for it; logging
                // FilesInUseByServices here runs the first files-in-use scan.
                foreach (ServiceListFlags x in Enum.GetValues(typeof(ServiceListFlags)))
                {
                    if (x != ServiceListFlags.WizardEnsureStarted)
                    {
                        ServicesHelper.LogServiceList(GetServiceList(x), x.ToString());
                    }
                }
                
            }
        }


        /// <summary>
        /// A process counts as interactive when it has a main window or runs in a session other
        /// than 0, where services run. A process that cannot be opened, for example one that has
        /// exited, is logged and excluded.
        /// </summary>
        private bool DoesInteractiveProcessesQualifyForFilesInUseList(Int32 pid)
        {
            Process process;
            try
            {
                process = Process.GetProcessById(pid);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "Error. GetProcessById failed in DoesInteractiveProcessesQualifyForFilesInUseList");
                return false;
            }
            if (process.MainWindowHandle != IntPtr.Zero)
            {
                return true;
            }
            if (process.SessionId != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans only when no scan has run yet or bRefresh is true; otherwise returns the services
        /// found by the last scan.
        /// </summary>
        public List<ServiceController> GetFilesInUseByServices(bool bRefresh)
        {
            if ((m_dictAllProcessesHoldingFilesInuse == null) || bRefresh)
            {
                GetProcessesHoldingDllsInUse();
            }
            return m_dictServicesHoldingFilesInuse.Values.ToList();
        }

        /// <summary>
        /// Returns the dictionary itself, so a caller keeps the old set while the next scan builds
        /// a new one.
        /// </summary>
        public Dictionary<int, FileInUseInfo> GetFilesInUseByInteractiveProcesses(bool bRefresh)
        {
            if ((m_dictAllProcessesHoldingFilesInuse == null) || bRefresh)
            {
                GetProcessesHoldingDllsInUse();
            }
            return m_dictInteractiveProcessesHoldingFilesInuse;
        }
        private Boolean DictionaryContainsService(Dictionary<String, ServiceController> dict, ServiceController service)
        {
            return dict.ContainsKey(service.ServiceName.ToLowerInvariant());
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so callers check DictionaryContainsService
        /// first.
        /// </summary>
        private void AddServiceToDictionary(Dictionary<String, ServiceController> dict, ServiceController service)
        {
            dict.Add(service.ServiceName.ToLowerInvariant(), service);
        }

        /// <summary>
        /// Adds the service and, recursively, each service depending on it, since a service cannot
        /// stop while its dependents run; the containment check ends the recursion at services
        /// already added.
        /// </summary>
        private void CheckAddServiceToWizardMandatoryStopList(ServiceController service)
        {

            if (DictionaryContainsService(m_dictWizardMandatoryStop, service))
            {
                return;
            }

            AddServiceToDictionary(m_dictWizardMandatoryStop, service);
            foreach (ServiceController thisservice in service.DependentServices)
            {
                CheckAddServiceToWizardMandatoryStopList(thisservice);
            }

        }

        /// <summary>
        /// Services already in the wizard list stay there, and their dependents are not walked
        /// again from here.
        /// </summary>
        private void CheckAddServiceToMSIMandatoryStopList(ServiceController service)
        {

            if (DictionaryContainsService(m_dictWizardMandatoryStop, service))
            {
                return;
            }
            if (DictionaryContainsService(m_dictMSIMandatoryStop, service))
            {
                return;
            }
            AddServiceToDictionary(m_dictMSIMandatoryStop, service);

            foreach (ServiceController thisservice in service.DependentServices)
            {
                CheckAddServiceToMSIMandatoryStopList(thisservice);
            }

        }

        /// <summary>
        /// Names are stored lowercase, so "Spooler" and "spooler" count once.
        /// </summary>
        private void CheckAddServiceToEnsureStartedList(string servicename)
        {

            if (m_WizardEnsureStartedList.Contains(servicename.ToLowerInvariant()))
            {
                return ;
            }

            m_WizardEnsureStartedList.Add(servicename.ToLowerInvariant());

        }

        /// <summary>
        /// Joins the check list with commas into one log line; an empty list logs nothing.
        /// </summary>
        private void LogMessage_InUseCheckList(List<string> checklist)
        {
            if (checklist.Count == 0)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            foreach (string s in checklist)
            {
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(s);
            }
            Logger.LogMessage("Searching for processes that are holding {0} in use.", sb);
        }

        private void LogMessage_FilesInUse(IDictionary<Int32, FileInUseInfo> inuselist)
        {
            if (inuselist.Count == 0)
            {
                LogMessage("No files in use detected.");
                return;
            }
            foreach (FileInUseInfo info in inuselist.Values)
            {
                Logger.LogMessage("Process {0} ({1}) is holding {2} in use.", info.FileNameOfProcessHoldingFileInUse, info.FileDescription, info.FileInUseFullPath);
            }
        }

        /// <summary>
        /// Expands and normalizes the check list paths, finds the processes holding them, and
        /// removes the setup process itself. Each remaining PID is then sorted into the services
        /// dictionary, the interactive dictionary, or only the log.
        /// </summary>
        private void GetProcessesHoldingDllsInUse()
        {
            List<string> checklist = m_Wizard.SetupModuleHelper.GetInUseCheckList();

            // Expand environment variables in INUSE checklist entries
            checklist = PathHelper.ExpandEnvironmentVariablesAndConvertToPath(checklist);

            checklist = PathHelper.EnsureNamesIncludeDirectoryCharacterSeparatorAndLowerCase(checklist);

            LogMessage_InUseCheckList(checklist);


            // Cleared first so that a scan throwing before it assigns leaves this null, and the
            // next getter call scans again.
            m_dictAllProcessesHoldingFilesInuse = null;
            ManagedInUseHelper.GetListOfProcessesHoldingFilesInUse(checklist, out m_dictAllProcessesHoldingFilesInuse);
               

            LogMessage_FilesInUse(m_dictAllProcessesHoldingFilesInuse);

            Process currentProc = Process.GetCurrentProcess();
            // The running setup process may hold listed files itself and must not be offered for
            // shutdown.
            if (m_dictAllProcessesHoldingFilesInuse.ContainsKey(currentProc.Id))
            {
                Logger.LogMessage("Removing current process from files-in-use list. Name: {0}, Id: {1}", currentProc.MainModule, currentProc.Id);
                m_dictAllProcessesHoldingFilesInuse.Remove(currentProc.Id);
            }

            m_dictInteractiveProcessesHoldingFilesInuse = new Dictionary<Int32, FileInUseInfo>();
            m_dictServicesHoldingFilesInuse = new Dictionary<string, ServiceController>();
            foreach (KeyValuePair<Int32, FileInUseInfo> kvp in m_dictAllProcessesHoldingFilesInuse)
            {
                // A PID that maps to a service goes to the service list; otherwise the process is
                // tested for interactivity.
                ServiceController service = ServicesHelper.TryGetService(ServicesHelper.GetServiceNameByPID(kvp.Key));
                if (service != null)
                {
                    CheckAddServiceToFilesInUseByServicesList(service);
                }
                else if (DoesInteractiveProcessesQualifyForFilesInUseList(kvp.Key))
                {
                    if (!m_dictInteractiveProcessesHoldingFilesInuse.ContainsKey(kvp.Key))
                    {
                        m_dictInteractiveProcessesHoldingFilesInuse.Add(kvp.Key, kvp.Value);
                    }
                }
                else
                {
                    Logger.LogMessage(String.Format("Process {0} with PID {1} will not be added to interactive Files-In-Use either because it does not have a Windows Title or because it was launched in session 0", kvp.Value.FileNameOfProcessHoldingFileInUse, kvp.Key));
                }
            }
        }

        /// <summary>
        /// Skips services already in either mandatory stop list, then adds the service and,
        /// recursively, its dependents, as with the stop lists.
        /// </summary>
        private void CheckAddServiceToFilesInUseByServicesList(ServiceController service)
        {

            if (DictionaryContainsService(m_dictWizardMandatoryStop, service))
            {
                return;
            }
            if (DictionaryContainsService(m_dictMSIMandatoryStop, service))
            {
                return;
            }
            if (DictionaryContainsService(m_dictServicesHoldingFilesInuse, service))
            {
                return;
            }
            AddServiceToDictionary(m_dictServicesHoldingFilesInuse, service);


            foreach (ServiceController thisservice in service.DependentServices)
            {
                CheckAddServiceToFilesInUseByServicesList(thisservice);
            }
        }


    }
}
