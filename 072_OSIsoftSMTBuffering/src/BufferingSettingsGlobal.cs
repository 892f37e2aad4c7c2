/*
 * Holds the shared state of a buffering setup wizard and raises property-change notifications for
 * it: service account details, trust details, queue path, drive list and the progress of several
 * background steps. Setting WizardType fills the Panels collection with the page sequence for that
 * wizard. Each panel added is hooked so that a change to its IsCurrentPage flag is mirrored into
 * CurrentPage. SetNextPage, SetPreviousPage and SetCurrentPage move the flag between panels. Every
 * notification is passed to Globals.RunOnUIThread rather than raised inline.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using OSIsoft.PI.Net;
using OSIsoft.SMT.Buffering.Properties;
using OSIsoft.SMT.Buffering.Configuration;
using System.Linq;
using System.Collections.Specialized;

namespace OSIsoft.SMT.Buffering
{
    public class BufferingSettingsGlobal : INotifyPropertyChanged
    {
        #region Enums

        /// <summary>
        /// Finished is an alias with the same value as Success, so the two compare equal. Setting
        /// ConnectionVerificationStatus from Success to Finished therefore raises no notification.
        /// </summary>
        public enum ConnectionVerificationState
        {
            NotStarted,
            Running,
            Error,
            Success,
            Finished = Success
        }

        public enum UpgradeScanState
        {
            /// <summary>
            /// Unknown is the first member, so it is the default value of _upgradeScanStatus until
            /// a value is assigned.
            /// </summary>
            Unknown,
            Started,
            Finished,
            NotStarted,
            Processing
        }

        public enum AddServerStartupState
        {
            /// <summary>
            /// Begin is the first member, so it is the value of _addServerStartupStatus before any
            /// assignment.
            /// </summary>
            Begin,
            GetPIBufssService,
            CheckPIBufssServiceStatus,
            StartPIBufss,
            WaitForPIBufssToRespond,
            CreateTempDirectory,
            ReadExistingBufferConfiguration,
            LoadKnownServersTable,
            GetBufferHealth,
            CheckExistingConfiguration,
            End,
            Failed
        }

        #endregion

        #region Private Fields

        private AddServerStartupState _addServerStartupStatus;
        private string _bufferQueuePath;
        private ConnectionVerificationState _connectionVerificationStatus;
        private PanelItem.Pages _currentPage;
        private ServiceAccountInformation _originalBufferingAccountInformation;
        /// <summary>
        /// Initial value returned by PIBufSSExe until the setter replaces it.
        /// </summary>
        private string _piBufSSExe = @"D:\PIBufss\PIBufss.exe";
        private ServiceToRestart.RestartStatus _serviceRestartStatus;
        private UpgradeScanState _upgradeScanStatus;
        private Globals.Wizards _wizardType;

        #endregion

        #region Public Fields and Properties

        /// <summary>
        /// Panels is created and subscribed to before any page can be added. The WizardType setter
        /// depends on Panels being non-null, and every panel it adds must pass through
        /// Panels_CollectionChanged to be hooked.
        /// </summary>
        public BufferingSettingsGlobal()
        {
            _originalBufferingAccountInformation = new ServiceAccountInformation();
            BufferingAccountInformation = new ServiceAccountInformation();

            // Both account objects start as Unknown. The original is reachable only through a
            // get-only internal property, so replacing the public BufferingAccountInformation does
            // not replace it.
            _originalBufferingAccountInformation.BufferingServiceAccountType = ServiceAccountInformation.AccountType.Unknown;
            BufferingAccountInformation.BufferingServiceAccountType = ServiceAccountInformation.AccountType.Unknown;

            string dummy1;
            string dummy2;
            string clientExePath;
            string tempDir;
            // Only the last two out values feed DefaultTrustInformation; the first two are
            // discarded.
            Trust.GetClientInformation(out dummy1, out dummy2, out clientExePath, out tempDir);
            DefaultTrustInformation = new TrustInformation(clientExePath, tempDir);
            
            Panels = new ObservableCollection<PanelItem>();
            Panels.CollectionChanged += Panels_CollectionChanged;
        }

        public Globals.Wizards WizardType
        {
            get { return _wizardType; }
            set
            {
                _wizardType = value;
                // Pages are appended to Panels, not swapped in, and each assignment adds its own
                // set. CurrentPage is assigned right after the first panel, so it matches the
                // wizard's starting page. Any value not listed adds nothing and leaves CurrentPage
                // as it was.
                switch (value)
                {
                    case Globals.Wizards.UpgradeBufserv:
                        Panels.Add(new PanelItem(PanelItem.Pages.Welcome, true));
                        CurrentPage = PanelItem.Pages.Welcome;
                        Panels.Add(new PanelItem(PanelItem.Pages.DetectedPIServers, false));
                        Panels.Add(new PanelItem(PanelItem.Pages.WindowsSecurity, false));
                        Panels.Add(new PanelItem(PanelItem.Pages.PISecurity, false));
                        Panels.Add(new PanelItem(PanelItem.Pages.BufferingConfiguration, false));
                        Panels.Add(new PanelItem(PanelItem.Pages.ConnectionVerification, false));
                        break;
                    case Globals.Wizards.AddServer: // Add PI Server
                        Panels.Add(new PanelItem(PanelItem.Pages.SelectPIServers, true));
                        CurrentPage = PanelItem.Pages.SelectPIServers;
                        Panels.Add(new PanelItem(PanelItem.Pages.PISecurity, false));
                        Panels.Add(new PanelItem(PanelItem.Pages.ConnectionVerification, false));
                        break;
                    case Globals.Wizards.CheckServer: // Check PI Server
                        Panels.Add(new PanelItem(PanelItem.Pages.PISecurity, true));
                        CurrentPage = PanelItem.Pages.PISecurity;
                        Panels.Add(new PanelItem(PanelItem.Pages.ConnectionVerification, false));
                        break;
                    default:
                        break;
                }
            }
        }
        
        /// <summary>
        /// These collection properties are null until a caller assigns them.
        /// </summary>
        public ConcurrentBag<string> AddServers { get; set; }
        public ConcurrentBag<string> PIClientINIServers { get; set; }

        public string[] AdditionalServicesToMakeDependentOnBuffering { get; set; }

        public PanelItem.Pages CurrentPage
        {
            get { return _currentPage; }
            set
            {
                // Raises a notification only when the value actually changes. This also stops
                // pi_PropertyChanged from raising a notification when it writes back a page that
                // is already current.
                if (_currentPage != value)
                {
                    _currentPage = value;
                    OnPropertyChanged("CurrentPage");
                }
            }
        }

        public AddServerStartupState AddServerStartupStatus
        {
            get { return _addServerStartupStatus; }
            set
            {
                if (value != _addServerStartupStatus)
                {
                    _addServerStartupStatus = value;
                    OnPropertyChanged("AddServerStartupStatus");
                }
            }
        }

        public ConnectionVerificationState ConnectionVerificationStatus
        {
            get { return _connectionVerificationStatus; }
            set
            {
                if (_connectionVerificationStatus != value)
                {
                    _connectionVerificationStatus = value;
                    OnPropertyChanged("ConnectionVerificationStatus");
                }
            }
        }

        public UpgradeScanState UpgradeScanStatus
        {
            get { return _upgradeScanStatus; }
            set
            {
                if (value != _upgradeScanStatus)
                {
                    _upgradeScanStatus = value;
                    OnPropertyChanged("UpgradeScanStatus");
                }
            }
        }

        internal ServiceAccountInformation OriginalBufferingAccountInformation
        {
            get { return _originalBufferingAccountInformation; }
        }

        public ServiceAccountInformation BufferingAccountInformation { get; set; }

        public BufferingConfiguration BufferingConfigurationXml { get; set; }
        
        public ObservableCollection<PanelItem> Panels { get; set; }

        #region OCS Instance

        public TrustInformation DefaultTrustInformation { get; set; }

        public string AccountSid { get; set; }

        #endregion

        public string BufferQueuePath
        {
            get { return _bufferQueuePath; }
            set
            {
                // Unlike CurrentPage, this setter and the PIBufSSExe and ServiceRestartStatus
                // setters raise a notification on every assignment, including when the value is
                // unchanged.
                _bufferQueuePath = value;
                OnPropertyChanged("BufferQueuePath");
            }
        }

        /// <summary>
        /// Stays null until UpdateDriveInfo runs.
        /// </summary>
        public List<DriveInfo> AllFixedDrives { get; set; }

        public ServiceToRestart PIBufSSService { get; set; }

        public string PIBufSSExe
        {
            get { return (_piBufSSExe); }
            set
            {
                _piBufSSExe = value;
                OnPropertyChanged("PIBufSSExe");
            }
        }

        public ServiceToRestart.RestartStatus ServiceRestartStatus
        {
            get { return _serviceRestartStatus; }
            set
            {
                _serviceRestartStatus = value;
                OnPropertyChanged("ServiceRestartStatus");
            }
        }

        public string TempDirectory { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        #region Event Handlers

        private void Panels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled. For any other action, subscriptions stay as they
            // are. The type check skips any item that is not a PanelItem.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var panelItem in e.NewItems)
                {
                    if (panelItem is PanelItem)
                    {
                        var pi = (PanelItem) panelItem;
                        pi.PropertyChanged += pi_PropertyChanged;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var panelItem in e.OldItems)
                {
                    if (panelItem is PanelItem)
                    {
                        var pi = (PanelItem) panelItem;
                        pi.PropertyChanged -= pi_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps CurrentPage in step with the panel flags. When a flag is cleared and no panel is
        /// current, GetCurrentPage returns null and CurrentPage keeps its previous value.
        /// GetCurrentPage takes the first flagged panel, so at most one panel should be flagged at
        /// a time.
        /// </summary>
        private void pi_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsCurrentPage")
            {
                var pi = GetCurrentPage();
                if (pi != null && pi.IsCurrentPage)
                {
                    CurrentPage = pi.Page;
                }
            }
        }

        #endregion
        #region Methods

        public bool ContainsPage(PanelItem.Pages page)
        {
            // True when at least one panel shows the page; an empty Panels gives false.
            return Panels.FirstOrDefault(x => x.Page == page) != null;
        }

        public void SetCurrentPage(PanelItem.Pages page)
        {
            // The field is written directly, not through the setter. Any IsCurrentPage
            // notification from the loop below then finds CurrentPage already equal to the new
            // page, so no further CurrentPage notification is raised.
            _currentPage = page;
            foreach (var panelItem in Panels)
            {
                panelItem.IsCurrentPage = panelItem.Page == page;
            }
        }

        private PanelItem GetCurrentPage()
        {
            return Panels.FirstOrDefault(x => x.IsCurrentPage);
        }
        
        /// <summary>
        /// The current panel's flag is cleared before the next one is set, so GetCurrentPage in
        /// pi_PropertyChanged finds the new panel and not the old one. For example, in the
        /// AddServer wizard with PISecurity current at index 1, index 2 (ConnectionVerification)
        /// becomes current.
        /// </summary>
        public void SetNextPage()
        {
            var currentPanel = GetCurrentPage();
            if (currentPanel == null)
            {
                Globals.WriteMessage(
                    Resources.
                        Buffering_Manager_Upgrade_Add_server_wizard_s_currently_displayed_page_can_not_be_determined___Going_back_to_first_page_, 97, true
                    );
                // No panel is current, so none needs clearing. In the UpgradeBufserv wizard,
                // Welcome sits at index 0, so DetectedPIServers at index 1 is chosen. In the
                // AddServer wizard there is no Welcome page, so index 0 is chosen.
                Panels[FindFirstPageAfterWelcome()].IsCurrentPage = true;
            }
            else
            {
                // The index is looked up by page value. If the same page appears more than once,
                // the first panel with that value is used.
                var currentPageIndex = PageIndexOf(currentPanel.Page);
                currentPanel.IsCurrentPage = false;
                if (currentPageIndex != -1)
                {
                    Panels[currentPageIndex + 1].IsCurrentPage = true;
                }
                else
                {
                    Panels[Panels.Count - 1].IsCurrentPage = true;
                }
            }
        }

        /// <summary>
        /// Returns the index after the first Welcome panel, or 0 when there is none.
        /// </summary>
        private int FindFirstPageAfterWelcome()
        {
            for (var i = 0; i < Panels.Count; i++)
            {
                if (Panels[i].Page == PanelItem.Pages.Welcome)
                {
                    return i + 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Mirrors SetNextPage but steps back one index, and it logs with its own message code.
        /// When the page is not found, it falls back to the first panel instead of the last.
        /// </summary>
        public void SetPreviousPage()
        {
            var currentPanel = GetCurrentPage();
            if (currentPanel == null)
            {
                Globals.WriteMessage(
                    Resources.
                        Buffering_Manager_Upgrade_Add_server_wizard_s_currently_displayed_page_can_not_be_determined___Going_back_to_first_page_, 98, true
                    );
                Panels[FindFirstPageAfterWelcome()].IsCurrentPage = true;
            }
            else
            {
                var currentPageIndex = PageIndexOf(currentPanel.Page);
                currentPanel.IsCurrentPage = false;
                if (currentPageIndex != -1)
                {
                    Panels[currentPageIndex - 1].IsCurrentPage = true;
                }
                else
                {
                    Panels[0].IsCurrentPage = true;
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first matching index, or -1 when no panel shows the page.
        /// </summary>
        public int PageIndexOf(PanelItem.Pages page)
        {
            for (var index = 0; index < Panels.Count; index++)
            {
                var panelItem = Panels[index];
                if (panelItem.Page == page)
                {
                    return index;
                }
            }
            return -1;
        }

        public void UpdateDriveInfo()
        {
            // Each call builds a fresh list. Only drives that report DriveType.Fixed are kept;
            // removable, network and optical drives are left out.
            var drives = DriveInfo.GetDrives();
            AllFixedDrives = new List<DriveInfo>();

            foreach (var drive in drives)
            {
                if (drive.DriveType == DriveType.Fixed)
                {
                    AllFixedDrives.Add(drive);
                }
            }
        }

        /// <summary>
        /// Picks the fixed drive with the most free space. The first drive becomes the best without
        /// its free space being read. Each later drive replaces it only if it has strictly more
        /// free space, so ties keep the earlier drive. For example, C: with 10 GB and D: with 50 GB
        /// gives D:.
        /// </summary>
        public string GetBestBufferLocation()
        {
            UpdateDriveInfo();
            DriveInfo bestDrive = null;
            foreach (var drive in AllFixedDrives)
            {
                if (bestDrive == null)
                {
                    bestDrive = drive;
                }
                else
                {
                    // If reading free space throws, the error is logged and that drive is skipped
                    // while the current best is kept. DriveNotFoundException derives from
                    // IOException, so it must be caught before IOException for its own handler to
                    // run.
                    try
                    {
                        if (bestDrive.TotalFreeSpace < drive.TotalFreeSpace)
                        {
                            bestDrive = drive;
                        }
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        Globals.WriteMessage(ex.Message, 217, false);
                    }
                    catch (DriveNotFoundException ex)
                    {
                        Globals.WriteMessage(ex.Message, 218, false);
                    }
                    catch (IOException ex)
                    {
                        Globals.WriteMessage(ex.Message, 219, false);
                    }
                }
            }

            // With no fixed drives, the default queue path is returned. Otherwise the path is
            // built from the drive's root name.
            return bestDrive == null ? QueuePath.DefaultQueuePath : Globals.GetQueuePathForDrive(bestDrive.Name);
        }

        /// <summary>
        /// Localizable(false) marks the name argument as not for translation, since it must match
        /// the property names that subscribers compare against.
        /// </summary>
        [Localizable(false)]
        protected void OnPropertyChanged(string name)
        {
            Action action = () =>
            {
                // The handler is copied into a local and read when the action runs, not when
                // OnPropertyChanged is called. Copying it means a subscriber that unsubscribes
                // between the null check and the call cannot cause a null invocation.
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            };
            Globals.RunOnUIThread(action);
        }

        #endregion
    }
}
