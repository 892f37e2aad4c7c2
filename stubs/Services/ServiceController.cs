// Stand-in for System.ServiceProcess.ServiceController (which Mono does not implement) for the
// services of the stand-in's table (ServiceTable.cs): the members its callers use. Like the real
// one, it reads the status when first asked and again after Refresh, and it reports a missing
// service as an InvalidOperationException around the Win32 error.
namespace Services
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.ServiceProcess;
    using System.Threading;
    using System.Xml.Linq;

    public class ServiceController
    {
        private readonly string _name;
        private ServiceControllerStatus? _status;

        public ServiceController(string name)
        {
            _name = name;
        }

        public string ServiceName
        {
            get { return (string)Entry("read").Attribute("name"); }
        }

        public string DisplayName
        {
            get { return (string)Entry("read").Attribute("displayName") ?? _name; }
        }

        public ServiceControllerStatus Status
        {
            get
            {
                if (!_status.HasValue)
                    _status = (ServiceControllerStatus)(int)Entry("read the status of").Attribute("state");
                return _status.Value;
            }
        }

        /// <summary>
        /// Read afresh on every call, where the framework's controller keeps these arrays until
        /// Refresh is called.
        /// </summary>
        public ServiceController[] ServicesDependedOn
        {
            get { return ServiceTable.DependsOn(Entry("read")).Select(n => new ServiceController(n)).ToArray(); }
        }

        public ServiceController[] DependentServices
        {
            get { return ServiceTable.Dependents(ServiceTable.Load(), ServiceName).Select(s => new ServiceController((string)s.Attribute("name"))).ToArray(); }
        }

        public void Refresh()
        {
            _status = null;
        }

        public void Start()
        {
            Change(ServiceTable.Start, "start");
        }

        public void Stop()
        {
            Change(ServiceTable.Stop, "stop");
        }

        /// <summary>Waits until the service has the status, or throws System.ServiceProcess.TimeoutException.</summary>
        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            // Does not check that desiredStatus is a defined value, unlike the framework's method,
            // which throws InvalidEnumArgumentException for one that is not.
            DateTime end = DateTime.UtcNow + timeout;
            Refresh();
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow >= end)
                    throw new System.ServiceProcess.TimeoutException("Time out has expired and the operation has not been completed.");
                Thread.Sleep(250);
                Refresh();
            }
        }

        private void Change(Action<string> change, string action)
        {
            try
            {
                change(_name);
            }
            catch (Win32Exception ex)
            {
                throw new InvalidOperationException("Cannot " + action + " service " + _name + " on computer '.'.", ex);
            }
            Refresh();
        }

        private XElement Entry(string action)
        {
            XElement entry = ServiceTable.Find(ServiceTable.Load(), _name);
            if (entry == null)
                throw new InvalidOperationException("Cannot " + action + " service " + _name + " on computer '.'.", new Win32Exception(ServiceTable.ERROR_SERVICE_DOES_NOT_EXIST));
            return entry;
        }
    }
}
