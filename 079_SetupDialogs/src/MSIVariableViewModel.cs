/*
 * Backs one setup-wizard input row bound to a single MSI variable read from the setup ini. The
 * constructor parses the known-variable name and picks a default value, label, help text and
 * template. It also decides whether the row is hidden, optional, greyed or flagged for Next-button
 * verification, and some cases run an immediate conflict check that can shut the wizard down.
 * Edits to Value, ValueList or ValueIndex restart a 400 ms timer whose tick revalidates every row
 * in the parent list, because one row's value can change another's validity. Validation combines
 * this row's own checks with the parent's cross-row validator, and each property notification is
 * passed to the wizard to run on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace SetupDialogs
{
    /// <summary>
    /// View model for one row. The parent list holds all rows, supplies the cross-row validator and
    /// refreshes the wizard buttons, while the wizard supplies UI-thread dispatch, shutdown and the
    /// main window.
    /// </summary>
    public class MSIVariableViewModel: INotifyPropertyChanged
    {
        /// <summary>
        /// Owning list: its MSIVariableList is walked on every revalidation, and its
        /// ValidateMSIVariable and RefreshWizardButtons are called from RefreshIsValid and the
        /// IsValid setter.
        /// </summary>
        private MSIVariableListViewModel m_Parent;
        /// <summary>
        /// Debounce timer: each edit restarts it, and the tick after a 400 ms pause revalidates all
        /// rows and then stops the timer, so it fires once per burst of edits.
        /// </summary>
        private DispatcherTimer m_ValidationTimer = new DispatcherTimer();
        /// <summary>
        /// True when the row is not shown; set per variable in the constructor, mostly when an
        /// existing installation, the ini or the registry already fixes the value.
        /// </summary>
        private bool m_HideMSIVariable = false;
        private bool m_IsOptional = false;
        /// <summary>
        /// Overwritten by Enum.TryParse in the constructor, which writes zero on failure just
        /// before the wizard is shut down.
        /// </summary>
        private KnownVariable m_KnownMSIVariable = KnownVariable.pihome;
        private WizardViewModel m_Wizard;
        private VariableData m_VariableData;
        private DisplayDetails m_DisplayDetails;
        /// <summary>
        /// Null until first validated; the IsValid getter treats null as not yet computed and runs
        /// RefreshIsValid lazily.
        /// </summary>
        private bool? m_IsValid = null;
        /// <summary>
        /// Affects only IsValidView: a valid row with this flag reports
        /// RequiresNextButtonValidation instead of Valid.
        /// </summary>
        private bool m_RequiresVerificationWhenNextButtonClicked = false;
        /// <summary>
        /// Holds the other installation directories this row's path must not overlap; filled only
        /// by the pihome, pihome64 and pi3installationpath cases.
        /// </summary>
        private ExistingInstallationDirectoriesConflictHelper m_ExistingInstallationDirectoriesConflictHelper;
        /// <summary>
        /// Cleared only for pi3archivepath when an installation already exists.
        /// </summary>
        private bool m_IsEnabled = true;
        /// <summary>
        /// Created lazily by BrowseButtonCommand.
        /// </summary>
        private RelayCommand m_BrowseButtonCommand = null;

        public MSIVariableViewModel(VariableData setupinidetails, MSIVariableListViewModel parent, WizardViewModel wizard)
        {
            // Set first so the error area starts collapsed even if Error is never assigned.
            ErrorVisibility = System.Windows.Visibility.Collapsed;
            m_VariableData = setupinidetails;
            m_Parent = parent;
            m_Wizard = wizard;
            m_ValidationTimer.Tick += ValidationTimer_Tick;
            m_ValidationTimer.Interval = new TimeSpan(0, 0, 0, 0, 400);
            // Created before the switch because several cases add directories to it and then run a
            // startup Validate, which reads Value from m_DisplayDetails; that is why each Validate
            // call comes after m_DisplayDetails is assigned.
            m_ExistingInstallationDirectoriesConflictHelper = new ExistingInstallationDirectoriesConflictHelper(this);

            try
            {
                // The enum names are lowercase and VariableData lowercases KnownVariableName, so
                // ini text in any case matches; TryParse also accepts numeric text, so a number
                // naming no member reaches the default branch.
                if (Enum.TryParse<KnownVariable>(m_VariableData.KnownVariableName, out m_KnownMSIVariable))
                {
                    switch (m_KnownMSIVariable)
                    {
                        case KnownVariable.pihome:
                            // Existing registry and Data Archive directories are recorded only
                            // when non-null, since Add skips null paths.
                            m_ExistingInstallationDirectoriesConflictHelper.Add("PIHOME64", RegistryHelper.GetPIHOME64NoBackSlash());
                            m_ExistingInstallationDirectoriesConflictHelper.Add("Data Archive", DataArchive.Directories.GetPIServerDirectoryNoBackSlash());
                            // Hidden when the setup ini already supplies PIHOME; that existing
                            // value is then used as-is and checked at once for overlap.
                            m_HideMSIVariable = SetupIniHelper.GetPIHOMENoBackSlash() != null ? true : false;
                            // With no ini value, the default is a PIPC folder under
                            // Wow.ProgramFilesx86().
                            string PIHOME = m_HideMSIVariable ? SetupIniHelper.GetPIHOMENoBackSlash() : Path.Combine(Wow.ProgramFilesx86(), "PIPC");
                            Logger.LogMessage(string.Format("Setting default PIHOME directory to \"{0}\"", PIHOME));
                            m_DisplayDetails = new DisplayDetails(
                                name: "PIHOME",
                                value: PIHOME,
                                details: "PIHOME is the root installation directory under which most 32-bit client applications from OSIsoft are installed.",
                                datatemplateview: DataView.SelectFolderTemplate);
                            // A startup conflict throws ValidationException, caught at the end of
                            // the constructor and turned into a wizard shutdown.
                            if (m_HideMSIVariable == true)
                            {
                                m_ExistingInstallationDirectoriesConflictHelper.Validate(isStartupCheck: true);
                            }
                            break;
                        // Mirrors the pihome case: the existing PIHOME comes from the ini,
                        // PIHOME64 is hidden when the registry has it, and the default uses
                        // Wow.ProgramFiles().
                        case KnownVariable.pihome64:
                            m_ExistingInstallationDirectoriesConflictHelper.Add("PIHOME", SetupIniHelper.GetPIHOMENoBackSlash());
                            m_ExistingInstallationDirectoriesConflictHelper.Add("Data Archive", DataArchive.Directories.GetPIServerDirectoryNoBackSlash());
                            m_HideMSIVariable = RegistryHelper.GetPIHOME64NoBackSlash() != null ? true : false;
                            string PIHOME64 = m_HideMSIVariable ? RegistryHelper.GetPIHOME64NoBackSlash() : Path.Combine(Wow.ProgramFiles(), "PIPC");
                            m_DisplayDetails = new DisplayDetails(
                                name: "PIHOME64",
                                value: PIHOME64,
                                details: "PIHOME64 is the root installation directory under which most 64-bit client applications from OSIsoft are installed.",
                                datatemplateview: DataView.SelectFolderTemplate);
                            if (m_HideMSIVariable == true)
                            {
                                m_ExistingInstallationDirectoriesConflictHelper.Validate(isStartupCheck: true);
                            }
                            break;
                        case KnownVariable.pi3installationpath:
                            {
                                m_ExistingInstallationDirectoriesConflictHelper.Add("PIHOME", SetupIniHelper.GetPIHOMENoBackSlash());
                                m_ExistingInstallationDirectoriesConflictHelper.Add("PIHOME64", RegistryHelper.GetPIHOME64NoBackSlash());
                                // Hidden when the Data Archive is already installed; the existing
                                // server directory then becomes the value and is checked for
                                // overlap with PIHOME and PIHOME64.
                                m_HideMSIVariable = DataArchive.InstallationState.IsDataArchiveInstalled();

                                // Null for a fresh install, so the row starts with no folder.
                                string defaultDirectory = DataArchive.InstallationState.IsDataArchiveInstalled() ? DataArchive.Directories.GetPIServerDirectoryNoBackSlash() : null;

                                m_DisplayDetails = new DisplayDetails(
                                    name: "Data Archive",
                                    value: defaultDirectory,
                                    details: DataArchive.Help.HelpStringForInstallationPath,
                                    datatemplateview: DataView.SelectFolderTemplate);
                                if (m_HideMSIVariable == true)
                                {
                                    m_ExistingInstallationDirectoriesConflictHelper.Validate(isStartupCheck: true);
                                }
                                break;
                            }
                        // Shown only when the Data Archive is already installed, and always
                        // flagged for verification when Next is clicked.
                        case KnownVariable.pi3offlinebackupdir:
                            // When hidden, m_DisplayDetails stays the default struct, so Value and
                            // DisplayName are null.
                            m_HideMSIVariable = !DataArchive.InstallationState.IsDataArchiveInstalled();
                            m_RequiresVerificationWhenNextButtonClicked = true;
                            if (m_HideMSIVariable == false)
                            {
                                // Default is a folder named RollBackFiles_ plus the setup kit
                                // version under the existing server directory, ending in a
                                // backslash.
                                m_DisplayDetails = new DisplayDetails(
                                    name: "",
                                    value: Path.Combine(DataArchive.Directories.GetPIServerDirectoryWithBackSlash(), "RollBackFiles_" + DataArchive.Versioning.GetSetupKitVersion().ToString() + @"\"),
                                    details: DataArchive.Help.HelpStringForOfflineBackupDirectory,
                                    datatemplateview: DataView.SelectFolderTemplate);
                            }
                            break;
                        case KnownVariable.defaultpiserver:
                            {
                                // Hidden when RegistryHelper.DoesPISDK10KeyAlreadyExist is true or
                                // the kit is a Data Archive kit; m_IsOptional is never set here,
                                // so a shown row must not be blank.
                                bool fHidePIServerVariable = RegistryHelper.DoesPISDK10KeyAlreadyExist() || DataArchive.SetupKit.DoesSetupIniCorrespondToPiDataArchiveKit();
                                m_HideMSIVariable = fHidePIServerVariable;
                                if (fHidePIServerVariable == false)
                                {
                                    m_DisplayDetails = new DisplayDetails(
                                name: "Default Data server",
                                value: string.Empty,
                                        details: "Please specify the network path of the default PI Data server. For example: mydataserver.mycompany.com. A \"PI Data server\" is a computer where the PI Data Archive is installed. If the network path corresponds to a server in a collective, the collective will become the default.",
                                datatemplateview: DataView.TextBoxTemplate);
                                }
                            }
                            break;
                        case KnownVariable.defaultafserver:
                            if (AFHelper.HideAFServerVariable() == true)
                            {
                                m_HideMSIVariable = true;
                            }
                            else
                            {
                                // Optional for other kits, but required and verified on Next for a
                                // Data Archive kit.
                                bool fAFServerOptional = !DataArchive.SetupKit.DoesSetupIniCorrespondToPiDataArchiveKit();
                                m_IsOptional = fAFServerOptional;
                                m_RequiresVerificationWhenNextButtonClicked = DataArchive.SetupKit.DoesSetupIniCorrespondToPiDataArchiveKit();
                                // Default value is the configured AF server name if non-empty,
                                // else this machine's name when the AF service already exists,
                                // else empty.
                                m_DisplayDetails = new DisplayDetails(
                                    name: "Default Asset server",
                                    value: AFHelper.GetDefaultAFServerName() != string.Empty ? AFHelper.GetDefaultAFServerName() : (AFHelper.DoesAFAppsServiceAlreadyExist() ? System.Environment.MachineName : string.Empty),
                                    details: fAFServerOptional ? AFHelper.HelpStringAFServerOptional : AFHelper.HelpStringAFServerRequired,
                                    datatemplateview: DataView.TextBoxTemplate);
                            }
                            break;
                        case KnownVariable.pi3license:
                            // Hidden when no new license is required or recommended.
                            if (DataArchive.Licensing.IsNewLicenseRequiredOrRecommendedForInstallation() == false)
                            {
                                m_HideMSIVariable = true;
                            }
                            else
                            {
                                // The browse button for this variable opens a file dialog but
                                // stores only the folder of the chosen file.
                                string defaultDirectory = DataArchive.InstallationState.IsDataArchiveInstalled() ?
                                    DataArchive.Directories.GetDatDirectory() :
                                    PathHelper.GetWizardPath();

                                m_DisplayDetails = new DisplayDetails(
                                    name: "",
                                    value: defaultDirectory,
                                    details: DataArchive.Help.HelpStringForLicenseFilePath,
                                    datatemplateview: DataView.SelectFolderTemplate);
                            }
                            break;
                        case KnownVariable.pi3archivepath:
                            // Both archive rows hide together once both archive directories are
                            // defined.
                            if (DataArchive.Archives.AreBothFutureAndHistoricalArchiveDirectoriesDefined() == true)
                            {
                                // Hide MSI Variable
                                m_HideMSIVariable = true;
                            }
                            else
                            {
                                // Make it gray when doing an upgrade
                                m_IsEnabled = !DataArchive.InstallationState.IsDataArchiveInstalled();

                                m_DisplayDetails = new DisplayDetails(
                                    name: "Historical Archives",
                                    value: null,
                                    details: DataArchive.Help.HelpStringForHistoricalArchivePath,
                                    datatemplateview: DataView.SelectFolderTemplate);
                            }
                            break;
                        case KnownVariable.pi3futurearchivepath:
                            if (DataArchive.Archives.AreBothFutureAndHistoricalArchiveDirectoriesDefined() == true)
                            {
                                // Hide MSI Variable
                                m_HideMSIVariable = true;
                            }
                            else
                            {
                                m_DisplayDetails = new DisplayDetails(
                                    name: "Future Archives",
                                    value: null,
                                    details: DataArchive.Help.HelpStringForFutureArchivePath,
                                    datatemplateview: DataView.SelectFolderTemplate);
                            }
                            break;
                        case KnownVariable.pi3eventqueuepath:
                            // The event queue row shows only for a fresh install.
                            if (DataArchive.InstallationState.IsDataArchiveInstalled() == true)
                            {
                                // Hide MSI Variable
                                m_HideMSIVariable = true;
                            }
                            else
                            {
                                m_DisplayDetails = new DisplayDetails(
                                    name: "Event Queues",
                                    value: null,
                                    details: DataArchive.Help.HelpStringForQueuePath,
                                    datatemplateview: DataView.SelectFolderTemplate);
                            }
                            break;
                        // The directory rows below are never hidden by this constructor.
                        case KnownVariable.pidirectoryname:
                            m_DisplayDetails = new DisplayDetails(
                                    name: "Directory Name",
                                    value: null,
                                    details: "Choose a PI System Directory to join or select \"<Configure Later>\" to configure at a later time. If this computer is not joined to a domain, the dropdown list will be empty. Similarly, if you run this installation as a local account instead of as a domain account, the dropdown list will be empty.",
                                    datatemplateview: DataView.DropDownListTemplate);
                            break;
                        case KnownVariable.pidirectoryurl:
                            m_DisplayDetails = new DisplayDetails(
                                    name: "Directory URL",
                                    value: string.Empty,
                                    details: "Enter the URL of the PI System Directory. Examples include computername.domain.com or computername.domain.com:port. If the preview URL does not match the expected URL, start typing with \"https:\" so that the exact URL that you type is honored.",
                                    datatemplateview: DataView.TextBoxTemplate);
                            break;
                        // The credential and update-settings rows use placeholder text and get no
                        // checks of their own in RefreshIsValidInternal.
                        case KnownVariable.initializeascredentialstoreentry:
                            m_DisplayDetails = new DisplayDetails(
                                    name: "none: this is hidden",
                                    value: string.Empty,
                                    details: "none: this is hidden.",
                                    datatemplateview: DataView.TextBoxTemplate);
                            break;
                        case KnownVariable.publishascredentialstoreentry:
                            m_DisplayDetails = new DisplayDetails(
                                    name: "none: this is hidden",
                                    value: string.Empty,
                                    details: "none: this is hidden.",
                                    datatemplateview: DataView.TextBoxTemplate);
                            break;
                        case KnownVariable.pidirectoryupdatesettings:
                            m_DisplayDetails = new DisplayDetails(
                                    name: "none: this is hidden",
                                    value: string.Empty,
                                    details: "none: this is hidden.",
                                    datatemplateview: DataView.TextBoxTemplate);
                            break;
                        // Reached for a parsed value with no case of its own; the wizard is shut
                        // down with the invalid-variable exit code.
                        default:
                            m_Wizard.Shutdown(ShutdownExitCode.ErrorInvalidMSIVariableSpecifiedInIniFile, "Error. MSI variable key: " + m_VariableData.KnownVariableName + " is in the known variable enumeration, but it is not implemented. Terminating wizard.");
                            break;
                    }
                }
                else
                {
                    m_Wizard.Shutdown(ShutdownExitCode.ErrorInvalidMSIVariableSpecifiedInIniFile, "Error. Unknown MSI variable key: " + m_VariableData.KnownVariableName + ". Terminating wizard.");
                }
            }
            catch(ValidationException e)
            {
                // Here only the startup overlap checks throw ValidationException; the message
                // names both conflicting paths.
                wizard.Shutdown(ShutdownExitCode.ErrorInvalidInstallationDirectory, e.Message);
            }
        }

        /// <summary>
        /// Raised only by the Value setter when the text actually changes, not by ValueList or
        /// ValueIndex.
        /// </summary>
        public event EventHandler ValueChanged;
        private void OnValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        #region Browse Button

        /// <summary>
        /// Built on first access; its can-execute predicate is IsBrowseButtonEnabled.
        /// </summary>
        public ICommand BrowseButtonCommand
        {
            get
            {
                if (m_BrowseButtonCommand == null)
                {
                    m_BrowseButtonCommand = new RelayCommand(
                        () => this.BrowseButtonClick(),
                        () => this.IsBrowseButtonEnabled
                    );
                }
                return m_BrowseButtonCommand;
            }
        }

        /// <summary>
        /// Walks up from path until an existing folder is found, to seed the browse dialog.
        /// Example: for C:\PIPC\new\sub where only C:\PIPC exists, it returns C:\PIPC. At a root,
        /// whose parent is null, or for null or empty input, the exception is caught and an empty
        /// string is returned.
        /// </summary>
        private string GetFolderPathThatExists(string path)
        {
            if (Directory.Exists(path))
            {
                return path;
            }

            try
            {
                return GetFolderPathThatExists(Directory.GetParent(path).ToString());
            }
            catch(Exception)
            {
                return String.Empty;
            }
        }

        private void BrowseButtonClick()
        {
            // Repeats the can-execute check in case the method is reached without going through
            // the command.
            if (this.IsBrowseButtonEnabled == false)
            {
                return;
            }

            if (m_KnownMSIVariable == KnownVariable.pi3license)
            {
                // Saved before the dialog so it can be restored afterwards.
                string currentDir = System.Environment.CurrentDirectory;
                var dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.InitialDirectory = GetFolderPathThatExists(m_DisplayDetails.Value); ;
                dlg.Multiselect = false;
                dlg.Title = m_DisplayDetails.Details;
                // The filter allows only files named pilicense.dat.
                dlg.Filter = "PI3 License File|pilicense.dat";
                bool? result = dlg.ShowDialog(m_Wizard.GetMainWindow());
                if (result == true)
                {
                    // dlg.ShowDialog changes the current directory, so restore it.
                    System.Environment.CurrentDirectory = currentDir;
                    // Stores the folder with a trailing separator, e.g. choosing
                    // C:\lic\pilicense.dat gives C:\lic\.
                    Value = Path.GetDirectoryName(dlg.FileName) + Path.DirectorySeparatorChar;

                    // a value in one MSIVariableViewModel may change validity in another, so refresh the isvalid value in all variables.
                    foreach (var mvm in m_Parent.MSIVariableList)
                    {
                        // Runs immediately instead of waiting for the timer that the Value setter
                        // has just restarted.
                        mvm.RefreshIsValid();
                    }
                }
            }
            else
            {
                // Other variables pick a folder with the Windows Forms dialog, starting at the
                // nearest existing ancestor of the current value.
                var dlg = new System.Windows.Forms.FolderBrowserDialog();
                dlg.SelectedPath = GetFolderPathThatExists(m_DisplayDetails.Value);
                dlg.ShowNewFolderButton = true;
                dlg.Description = string.Format("Select a folder path.");

                // Attach the main wizard window as the owner for the dialog.
                if (dlg.ShowDialog(new Wpf32Window(m_Wizard.GetMainWindow())) == System.Windows.Forms.DialogResult.OK)
                {
                    // Choosing the current value again raises nothing and restarts no timer, but
                    // the loop below still revalidates every row.
                    Value = dlg.SelectedPath;

                    // a value in one MSIVariableViewModel may change validity in another, so refresh the isvalid value in all variables.
                    foreach (var mvm in m_Parent.MSIVariableList)
                    {
                        mvm.RefreshIsValid();
                    }
                }
            }
        }

        /// <summary>
        /// Always true, so the command never disables the button.
        /// </summary>
        private bool IsBrowseButtonEnabled
        {
            get
            {
                return true;
            }
        }
        #endregion

        public string KnownVariableName { get { return m_VariableData.KnownVariableName; } }

        public string MSIVariableName { get { return m_VariableData.MSIVariableName; } }

        public string MSIName { get { return m_VariableData.MSIName; } }

        public InstallationTypeEnum InstallationType { get { return m_VariableData.InstallationType; } }

        /// <summary>
        /// Automation ids are built from the lowercased known name, e.g. pihome_Button and
        /// pihome_Error.
        /// </summary>
        public string ButtonAutomationId { get { return m_VariableData.KnownVariableName + "_Button"; } }
        public string ErrorAutomationId { get { return m_VariableData.KnownVariableName + "_Error"; } }

        /// <summary>
        /// Reflects the constructor's decision only; nothing later in this class changes it.
        /// </summary>
        public bool IsHidden { get { return m_HideMSIVariable; } }

        /// <summary>
        /// Runs on the dispatcher thread that created the timer; it revalidates every row and then
        /// stops the timer, so it fires once per pause in editing.
        /// </summary>
        private void ValidationTimer_Tick(object sender, EventArgs e)
        {
            lock (m_ValidationTimer)
            {
                // a value in one MSIVariableViewModel may change validity in another, so refresh the isvalid value in all variables.
                foreach (var mvm in m_Parent.MSIVariableList)
                {
                    mvm.RefreshIsValid();
                }

                m_ValidationTimer.Stop();
            }
        }

        /// <summary>
        /// Stop followed by Start resets the interval, so repeated calls within 400 ms keep
        /// postponing the tick.
        /// </summary>
        public void RestartValidationTimer()
        {
            lock (m_ValidationTimer)
            {
                m_ValidationTimer.Stop();
                m_ValidationTimer.Start();
            }
        }

        /// <summary>
        /// Computes this row's validity under a wait cursor. The parent validator is always
        /// consulted and told whether the row's own checks passed, but its message is used only
        /// when the own checks found nothing, so the own error takes priority.
        /// </summary>
        public void RefreshIsValid()
        {
            using( new CursorHelper(m_Wizard))
            {
                string error = RefreshIsValidInternal();
                string errorFromParentValidator = m_Parent.ValidateMSIVariable(isValidAlready: String.IsNullOrEmpty(error), msiVariable: this);
                if (String.IsNullOrEmpty(error) == false)
                {
                    IsValid = false;
                    Error = error;
                }
                else if(String.IsNullOrEmpty(errorFromParentValidator) == false)
                {
                    IsValid = false;
                    Error = errorFromParentValidator;
                }
                else
                {
                    IsValid = true;
                    Error = null;
                }
            }
        }

        /// <summary>
        /// Returns an error message or null. Server rows check only for blank text;
        /// installation-directory rows check path validity, the Program Files roots and overlap
        /// with existing installations; other variables have no checks of their own.
        /// </summary>
        private string RefreshIsValidInternal()
        {
            // Both server rows are required unless m_IsOptional was set, which only the default AF
            // server case does.
            if (m_KnownMSIVariable == KnownVariable.defaultpiserver || m_KnownMSIVariable == KnownVariable.defaultafserver)
            {
                if (!m_IsOptional && string.IsNullOrWhiteSpace(m_DisplayDetails.Value))
                {
                    // The message wraps the display name in quotes, e.g. "Default Asset server"
                    // cannot be blank or white space.
                    return string.Format(@"""" + m_DisplayDetails.DisaplayName + @""" cannot be blank or white space.");
                }
            }
            else if (IsKnownVariableType(KnownVariableType.InstallationDirectory) ||
                     IsKnownVariableType(KnownVariableType.PI3InstallationDirectory) ||
                     IsKnownVariableType(KnownVariableType.PI3OfflineBackupDirectory))
            {
                // Reached for pihome, pihome64, pi3installationpath and pi3offlinebackupdir, whose
                // codes carry the 0x100, 0x800 or 0x2000 type bits.
                if (PathHelper.IsValidPathForInstallation(this.Value) == false)
                {
                    return "The path is not valid.";
                }

                // The long form of the path is what both Program Files comparisons use.
                string longpath = PathHelper.GetLongPathName(Value);
                if (PathHelper.ArePathsIdentical(longpath, Wow.ProgramFiles()))
                {
                    return "The installation path cannot be directly in the Program Files directory. Either specify a subdirectory to Program Files or a completely different path";
                }
                else if (Wow.Is64BitOperatingSystem && PathHelper.ArePathsIdentical(longpath, Wow.ProgramFilesx86()))
                {
                    // On a 64-bit system the x86 Program Files root is refused as well.
                    return "The installation path cannot be directly in the Program Files directory. Either specify a subdirectory to Program Files or a completely different path";
                }

                // Any overlap is reported with the non-startup message, which names the
                // conflicting variables but not the paths.
                try
                {
                    // Check to see if any paths conflict             
                    m_ExistingInstallationDirectoriesConflictHelper.Validate(isStartupCheck: false);
                }
                catch(ValidationException e)
                {
                    return e.Message;
                }
            }

            return null;
        }

        /// <summary>
        /// Reading this before validation has run calls RefreshIsValid, which assigns through the
        /// setter. The setter notifies and refreshes the wizard buttons only when the value
        /// actually changes, including the first change from null.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (m_IsValid.HasValue == false)
                {
                    RefreshIsValid();
                }

                return m_IsValid.Value;
            }
            set
            {
                bool? previousvalue = m_IsValid;
                m_IsValid = value;
                if (previousvalue != m_IsValid)
                {
                    OnPropertyChanged("IsValid");
                    OnPropertyChanged("IsValidView");
                    m_Parent.RefreshWizardButtons();
                }
            }
        }

        /// <summary>
        /// Invalid takes priority over the Next-button flag; e.g. a blank required AF server on a
        /// Data Archive kit shows Invalid, and RequiresNextButtonValidation once it passes
        /// validation.
        /// </summary>
        public IsValidViewEnum IsValidView
        {
            get
            {
                if (!IsValid)
                {
                    return IsValidViewEnum.Invalid;
                }
                if (m_RequiresVerificationWhenNextButtonClicked)
                {
                    return IsValidViewEnum.RequiresNextButtonValidation;
                }
                return IsValidViewEnum.Valid;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return m_IsEnabled;
            }
        }

        /// <summary>
        /// Used for the label and in validation messages; optional rows get an " (optional)"
        /// suffix.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return m_IsOptional ? m_DisplayDetails.DisaplayName + " (optional)" : m_DisplayDetails.DisaplayName;
            }
        }


        public enum InstallationTypeEnum
        {
            NewInstall = 0,
            Upgrade
        }

        /// <summary>
        /// Row identity from the setup ini; each string argument must be non-null because Trim is
        /// called on it.
        /// </summary>
        public struct VariableData
        {
            public VariableData(string msiname, string knownvariablename, string msivariablename, InstallationTypeEnum type)
            {
                // Both names are lowercased for matching, while MSIVariableName keeps its case
                // after trimming.
                MSIName = msiname.Trim().ToLowerInvariant();
                KnownVariableName = knownvariablename.Trim().ToLowerInvariant();
                MSIVariableName = msivariablename.Trim();
                InstallationType = type;
            }

            public string MSIName;
            public string KnownVariableName;
            public string MSIVariableName;
            public InstallationTypeEnum InstallationType;
        }

        public KnownVariable KnownMSIVariable
        {
            get
            {
                return m_KnownMSIVariable;
            }
        }

        /// <summary>
        /// Tests the variable's type bits. Example: pi3archivepath is 0x1007, and 0x1007 &amp;
        /// 0x1000 (PI3DataDirectory) is non-zero, so it counts as a data directory, while 0x1007
        /// &amp; 0x100 is zero.
        /// </summary>
        public bool IsKnownVariableType(KnownVariableType type)
        {
            return ((int)m_KnownMSIVariable & (int)type) != 0;
        }

        /// <summary>
        /// Each value ORs a type bit from KnownVariableType with a distinct low index from 0x1 to
        /// 0xF. The index stays below 0x100 and never overlaps a type bit, so members sharing a
        /// type bit differ only by their index.
        /// </summary>
        [Flags]
        public enum KnownVariable
        {
            pihome = 0x100 | 0x001,
            pihome64 = 0x100 | 0x002,
            defaultpiserver = 0x200 | 0x003,
            defaultafserver = 0x200 | 0x004,
            pi3license = 0x400 | 0x005,
            pi3installationpath = 0x800 | 0x006,            // Data Archive "installation path"
            pi3archivepath = 0x1000 | 0x007,                // Historical Archive path
            pi3futurearchivepath = 0x1000 | 0x008,          // Future Archive path
            pi3eventqueuepath = 0x1000 | 0x009,             // Queue directory
            pi3offlinebackupdir = 0x2000 | 0x00A,           // offline backups path
            pidirectoryname = 0x4000 | 0x00B,               // PI System Directory Name
            pidirectoryurl = 0x8000 | 0x00C,                // PI System Directory URL
            initializeascredentialstoreentry = 0x10000 | 0x000D,   // Credential Key
            publishascredentialstoreentry = 0x10000 | 0x000E,      // Credential Key
            pidirectoryupdatesettings = 0x20000 | 0x000F,          // PI System Directory Update settings
        }

        /// <summary>
        /// Single-bit categories matched against KnownVariable by IsKnownVariableType.
        /// </summary>
        [Flags]
        public enum KnownVariableType
        {
            InstallationDirectory = 0x100,
            DefaultServer = 0x200,
            PI3License = 0x400,
            PI3InstallationDirectory = 0x800,
            PI3DataDirectory = 0x1000,
            PI3OfflineBackupDirectory = 0x2000,
            PIDirectoryName = 0x4000,
            PIDirectoryUrl = 0x8000,
            PIDirectoryCredentialStoreEntry = 0x10000,
            PIDirectoryUpdateSettings = 0x20000
        }

        public enum DataView
        {
            SelectFolderTemplate = 0,
            TextBoxTemplate,
            DropDownListTemplate
        }

        /// <summary>
        /// Mutable struct held in the m_DisplayDetails field; the property setters change that
        /// field in place, so any copy taken earlier would not see later edits.
        /// </summary>
        public struct DisplayDetails
        {
            /// <summary>
            /// Error always starts null, and the list and index default to null and zero.
            /// </summary>
            public DisplayDetails(string name, string value, string details, DataView datatemplateview, List<string> valueList = null, int valueIndex = default(int))
            {
                DisaplayName = name;
                Value = value;
                Details = details;
                DataTemplateView = datatemplateview;
                Error = null;
                ValueList = valueList;
                ValueIndex = valueIndex;
            }

            public string DisaplayName;
            public string Value;
            public List<string> ValueList;
            public int ValueIndex;
            public string Details;
            public DataView DataTemplateView;
            public string Error;
        }

        /// <summary>
        /// Assigning a different message toggles ErrorVisibility, which is Visible only for
        /// non-blank text, and notifies both properties.
        /// </summary>
        public string Error
        {
            get
            {
                return m_DisplayDetails.Error;
            }
            set
            {
                if (value != m_DisplayDetails.Error)
                {
                    m_DisplayDetails.Error = value;
                    if (string.IsNullOrWhiteSpace(m_DisplayDetails.Error))
                    {
                        ErrorVisibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        ErrorVisibility = System.Windows.Visibility.Visible;
                    }

                    OnPropertyChanged("Error");
                    OnPropertyChanged("ErrorVisibility");
                }
            }
        }

        /// <summary>
        /// Has no change notification of its own; the Error setter raises it.
        /// </summary>
        public System.Windows.Visibility ErrorVisibility { get; set; }

        public string Details
        {
            get
            {
                return m_DisplayDetails.Details;
            }
        }

        /// <summary>
        /// Changing the text notifies bindings, raises ValueChanged and restarts the debounce
        /// timer, so validation follows 400 ms after the last change.
        /// </summary>
        public string Value
        {
            get
            {
                return m_DisplayDetails.Value;
            }
            set
            {
                if (m_DisplayDetails.Value != value)
                {
                    m_DisplayDetails.Value = value;
                    OnPropertyChanged("Value");

                    OnValueChanged();
                    RestartValidationTimer();
                }
            }
        }

        /// <summary>
        /// Compared by reference, so replacing the list with an equal one still notifies and
        /// restarts validation.
        /// </summary>
        public List<string> ValueList
        {
            get
            {
                return m_DisplayDetails.ValueList;
            }
            set
            {
                if (m_DisplayDetails.ValueList != value)
                {
                    m_DisplayDetails.ValueList = value;
                    OnPropertyChanged("ValueList");
                    RestartValidationTimer();
                }
            }
        }

        /// <summary>
        /// Restarts validation but does not raise ValueChanged.
        /// </summary>
        public int ValueIndex
        {
            get
            {
                return m_DisplayDetails.ValueIndex;
            }
            set
            {
                if (m_DisplayDetails.ValueIndex != value)
                {
                    m_DisplayDetails.ValueIndex = value;
                    OnPropertyChanged("ValueIndex");
                    RestartValidationTimer();
                }
            }
        }

        public DataView DataTemplateView
        {
            get
            {
                return m_DisplayDetails.DataTemplateView;
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Wraps the event in a delegate and hands it to m_Wizard.RunOnUIThread rather than raising
        /// it directly.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            Action FireEvent = delegate ()
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            };
            m_Wizard.RunOnUIThread(FireEvent);
        }
        #endregion

        /// <summary>
        /// Collects named existing installation directories and throws ValidationException when the
        /// owner's current Value overlaps any of them.
        /// </summary>
        internal class ExistingInstallationDirectoriesConflictHelper
        {
            internal ExistingInstallationDirectoriesConflictHelper(MSIVariableViewModel parent)
            {
                m_Parent = parent;
            }

            /// <summary>
            /// Null paths are skipped; each display name can be added once, since Dictionary.Add
            /// throws on a duplicate key.
            /// </summary>
            internal void Add(string displayName, string directoryPath)
            {
                if (directoryPath != null)
                {
                    m_ExistingDirectories.Add(displayName, PathHelper.GetLongPathName(directoryPath));
                }
            }

            /// <summary>
            /// Reads the owner's Value at call time, so it must run after that Value is set. The
            /// first conflict found ends the loop; the startup message includes both paths and asks
            /// for the problem to be fixed before the kit is run.
            /// </summary>
            internal void Validate(bool isStartupCheck)
            {
                string path = PathHelper.GetLongPathName(m_Parent.Value);
                foreach (var item in m_ExistingDirectories)
                {
                    if (PathHelper.DoDirectoryPathsConflict(path, item.Value) == true)
                    {
                        if (isStartupCheck)
                        {
                            throw new ValidationException(String.Format("The {0} path ({1}) conflicts with the {2} path ({3}) from existing installations. The {0} and {2} paths cannot coincide; nor can they be subdirectories of each other. Please fix this problem before running this setup kit.", m_Parent.DisplayName, path, item.Key, item.Value));
                        }
                        else
                        {
                            throw new ValidationException(String.Format("The {0} path conflicts with the {1} path from an existing installation. The {0} and {1} paths cannot coincide; nor can they be subdirectories of each other.", m_Parent.DisplayName, item.Key));
                        }
                    }
                }
            }

            private MSIVariableViewModel m_Parent;
            /// <summary>
            /// Maps each display name to the long path of an existing directory.
            /// </summary>
            private Dictionary<string, string> m_ExistingDirectories = new Dictionary<string, string>();
        }

    }

}
