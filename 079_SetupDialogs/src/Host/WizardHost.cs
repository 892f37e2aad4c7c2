// The wizard host types the view models of this library are written against (the installer host
// program that shows the pages is not in the code): only the members the pages call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SetupDialogs.SetupXml;

namespace OSIsoft.PISystemConfiguration
{
}

namespace OSIsoft.PISystemConfiguration.Extensions
{
}

namespace SetupDialogs
{
    /// <summary>
    /// The wizard shared by every page: the modules of the setup kit and the parsed setup.xml.
    /// </summary>
    public class WizardViewModel
    {
        private readonly CommandLineOptions m_CommandLineOptions;
        private ServiceAndProcessListModel m_ServiceAndProcessListModel;

        public WizardViewModel(CommandLineOptions options, SetupXmlParser setupModuleHelper)
        {
            m_CommandLineOptions = options;
            SetupModuleHelper = setupModuleHelper;
            StartupTime = DateTime.Now;
            PublicViews = new PublicViewList();
        }

        /// <summary>When the wizard started.</summary>
        public DateTime StartupTime { get; private set; }

        /// <summary>The modules of the kit matched against setup.xml.</summary>
        public SetupXmlParser SetupModuleHelper { get; private set; }

        /// <summary>The pages other pages talk to.</summary>
        public PublicViewList PublicViews { get; private set; }

        /// <summary>The exit code the wizard ended with, once Shutdown was called.</summary>
        public ShutdownExitCode? ExitCode { get; private set; }

        public CommandLineOptions GetCommandLineOptions()
        {
            return m_CommandLineOptions;
        }

        public ServiceAndProcessListModel GetServiceAndProcessListCombinationModel()
        {
            if (m_ServiceAndProcessListModel == null)
            {
                m_ServiceAndProcessListModel = new ServiceAndProcessListModel(this);
            }
            return m_ServiceAndProcessListModel;
        }

        public Window GetMainWindow()
        {
            return Application.Current != null ? Application.Current.MainWindow : null;
        }

        /// <summary>Runs the action on the dispatcher of the wizard window, or here when there is none.</summary>
        public void RunOnUIThread(Action action)
        {
            var application = Application.Current;
            if (application != null && !application.Dispatcher.CheckAccess())
            {
                application.Dispatcher.Invoke(action);
            }
            else
            {
                action();
            }
        }

        public void Shutdown(ShutdownExitCode exitCode, string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                Logger.LogMessage(message);
            }
            ExitCode = exitCode;
            if (Application.Current != null)
            {
                RunOnUIThread(() => Application.Current.Shutdown((int)exitCode));
            }
        }

        public void Shutdown(string message, Exception exception)
        {
            Logger.LogException(exception, message);
            Shutdown(ShutdownExitCode.ErrorUnexpectedException, null);
        }

        /// <summary>The wizard re-reads the page's button states.</summary>
        public void RefreshWizardButtons()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }

    /// <summary>The wizard's command line (pre- or post-install tasks, silent or not).</summary>
    public class CommandLineOptions
    {
        public Caller Caller { get; set; }

        public bool IsSilentInstallation { get; set; }
    }

    /// <summary>The pages that other pages reach through the wizard.</summary>
    public class PublicViewList
    {
        public PI3DataViewModel pi3DataViewModel;
        public PI3ShowCollectiveManagerViewModel pi3ShowCollectiveManagerViewModel;
    }

    /// <summary>The page that hands collective membership to the collective manager after setup.</summary>
    public class PI3ShowCollectiveManagerViewModel
    {
        public void UpdateCollective()
        {
        }

        public Task UpdateCollectiveAsync()
        {
            return Task.Run(() => UpdateCollective());
        }
    }

    /// <summary>Thrown by a page's OnBeforeViewVisible to have the wizard skip it.</summary>
    public class SkipWizardViewException : Exception
    {
        public SkipWizardViewException(string message) : base(message)
        {
        }
    }

    /// <summary>Thrown when a value the page checks is not valid.</summary>
    public class ValidationException : Exception
    {
        public ValidationException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Base of the wizard pages' view models.
    /// </summary>
    public abstract class BaseViewModel
    {
        protected BaseViewModel(WizardViewModel wizard)
        {
            Wizard = wizard;
        }

        protected WizardViewModel Wizard { get; private set; }

        protected CommandLineOptions GetCommandLineOptions()
        {
            return Wizard.GetCommandLineOptions();
        }

        protected void RunOnUIThread(Action action)
        {
            Wizard.RunOnUIThread(action);
        }

        protected void Shutdown(ShutdownExitCode exitCode, string message)
        {
            Wizard.Shutdown(exitCode, message);
        }

        protected void ShowErrorDialog(string message, string caption)
        {
            Logger.LogMessage(caption + ": " + message);
            if (Application.Current != null)
            {
                RunOnUIThread(() => MessageBox.Show(Wizard.GetMainWindow(), message, caption, MessageBoxButton.OK, MessageBoxImage.Error));
            }
        }

        public void RefreshWizardButtons()
        {
            Wizard.RefreshWizardButtons();
        }

        /// <summary>The page title.</summary>
        public abstract string GetViewName();

        /// <summary>The text under the page title.</summary>
        public virtual string GetViewDescription()
        {
            return string.Empty;
        }

        /// <summary>Called when Next (or Install on the last page) is pressed; throws NextButtonVerificationException to stay on the page.</summary>
        public virtual void HandleNextButtonClick(bool isLastWizardView)
        {
        }

        public virtual bool IsNextButtonEnabled()
        {
            return true;
        }

        public virtual bool IsBackButtonEnabled()
        {
            return true;
        }

        public virtual bool IsCancelButtonEnabled()
        {
            return true;
        }

        public virtual void OnBeforeViewVisible(WizardTraverseDirection traverseDirection)
        {
        }

        public virtual void OnAfterViewVisible(WizardTraverseDirection traverseDirection)
        {
        }
    }

    /// <summary>
    /// Base of the wizard's list models.
    /// </summary>
    public abstract class BaseModel
    {
        private readonly WizardViewModel m_Wizard;

        protected BaseModel(WizardViewModel wizard)
        {
            m_Wizard = wizard;
        }

        protected CommandLineOptions GetCommandLineOptions()
        {
            return m_Wizard.GetCommandLineOptions();
        }

        protected void LogMessage(string format, params object[] args)
        {
            Logger.LogMessage(format, args);
        }
    }

    /// <summary>
    /// A command that runs a delegate.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> m_Execute;
        private readonly Predicate<object> m_CanExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            m_Execute = execute;
            m_CanExecute = canExecute;
        }

        public RelayCommand(Action execute, Func<bool> canExecute = null)
            : this(p => execute(), canExecute == null ? (Predicate<object>)null : p => canExecute())
        {
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return m_CanExecute == null || m_CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            m_Execute(parameter);
        }
    }

    /// <summary>
    /// A page that edits MSI variables of the given types: the variables come from setup.xml
    /// through the wizard's SetupXmlParser.
    /// </summary>
    public abstract class MSIVariableListViewModel : BaseViewModel
    {
        private readonly List<MSIVariableViewModel> m_MSIVariableList;

        protected MSIVariableListViewModel(WizardViewModel wizard, MSIVariableViewModel.KnownVariableType[] types)
            : base(wizard)
        {
            var list = new List<MSIVariableViewModel>();
            foreach (var type in types)
            {
                list.AddRange(wizard.SetupModuleHelper.GeMSIVariables(wizard, this, type));
            }
            m_MSIVariableList = list;
        }

        public IEnumerable<MSIVariableViewModel> MSIVariableList
        {
            get { return m_MSIVariableList; }
        }

        /// <summary>The page description; the page type while the variables are still being read.</summary>
        public string ViewDescription
        {
            get { return m_MSIVariableList == null ? GetType().Name : GetViewDescription(); }
        }

        public MSIVariableViewModel GetMSIVariable(MSIVariableViewModel.KnownVariable variable)
        {
            return m_MSIVariableList.FirstOrDefault(v => v.KnownMSIVariable == variable);
        }

        /// <summary>The page's own check of one variable; null when the page has nothing against it.</summary>
        public virtual string ValidateMSIVariable(bool isValidAlready, MSIVariableViewModel msiVariable)
        {
            return null;
        }

        public override bool IsNextButtonEnabled()
        {
            return m_MSIVariableList.All(v => v.IsValid);
        }
    }

    /// <summary>The Data Archive directories page (archive, future archive and queue paths).</summary>
    public class PI3DataViewModel : MSIVariableListViewModel
    {
        public PI3DataViewModel(WizardViewModel wizard)
            : base(wizard, new[] { MSIVariableViewModel.KnownVariableType.PI3DataDirectory })
        {
        }

        public override string GetViewName()
        {
            return "Data Archive Directories";
        }

        public MSIVariableViewModel GetHistoricalArchivePathVariableViewModel()
        {
            return GetMSIVariable(MSIVariableViewModel.KnownVariable.pi3archivepath);
        }

        public MSIVariableViewModel GetFutureArchivePathVariableViewModel()
        {
            return GetMSIVariable(MSIVariableViewModel.KnownVariable.pi3futurearchivepath);
        }

        public MSIVariableViewModel GetQueuePathVariableViewModel()
        {
            return GetMSIVariable(MSIVariableViewModel.KnownVariable.pi3eventqueuepath);
        }

        /// <summary>Free megabytes on the drive of the historical archive path.</summary>
        public int GetMbAvailableForHistoricalArchives()
        {
            var path = GetHistoricalArchivePathVariableViewModel();
            if (path == null || !PathHelper.DoesPathContainValidDrive(path.Value))
            {
                return 0;
            }
            ulong free, total, totalFree;
            PathHelper.GetDiskFreeSpaceEx(PathHelper.GetRootDirectoryPath(path.Value), out free, out total, out totalFree);
            return (int)Math.Min(int.MaxValue, free / (1024 * 1024));
        }

        public void RefreshIsValidForMSIVariables()
        {
            foreach (var variable in MSIVariableList)
            {
                variable.RefreshIsValid();
            }
        }
    }

    /// <summary>The archive settings dialog of the Data Archive summary page.</summary>
    public class PI3ArchiveSettingsView : Window
    {
    }

    /// <summary>The end-of-setup page listing the services being started.</summary>
    public class EndOfSetupServiceListViewModel
    {
        public enum ServiceListStateIconEnum
        {
            ServiceStartupInProgress,
            ServiceStarted,
            ServiceStartupInError
        }

        /// <summary>A note shown above the list while a service waits; null for none.</summary>
        public string ServiceListStateMessage { get; set; }
    }

    /// <summary>One service of the end-of-setup page.</summary>
    public class EndOfSetupServiceViewModel
    {
        public class StartServiceException : Exception
        {
            public StartServiceException(string message) : base(message) { }
            public StartServiceException(string message, Exception inner) : base(message, inner) { }
        }

        private readonly ServiceController m_Service;
        private readonly bool m_RequiresVerification;

        public EndOfSetupServiceViewModel(WizardViewModel wizard, ServiceController service, bool requiresVerification)
        {
            m_Service = service;
            m_RequiresVerification = requiresVerification;
            StateIcon = EndOfSetupServiceListViewModel.ServiceListStateIconEnum.ServiceStartupInProgress;
        }

        public EndOfSetupServiceListViewModel.ServiceListStateIconEnum StateIcon { get; private set; }

        public string ErrorMessage { get; private set; }

        public ServiceControllerStatus GetServiceStatus()
        {
            m_Service.Refresh();
            return m_Service.Status;
        }

        public void StartService()
        {
            try
            {
                m_Service.Start();
                m_Service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMinutes(5));
            }
            catch (Exception ex)
            {
                SetVerificationFailure(ex.Message);
                throw new StartServiceException(string.Format("Failed to start service {0}", m_Service.ServiceName), ex);
            }
            if (!m_RequiresVerification)
            {
                SetVerificationComplete();
            }
        }

        public bool IsVerificationRequired()
        {
            return m_RequiresVerification;
        }

        public void SetVerificationComplete()
        {
            StateIcon = EndOfSetupServiceListViewModel.ServiceListStateIconEnum.ServiceStarted;
        }

        public void SetVerificationFailure(string message)
        {
            ErrorMessage = message;
            StateIcon = EndOfSetupServiceListViewModel.ServiceListStateIconEnum.ServiceStartupInError;
        }
    }
}

