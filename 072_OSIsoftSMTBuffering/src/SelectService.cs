/*
 * Pairs a Windows service controller with a start mode and a selection flag, forming one row in a
 * list of services to pick from.
 */
using System.ServiceProcess;

namespace OSIsoft.SMT.Buffering
{
    public class SelectService
    {
        public SelectService()
        {
        }

        public SelectService(ServiceController service, ServiceStartMode startMode)
        {
            Service = service;
            // Every new entry starts unselected.
            IsSelected = false;
            StartMode = startMode;
        }

        public ServiceController Service { get; set; }
        public bool IsSelected { get; set; }
        public ServiceStartMode StartMode { get; set; }
    }
}
