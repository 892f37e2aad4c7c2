using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;

namespace SetupDialogs
{
    /// <summary>
    /// The lists the shutdown pages show: the services that must stop, and the processes and
    /// services holding files in use that the user may choose to leave running.
    /// </summary>
    public partial class ServiceAndProcessListModel
    {
        public List<ServiceController> GetServicesToDisplayInGuiThatMustAlwaysBeShutdown()
        {
            return GetServiceList(ServiceListFlags.WizardMandatoryStop).Concat(GetServiceList(ServiceListFlags.MSIMandatoryStop)).ToList();
        }

        public List<ProcessListItem> GetProcessesToDisplayInGuiThatCanBeIgnored(bool bRefresh)
        {
            var result = new List<ProcessListItem>();
            foreach (ServiceController service in GetFilesInUseByServices(bRefresh))
            {
                if (!DictionaryContainsService(m_dictWizardMandatoryStop, service) && !DictionaryContainsService(m_dictMSIMandatoryStop, service))
                {
                    result.Add(new ProcessListItem(service, true));
                }
            }
            foreach (KeyValuePair<int, FileInUseInfo> kvp in GetFilesInUseByInteractiveProcesses(false))
            {
                result.Add(new ProcessListItem(kvp.Key, kvp.Value));
            }
            return result;
        }
    }
}
