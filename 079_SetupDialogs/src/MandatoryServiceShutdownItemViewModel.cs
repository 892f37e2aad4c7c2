using System;
using System.ComponentModel;
using System.ServiceProcess;

namespace SetupDialogs
{
    /// <summary>
    /// One row in the list of services that must be stopped. Both properties read the
    /// ServiceController on each get. This class neither refreshes nor disposes the controller.
    /// </summary>
    public class MandatoryServiceShutdownItemViewModel : INotifyPropertyChanged
    {
        private WizardViewModel m_Wizard;
        private ServiceController m_Service;

        public MandatoryServiceShutdownItemViewModel(ServiceController item, WizardViewModel wizard)
        {
            m_Service = item;
            m_Wizard = wizard;
        }

        public string DisplayName
        {
            get { return m_Service.DisplayName; }
        }

        public string Name
        {
            get { return m_Service.ServiceName; }
        }

        #region PropertyChanged Handling
        //// Standard INotifyPropertyChanged
        //// Uses marshaling to UI thread and RunOnUIThread method
        //// Can also be made as a mixin class or static method library or implemented using aspect oriented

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

            // Handlers always run on the UI thread via the wizard.
            m_Wizard.RunOnUIThread(raiseEvent);
        }
        #endregion

    }
}
