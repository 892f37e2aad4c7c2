/*
 * Lists, for one wizard page, the services that the wizard's service and process model says must
 * always be shut down, wrapping each ServiceController in an item view model for display. The list
 * is filled once in the constructor and is not rebuilt afterwards, so ServiceListCount and
 * ServiceList reflect the model at construction time. The page does no work on Next, and Next,
 * Back and Cancel all report enabled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using OSIsoft.PISystemConfiguration;
using System.Resources;
using System.ServiceProcess;
using System.Security;
using System.Security.Principal;
using System.Management;

namespace SetupDialogs
{
    /// <summary>
    /// Stores the list of services that must always be shut down.
    /// </summary>
    public class MandatoryServiceShutdownListViewModel : BaseViewModel, INotifyPropertyChanged
    {
        WizardViewModel m_Wizard;
        private bool m_IsNextButtonEnabled = true;

        private List<MandatoryServiceShutdownItemViewModel> m_ServiceList = new List<MandatoryServiceShutdownItemViewModel>();

        public MandatoryServiceShutdownListViewModel(WizardViewModel wizard)
            : base(wizard)
        {
            m_Wizard = wizard;

            // Each controller from the model is wrapped in the order returned. An empty result
            // leaves the page with a count of zero.
            foreach (ServiceController item in m_Wizard.GetServiceAndProcessListCombinationModel().GetServicesToDisplayInGuiThatMustAlwaysBeShutdown())
            {
                m_ServiceList.Add(new MandatoryServiceShutdownItemViewModel(item, m_Wizard));
            }

        }

        public override string GetViewName()
        {
            return "Running Services";
        }

        /// <summary>
        /// Clicking Next needs no validation or action on this page.
        /// </summary>
        public override void HandleNextButtonClick(bool IsLastWizardView)
        {
        }

        public override bool IsNextButtonEnabled()
        {
            return m_IsNextButtonEnabled;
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

        /// <summary>
        /// Number of wrapped services, which is 0 when the model returned none.
        /// </summary>
        public int ServiceListCount
        {
            get { return m_ServiceList.Count; }
        }

        public List<MandatoryServiceShutdownItemViewModel> ServiceList
        {
            get { return m_ServiceList; }
        }

        #region PropertyChanged Handling
        //// Standard INotifyPropertyChanged
        //// Uses marshalling to UI thread and RunOnUIThread method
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

            // Handlers are read when the queued action runs on the UI thread, not when
            // OnPropertyChanged is called.
            base.RunOnUIThread(raiseEvent);
        }

        #endregion
    }
}
