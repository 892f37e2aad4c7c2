using System;
using System.ComponentModel;
using System.ServiceProcess;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// A Windows service that writes through the buffer subsystem and is restarted once buffering
    /// is configured, so it starts buffering.
    /// </summary>
    public class ServiceToRestart : INotifyPropertyChanged
    {
        public enum RestartStatus
        {
            NotStarted,
            Restarting,
            Finished,
            Error,
            RESTART_ERROR = Error
        }

        private RestartStatus _status;

        /// <param name="addDependency">Whether the service is to depend on the buffer subsystem
        /// service (a service the user chose to buffer), rather than already doing so.</param>
        public ServiceToRestart(ServiceController service, bool addDependency)
        {
            Service = service;
            AddDependency = addDependency;
        }

        public ServiceController Service { get; private set; }

        public bool AddDependency { get; private set; }

        public RestartStatus Status
        {
            get { return _status; }
            set
            {
                _status = value;
                Globals.RunOnUIThread(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Status")));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stops the service if it runs and starts it, each waiting at most the given time; a
        /// service that did not run before is started too.
        /// </summary>
        public void Restart(TimeSpan timeout)
        {
            Status = RestartStatus.Restarting;
            try
            {
                Service.Refresh();
                if (Service.Status != ServiceControllerStatus.Stopped)
                {
                    Service.Stop();
                    Service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                }
                Service.Start();
                Service.WaitForStatus(ServiceControllerStatus.Running, timeout);
                Status = RestartStatus.Finished;
            }
            catch (Exception ex)
            {
                Globals.WriteMessage(string.Format(Properties.Resources.Error_restarting_service___0_, Service.ServiceName) + " " + ex.Message, 164, true);
                Status = RestartStatus.RESTART_ERROR;
            }
        }
    }
}
