using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Management;
using OSIsoft.AF.Service;
using System.ServiceProcess;
using Microsoft.Deployment.WindowsInstaller;

namespace SetupDialogs
{
    /// <summary>
    /// Page that asks only for DefaultServer variables.
    /// </summary>
    internal class DefaultValueViewModel : MSIVariableListViewModel, INotifyPropertyChanged
    {
        WizardViewModel m_Wizard;

        public DefaultValueViewModel(WizardViewModel wizard)
            : base (wizard, new MSIVariableViewModel.KnownVariableType[] { MSIVariableViewModel.KnownVariableType.DefaultServer } )
        {
            m_Wizard = wizard;
        }

        public override string GetViewName()
        {
            // Zero or several variables use the plural title; only exactly one uses the singular.
            if(this.MSIVariableList.Count() != 1)
            {
                return "Default Servers";
            }
            else
            {
                return "Default Server"; 
            }
        }

        public override string GetViewDescription()
        {
            if (this.MSIVariableList.Count() != 1)
            {
                return "Please specify the names of the default servers.";
            }
            else
            {
                return "Please specify the name of the default server.";
            }
        }


        public override void OnBeforeViewVisible(WizardTraverseDirection traverseDirection)
        {
            //run this code from the on before because we want it to happen before the user selects the server to make sure the service
            //is even running - we don't care if this fails or not...best effort
            MSIVariableViewModel model = GetMSIVariable(MSIVariableViewModel.KnownVariable.defaultafserver);

            // The service is only touched while the AF server value still needs Next-button
            // validation. Any failure is logged and ignored.
            if (model != null && model.IsValidView == IsValidViewEnum.RequiresNextButtonValidation)
            {
                try
                {
                    if (ServicesHelper.ServiceExists("afservice"))
                    {
                        ServiceController service = ServicesHelper.GetService("afservice");

                        // Refresh so that Status reflects the current state instead of a value
                        // cached when the controller was created.
                        service.Refresh();

                        // Only Stopped triggers Start; pending or paused states are left alone.
                        // Start returns without waiting for Running.
                        if (service.Status == ServiceControllerStatus.Stopped)
                        {
                            Logger.LogMessage("Starting local afservice");
                            service.Start();
                        }
                    }
                }
                catch (Exception exp)
                {
                    Logger.LogException(exp,"Failed to start afservice");
                }
            }
        }
        
        public override void OnAfterViewVisible(WizardTraverseDirection traverseDirection)
        {
        }

        public override void HandleNextButtonClick(bool isLastWizardView)
        {
            // Base validation runs first. The connection test runs only if Next is still enabled
            // afterwards.
            base.HandleNextButtonClick(isLastWizardView);

            if (this.IsNextButtonEnabled())
            {
                MSIVariableViewModel model = GetMSIVariable(MSIVariableViewModel.KnownVariable.defaultafserver);

                //if we are here - the user clicked next - make sure the user typed a valid server name and it is running...
                if (model != null && model.IsValidView == IsValidViewEnum.RequiresNextButtonValidation)
                {
                    // The connection is tested against the value the user entered.
                    TestAFConnection.AFConnectionResult result = TestAFConnection.ConnectToAFServer(model.Value, "2.4.0.4431");

                    if (!result.IsValid)
                    {
                        Logger.LogMessage(result.GetErrorMessage(true));
                        
                        //this is a way to tell this class to stay on this view
                        throw new NextButtonVerificationException(result.GetErrorMessage(false));
                    }
                }
                
            }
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

            m_Wizard.RunOnUIThread(raiseEvent);
        }
        #endregion
    }
}
