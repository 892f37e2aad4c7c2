using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UI.Properties;

#pragma warning disable 1591

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A dialog to search for a list of analyses  
    /// </summary>
    public class AnalysisSearchDialog : AFDialogForm
    {
        /// <summary>
        /// The filter and limit defaults are the fallback when no value is saved for the user, and
        /// Restore Defaults puts them back. The designer also starts txtMaximumQueryCount at 1000,
        /// which matches kDefaultMaximumQueryCount.
        /// </summary>
        private static string kDefaultNameFilter = String.Empty;
        private const int kDefaultMaximumQueryCount = 1000;  // hardcoding

        /// <summary>
        /// These are the value names under RegistryKey. InitializeShowDialog reads them, and
        /// EndShowDialog writes them only when the dialog closes with OK.
        /// </summary>
        private const string ksNameFilterKey = "NameFilter";
        private const string ksMaximumQueryCountKey = "MaximumQueryCount";

        /// <summary>
        /// When true, EndShowDialog leaves Analyses as the whole search result instead of replacing
        /// it with the rows the user selected.
        /// </summary>
        private bool mbReturnEntireQuery;

        /// <summary>
        /// This is true only from InitializeShowDialog until EndShowDialog. Search uses it to
        /// decide whether it must call Cleanup itself.
        /// </summary>
        private bool mbShowDialogCalled = false;
        /// <summary>
        /// Search and the Analyses setter set this. InitializeShowDialog and any user edit of the
        /// search inputs clear it. btnOK_Click runs a search first while it is false.
        /// </summary>
        private bool mbSearchDone = false;
        private AFNamedCollectionList<AFAnalysis> mAnalyses;

        private bool mbPISystemEnabled = true;
        private bool mbDatabaseEnabled = true;

        private string mNameFilter = kDefaultNameFilter;
        private int mMaximumQueryCount = kDefaultMaximumQueryCount;

        /// <summary>
        /// ChildControlChanged builds this list the first time it is needed and then reuses it.
        /// </summary>
        private List<Control> mIgnoreChildControlChanges = null;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label11;
        private PISystemPicker afSystemPicker;
        private AFDatabasePicker afDatabasePicker;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnClose;
        public System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtFoundCount;
        private System.Windows.Forms.Label label4;
        private AFViewControl afViewControl;
        private System.Windows.Forms.Button btnSearch;
        private AFIntegerTextBoxCtrl txtMaximumQueryCount;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolTip toolTip;
        private AFButton btnRestoreDefaults;

        /// <summary>
        /// Initializes a new instance of the AnalysisSearchDialog.
        /// </summary>
        public AnalysisSearchDialog()
        {
            InitializeComponent();

            // The grid layout is stored under the form's Name, which InitializeComponent sets, so
            // this must come after that call.
            afViewControl.GridRegistryLocation = this.Name;
            SetDefaultRegistryKey();

            AddExcludedFromLayoutAdjustmentControl(label3);
            AddExcludedFromLayoutAdjustmentControl(label5);
            AddExcludedFromLayoutAdjustmentControl(label7);

            // Linking the pickers lets the database picker follow the system chosen in
            // afSystemPicker.
            afDatabasePicker.SystemPicker = afSystemPicker;
        }

        /// <summary>
        /// Only OnLoad sets this. Changes raised during construction and designer setup therefore
        /// never clear mbSearchDone.
        /// </summary>
        bool StartListeningToControlChanges { get; set; }

        /// <summary>
        /// Called when a child control changes.
        /// </summary>
        /// <param name="sender">The control whose value changed.</param>
        protected override void ChildControlChanged(object sender)
        {
            // A change to any search input clears mbSearchDone, so OK searches again with the new
            // criteria instead of returning stale results.
            base.ChildControlChanged(sender);

            if (!StartListeningToControlChanges)
            {
                return;
            }

            // Changes made while Initializing is set come from the dialog's own layout or setup
            // code, not from the user.
            if (Initializing)
            {
                return;
            }

            Control control = sender as Control;
            if (control == null)
            {
                return;
            }

            // Clicking a button does not alter the search criteria.
            if (control is System.Windows.Forms.Button)
            {
                return;
            }

            // Search writes txtFoundCount and rebuilds afViewControl. Without this exclusion, a
            // finished search would at once mark itself as not done.
            if (mIgnoreChildControlChanges == null)
            {
                Control[] controls = new Control[] { txtFoundCount, afViewControl };
                mIgnoreChildControlChanges = new List<Control>(controls);
            }

            if (mIgnoreChildControlChanges != null && mIgnoreChildControlChanges.Contains(control))
            {
                return;
            }

            mbSearchDone = false;
        }

        /// <summary>
        /// Flag to indiciate whether the search finished successfully, such that clicking Ok will cause the dialog to close.
        /// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SearchDone
        {
            get { return mbSearchDone; }
        }

        /// <summary>
        /// Initializes the AnalysisSearchDialog and loads it, restoring it to its earlier size and location.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // This requests the localization layout pass now that the controls exist.
            AdjustControlsForLocalization = true;

            // turning this on only after the form has loaded lets run the layout once and subsequent runs are skipped
            StartListeningToControlChanges = true;
        }

        /// <summary>
        /// Triggered when the user requests help on the window, presses the F1 key when the form has input focus, or presses SHIFT+F1 while the
        /// Caption bar of the form has focus.
        /// </summary>
        /// <param name="hevent"> Provides data for the <see cref="E:System.Windows.Forms.Control.HelpRequested"></see> event.</param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            AFHelp.ShowHelpTopic("AF.chm", "GUID-E7EC2CE3-7C19-4CAE-B74A-867661FCF15D.html");
            hevent.Handled = true;
        }

        /// <summary>
        /// Performs custom localization corrections to the layout and text of the controls on the form.
        /// </summary>
        /// <remarks>This methods is to be overridden by the child dialogs that need localization corrections</remarks>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();

            // This method sets Initializing itself, so this guard also stops it from re-entering
            // when its own moves raise layout or change events.
            if (Initializing)
            {
                return;
            }

            if (!AutoLayoutChildren)
            {
                return;
            }

            try
            {
                // Initializing stays set while controls are moved, so ChildControlChanged ignores
                // those changes. The finally block clears it and resumes layout even if a helper
                // throws.
                Initializing = true;

                SuspendLayout();

                Control[] controls;

                // Overlap here means the label, limit box and Search button no longer fit on one
                // row, for example after translated text gets longer.
                controls = new Control[] { label5, txtMaximumQueryCount, btnSearch };

                // first see if there is an overlapping
                if (DrawingHelper.OverlappingHorizontalControlsExist(controls))
                {
                    controls = new Control[] { label5, txtMaximumQueryCount };

                    // set widths of the label and text box
                    DrawingHelper.LayoutControlsHorizontal(controls, txtMaximumQueryCount, -1, true, btnSearch.Left);

                    if (txtMaximumQueryCount.Right > btnSearch.Left)
                    {
                        int cxLeft = txtMaximumQueryCount.Right - txtMaximumQueryCount.Margin.Right;

                        int cxRight = btnSearch.Width;

                        int cx = Math.Max(0, ClientSize.Width - btnSearch.Right);
                        int border = DrawingHelper.HorizontalBorderWidth(this);
                    }
                }

                // The limit box is aligned to the database picker so both input columns start at
                // the same x.
                DrawingHelper.AdjustLeft(txtMaximumQueryCount, afDatabasePicker, label5);


                // Position the Search String textbox
                controls = new Control[] { label7, label3, txtName };

                if (DrawingHelper.OverlappingHorizontalControlsExist(controls))
                {
                    // The row may use the client width to the right of label7.
                    DrawingHelper.LayoutControlsHorizontal(controls, txtName, -1, true, ClientSize.Width - label7.Left);

                    // The name box is then given the database picker's width, so the right edges
                    // line up.
                    DrawingHelper.AdjustWidth(txtName, afDatabasePicker);
                }

                // Position buttons
                controls = new Control[] { btnOK, btnClose, btnRestoreDefaults };

                // OK, Close and Restore Defaults are packed against the right edge in this order.
                DrawingHelper.LayoutFromHorizontalRight(controls);
            }
            catch (Exception)
            {
                // do not throw an exception from here
            }
            finally
            {
                ResumeLayout();
                Initializing = false;
            }
        }

        /// <summary>
        /// Handles the SizeChanged event
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Every resize requests the localization layout again.
            AdjustControlsForLocalization = true;
        }

        /// <summary>
        /// Implements label column adjustments as per localization requirements.
        /// </summary>
        protected override void PriorToRelayOutLabelsAndControls()
        {
            base.PriorToRelayOutLabelsAndControls();
            try
            {
                // The check keeps label3 from being added as a second, duplicate label column on
                // later layout passes.
                if (LabelColumnsContainLabel(label3) == false)
                {
                    AddNewLabelColumn(label3);
                }
            }
            catch (Exception)
            {
                // do not throw an exception from here
            }
        }

        // data coming from user interface

        private bool mContainerModifiedNameFilter;
        /// <summary>
        /// When either flag is set, InitializeShowDialog keeps the value set in code and does not
        /// load the saved one. The property setters set the flags, and RestoreDefaults goes through
        /// those setters.
        /// </summary>
        private bool mContainerModifiedMaximumQueryCount;

        /// <summary>
        /// A flag indicating whether the NameFilter was set in code by the user, rather than having been populated by UserSettings from the registry in the OnLoad handler.
        /// </summary>
        protected bool ContainerModifiedNameFilter
        {
            get { return mContainerModifiedNameFilter; }
            set { mContainerModifiedNameFilter = value; }
        }

        /// <summary>
        /// A flag indicating whether the MaximumQueryCount was set in code by the user, rather than having been populated by UserSettings from the registry in the OnLoad handler.
        /// </summary>
        protected bool ContainerModifiedMaximumQueryCount
        {
            get { return mContainerModifiedMaximumQueryCount; }
            set { mContainerModifiedMaximumQueryCount = value; }
        }

        /// <summary>
        /// Do not change the SelectedAttributes based on what user selected in the results.
        /// </summary>
        public bool ReturnEntireQuery
        {
            get { return mbReturnEntireQuery; }
            set { mbReturnEntireQuery = value; }
        }

        /// <summary>
        /// Gets or sets the search filter to be used in name of the search.
        /// </summary>
        [Localizable(true)]
        public string NameFilter
        {
            get { return mNameFilter; }
            set 
            {
                ContainerModifiedNameFilter = true;
                mNameFilter = value;
            }
        }

        /// <summary>
        /// Indicates whether multiple selections of analyses are allowed
        /// </summary>
        public bool MultiSelect
        {
            get { return afViewControl.MultiSelect; }
            set { afViewControl.MultiSelect = value; }
        }

        /// <summary>
        /// The maximum query count from the search.
        /// </summary>
        [DefaultValue(kDefaultMaximumQueryCount)]
        [Bindable(false)]
        [Browsable(true)]
        [Description("The maximum query count to return from the query. Only values greater than 0 will be accepted.")]
        [Category("AF")]
        public int MaximumQueryCount
        {
            get { return mMaximumQueryCount; }
            set
            {
                // Values of zero or less are ignored. The old limit stays, and the flag is not
                // set.
                if (value > 0)
                {
                    ContainerModifiedMaximumQueryCount = true;
                    mMaximumQueryCount = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the AF database that provides the context for a site-level form.
        /// </summary>
        /// <value></value>
        /// <returns>An <see cref="T:Database"></see>.
        ///   </returns>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="COMPANYDATA" PathDiscovery="COMPANYDATA"/>
        ///   <IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="SOFTWARE\PISystem"/>
        /// </PermissionSet>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override AFDatabase Database
        {
            get { return base.Database; }
            set
            {
                // The view control always gets the same database as its context, so the listed
                // analyses resolve against it.
                base.Database = value;
                afViewControl.AFContext = value;
                UpdateAFControls();
            }
        }

        /// <summary>
        /// Updates the PI system, both the property on this dialog form and in the PI system picker.
        /// </summary>
        /// <param name="afSystem">Pi system.</param>
        /// <param name="bForceUpdate">true if the value of the PI system should be forced and updated even if no change in the internal system.</param>
        protected override void UpdatePISystem(PISystem afSystem, bool bForceUpdate)
        {
            UpdatePISystem(afSystem, bForceUpdate, afSystemPicker, afDatabasePicker);
        }

        /// <summary>
        /// Initializes the AF controls: PI system picker, AF database picker, and children dialogs
        /// </summary>
        protected void InitializeAFControls()
        {
            // The whole sync of PISystem, Database and both pickers runs under mLockObject.
            lock (mLockObject)
            {
                // The system comes first from Database, then from the system picker. The chosen
                // system is then pushed into both pickers.
                if ((PISystem == null) && (Database != null))
                {
                    PISystem = Database.PISystem;
                }

                if ((PISystem == null) && (afSystemPicker.PISystem != null))
                {
                    PISystem = afSystemPicker.PISystem;
                }

                if (PISystem != null)
                {
                    // A picker is assigned only when its system differs, so an unchanged picker
                    // keeps its state.
                    if (!PISystem.Equals(afSystemPicker.PISystem))
                    {
                        afSystemPicker.PISystem = PISystem;
                    }

                    if (!PISystem.Equals(afDatabasePicker.PISystem))
                    {
                        afDatabasePicker.PISystem = PISystem;
                    }
                }
                else
                {
                    // With no system, the system picker text is cleared only if something is
                    // selected, and the database picker is detached.
                    if (afSystemPicker.AFSelection != null)
                    {
                        afSystemPicker.Selection = String.Empty;
                    }

                    afDatabasePicker.PISystem = null;
                }

                // The default database is taken only when AFHelper.Connected reports the system as
                // connected.
                if (Database == null && AFHelper.Connected(PISystem))
                {
                    // Initialize the Database value, if not already provided   
                    Database = PISystem.Databases.DefaultDatabase;
                }

                if (Database != null)
                {
                    if (!Database.Equals(afDatabasePicker.AFDatabase))
                    {
                        afDatabasePicker.AFDatabase = Database;
                    }
                }
                else
                {
                    if (afDatabasePicker.AFSelection != null)
                    {
                        afDatabasePicker.Selection = String.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Called by ShowDialog() to initialize the dialog.
        /// </summary>
        protected override void InitializeShowDialog()
        {
            base.InitializeShowDialog();

            try
            {
                // Each showing starts with no finished search, even if Analyses was set before
                // ShowDialog. An OK without Search therefore searches first.
                mbSearchDone = false;

                // Control changes raised while the dialog fills itself are not treated as user
                // edits. RestoreInitializingState in finally undoes this.
                SaveInitializingState(true);

                mbShowDialogCalled = true;

                InitializeAFControls();

                // Either the dialog takes the picker's database, or it pushes its own database
                // into the picker. Both end up the same.
                if (Database == null)
                {
                    Database = afDatabasePicker.AFDatabase;
                }
                else
                {
                    afDatabasePicker.AFDatabase = Database;
                }

                if (Database != null)
                {
                    afSystemPicker.PISystem = Database.PISystem;
                }

                // A saved value is used only if the caller did not set the property in code. The
                // current value is passed as the default for a missing entry.
                if (!ContainerModifiedNameFilter)
                {
                    mNameFilter = UserSettings.GetRegistryString(RegistryKey, ksNameFilterKey, this.NameFilter);
                }

                if (!ContainerModifiedMaximumQueryCount)
                {
                    mMaximumQueryCount = UserSettings.GetInt(RegistryKey, ksMaximumQueryCountKey, this.MaximumQueryCount);
                }

                SetConnected();

                // This shows any Analyses supplied before the dialog opened.
                RebuildList();

                // The text boxes are filled last, so they show the final filter and limit after
                // the saved values are applied.
                txtName.Text = NameFilter;
                txtMaximumQueryCount.Value = MaximumQueryCount;
            }
            catch (Exception)
            {
                // do not throw an exception from here
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        #region ShowDialog Overloads

        /// <summary>
        /// A modal dialog that provides the common dialog box with the specified owner.
        /// </summary>
        /// <param name="window">Any object that implements System.Windows.Forms.IWin32Window that represents the top-level window that will own the modal dialog box.</param>
        /// <param name="database">The AF database to use.</param>
        /// <returns>One of the <see cref="T:System.Windows.Forms.DialogResult"></see> values.</returns>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.UIPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Window="AllWindows"/>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode"/>
        ///   <IPermission class="System.Net.DnsPermission, System, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Unrestricted="true"/>
        ///   <IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="COMPANYDATA" PathDiscovery="COMPANYDATA"/>
        ///   <IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="SOFTWARE\PISystem"/>
        ///   <IPermission class="System.Security.Permissions.RegistryPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1">
        ///   <Read>HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\AF, HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\AF</Read>
        ///   <PathDiscovery>HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\AF, HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\AF</PathDiscovery>
        ///   </IPermission>
        ///   <IPermission class="System.Security.Permissions.RegistryPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1">
        ///   <Read>HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK</Read>
        ///   </IPermission>
        ///   <IPermission class="System.Security.Permissions.RegistryPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1">
        ///   <Read>HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\AF</Read>
        ///   <Write>HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\AF</Write>
        ///   </IPermission>
        /// </PermissionSet>
        public new DialogResult ShowDialog(IWin32Window window, AFDatabase database)
        {
            // A null database keeps the Database already set on the dialog.
            InitializeDatabase(database);
            return base.ShowDialog(window);
        }

        /// <summary>
        /// A modal dialog that passes the specified AF Database around when setting default connections and Database values of AF Pickers.
        /// </summary>
        /// <param name="database">The AF database to use.</param>
        /// <returns>One of the <see cref="T:System.Windows.Forms.DialogResult"></see> values.</returns>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.UIPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Window="AllWindows"/>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode"/>
        ///   <IPermission class="System.Net.DnsPermission, System, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Unrestricted="true"/>
        ///   <IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="COMPANYDATA" PathDiscovery="COMPANYDATA"/>
        ///   <IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="SOFTWARE\PISystem"/>
        ///   <IPermission class="System.Security.Permissions.RegistryPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1">
        ///   <Read>HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\AF, HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\AF</Read>
        ///   <PathDiscovery>HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\AF, HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\AF</PathDiscovery>
        ///   </IPermission>
        ///   <IPermission class="System.Security.Permissions.RegistryPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1">
        ///   <Read>HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK</Read>
        ///   </IPermission>
        ///   <IPermission class="System.Security.Permissions.RegistryPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1">
        ///   <Read>HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\AF</Read>
        ///   <Write>HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\AF</Write>
        ///   </IPermission>
        /// </PermissionSet>
        public new DialogResult ShowDialog(AFDatabase database)
        {
            InitializeDatabase(database);
            return base.ShowDialog();
        }

        /// <summary>
        /// Set the AF database value.
        /// </summary>
        /// <param name="database">AFDatabase.</param>
        protected void InitializeDatabase(AFDatabase database)
        {
            if (database != null)
            {
                Database = database;
            }
        }

        #endregion

        /// <summary>
        /// Called after the dialog box has been closed.
        /// </summary>
        /// <param name="dr">The current dialog result.</param>
        protected override void EndShowDialog(DialogResult dr)
        {
            base.EndShowDialog(dr);

            // Only OK copies the selection and saves the settings. Any other result leaves
            // Analyses as the last search result and saves nothing.
            if (dr == DialogResult.OK)
            {
                object selection = afViewControl.AFSelection;

                if (!ReturnEntireQuery)
                {
                    // With no selection, Analyses keeps the full search result.
                    if (selection != null)
                    {
                        // Going through the Analyses setter replaces the search result with an
                        // empty list bound to Database and sets mbSearchDone.
                        Analyses = new AFNamedCollectionList<AFAnalysis>(Database);

                        if (selection != null)
                        {
                            // The selection can arrive as an array, an IList or a single
                            // AFAnalysis. Items that are not AFAnalysis are skipped.
                            if (selection is Array)
                            {
                                Array arrayAnalyses = selection as Array;

                                if (arrayAnalyses != null && (arrayAnalyses.Length > 0))
                                {
                                    for (int i = 0; i < arrayAnalyses.Length; i++)
                                    {
                                        AFAnalysis analysis = arrayAnalyses.GetValue(i) as AFAnalysis;

                                        if (analysis != null)
                                        {
                                            mAnalyses.Add(analysis);
                                        }
                                    }
                                }
                            }
                            else if (selection is IList)
                            {
                                IList selections = selection as IList;

                                if ((selections != null) && (selections.Count > 0))
                                {
                                    for (int i = 0; i < selections.Count; i++)
                                    {
                                        AFAnalysis analysis = selections[i] as AFAnalysis;

                                        if (analysis != null)
                                        {
                                            this.mAnalyses.Add(analysis);
                                        }
                                    }
                                }
                            }
                            else if (selection is AFAnalysis)
                            {
                                mAnalyses.Add(selection as AFAnalysis);
                            }

                        }
                    }
                }

                // The values saved are the text box contents as they are at OK, not the NameFilter
                // and MaximumQueryCount properties.
                UserSettings.SaveRegistryString(RegistryKey, ksNameFilterKey, txtName.Text);
                UserSettings.SaveInt(RegistryKey, ksMaximumQueryCountKey, txtMaximumQueryCount.Value);
                
            }

            Cleanup();

            // After the dialog closes, a direct call to Search performs its own Cleanup.
            mbShowDialogCalled = false;
        }

        /// <summary>
        /// Selection change event of the "afSystemPicker" was invoked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Select change event arguments.</param>
        private void afSystemPicker_SelectionCommitted(object sender, SelectionChangeEventArgs e)
        {
            UpdatePISystem(afSystemPicker.PISystem, false);
        }

        /// <summary>
        /// Selection change event of the "afDatabasePicker" was invoked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Select change event arguments.</param>
        private void afDatabasePicker_SelectionCommitted(object sender, SelectionChangeEventArgs e)
        {
            try
            {
                Cursor = System.Windows.Forms.Cursors.WaitCursor;

                // The database follows the picker, and the system then follows that database.
                // Errors are swallowed, and the cursor is reset in finally.
                Database = afDatabasePicker.AFDatabase;

                if (Database != null)
                {
                    PISystem = Database.PISystem;
                }
            }
            catch (Exception)
            {
                // do not throw an exception from here
            }
            finally
            {
                Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        private void PISystemEnableChange(bool bEnabled)
        {
            afSystemPicker.Enabled = bEnabled;
        }

        private void DatabaseEnableChange(bool bEnabled)
        {
            afDatabasePicker.Enabled = bEnabled;
        }

        /// <summary>
        /// Control whether Change button for the System Picker should be enabled.
        /// </summary>
        public bool EnablePISystem
        {
            // The stored flag is what SetThreadState restores after a search, so a caller's choice
            // to disable the picker outlasts searches.
            get { return mbPISystemEnabled; }
            set
            {
                mbPISystemEnabled = value;
                PISystemEnableChange(mbPISystemEnabled);
            }
        }


        /// <summary>
        /// Control whether the Database Picker should be enabled.
        /// </summary>
        public bool EnableDatabase
        {
            get { return mbDatabaseEnabled; }
            set
            {
                mbDatabaseEnabled = value;
                DatabaseEnableChange(mbDatabaseEnabled);
            }
        }

        /// <summary>
        /// Sets the state appropriately for threads while still handling the main user interface.
        /// </summary>
        /// <param name="bBlockForThread">A value indicating whether it should be set to a blocked state or to a user-driven state.</param>
        private void SetThreadState(bool bBlockForThread)
        {
            if (bBlockForThread)
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                // Every input is blocked during a search, so the criteria cannot change while
                // Search reads them.
                btnOK.Enabled = false;
                btnClose.Enabled = false;
                btnSearch.Enabled = false;
                txtName.ReadOnly = true;
                txtMaximumQueryCount.ReadOnly = true;

                PISystemEnableChange(false);
                DatabaseEnableChange(false);
            }
            else
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;

                btnSearch.Enabled = true;
                // After the first search, Enter runs Search instead of OK, which is the
                // AcceptButton set by the designer.
                this.AcceptButton = btnSearch;

                btnOK.Enabled = true;
                btnClose.Enabled = true;
                txtName.ReadOnly = false;
                txtMaximumQueryCount.ReadOnly = false;

                // The pickers are restored to the caller's enable choices, not simply turned on.
                PISystemEnableChange(EnablePISystem);
                DatabaseEnableChange(EnableDatabase);
            }
        }

        /// <summary>
        /// Performs the synchronous search on the specified AF Database, in this instance to match all of the attributes in this database.
        /// </summary>
        /// <param name="database">The database where the search is performed. By default, the search is performed on all analyses.</param>
        public void Search(AFDatabase database)
        {
            try
            {
                SetWaitCursor(this, true);

                // A null argument searches the current Database.
                if (database != null)
                {
                    Database = database;
                }

                if (mDatabase == null)
                {
                    // if the database is not in the code, get it the current database from the selection in the AFDatabase Picker
                    mDatabase = afDatabasePicker.AFDatabase;
                }

                if (Database != null)
                {
                    UpdateTextBoxInvoke(txtFoundCount, Resources.TITLE_Searching);
                    
                    // The filter is matched against analysis names, and results are sorted by
                    // name, A to Z. The filter comes from txtName, not from NameFilter.
                    mAnalyses = AFAnalysis.FindAnalyses(Database, txtName.Text, AFSearchField.Name, AFSortField.Name, AFSortOrder.Ascending, mbShowDialogCalled ? txtMaximumQueryCount.Value : this.MaximumQueryCount);

                    // A null result becomes an empty list so the count and the grid stay
                    // consistent.
                    if (mAnalyses == null)
                    {
                        mAnalyses = new AFNamedCollectionList<AFAnalysis>(Database);
                    }

                    int count = (mAnalyses != null) ? mAnalyses.Count : 0;
                    // With 3 matches, FMT_FoundCount is formatted with 3 and the analyses identity
                    // text in the current culture.
                    string countFormattedString = String.Format(
                        CultureInfo.CurrentCulture,
                        Resources.FMT_FoundCount,
                        count,
                        Resources.IDENTITY_Analyses);
                    UpdateTextBoxInvoke(txtFoundCount, countFormattedString);

                    RebuildList();

                    // This is set only after the list is rebuilt. If the search throws, it keeps
                    // its earlier value.
                    mbSearchDone = true;

                    // A selection from earlier results does not carry over to the new list.
                    ClearSelections(afViewControl);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown and written into the count box instead of being rethrown.
                DisplayErrorMessage(null, ex);
                UpdateTextBoxInvoke(txtFoundCount, ex.Message);
            }
            finally
            {
                SetWaitCursor(this, false);
            }

            // Outside ShowDialog, EndShowDialog never runs, so Search performs the Cleanup itself.
            if (!mbShowDialogCalled)
            {
                Cleanup();
            }
        }

        private void RebuildList()
        {
            try
            {
                // Fill the list with the matching analyses
                afViewControl.AFSetObject(Analyses, Database, null, null);
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
        }

        /// <summary>
        /// the list of analyses that are found from the search
        /// </summary>
        public AFNamedCollectionList<AFAnalysis> Analyses
        {
            get
            {
                // The lazily created list has no database. The setter binds its lists to a
                // database.
                if (mAnalyses == null)
                {
                    mAnalyses = new AFNamedCollectionList<AFAnalysis>();
                }

                return mAnalyses;
            }

            set
            {
                // The items are copied into a new list, so later changes to the caller's list do
                // not reach the dialog.
                if (value != null)
                {
                    mAnalyses = new AFNamedCollectionList<AFAnalysis>(value.Database);
                    mAnalyses.AddRange(value);
                }
                else
                {
                    mAnalyses = new AFNamedCollectionList<AFAnalysis>(Database);
                }

                // A list set in code counts as a finished search, so OK returns it without
                // searching.
                mbSearchDone = true;
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = System.Windows.Forms.Cursors.WaitCursor;
                // The finally block re-enables the inputs even if the search throws.
                SetThreadState(true);
                System.Threading.Thread.Sleep(kDefaultMaximumQueryCount);   // hardcode
                Search(Database);
            }
            finally
            {
                Cursor = System.Windows.Forms.Cursors.Default;
                SetThreadState(false);
            }

            // Analyses is empty after a failed search as well as after a search with no matches,
            // and both show this message.
            if (Analyses.Count <= 0)
            {
                OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage(this, Resources.TITLE_SearchResults, null,
                                                            Resources.ERR_NoDataMatchingSearchCriteria);
            }
            Cursor = System.Windows.Forms.Cursors.Default;

        }

        /// <summary>
        /// Performs special handling for when the OK button is clicked.
        /// </summary>
        /// <param name="sender">The source of the <see cref="E:System.Windows.Forms.Control.Click" /> event.</param>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // OK searches first if the criteria changed or no search ran. It then closes with OK
            // even when that search fails or finds nothing.
            if (!mbSearchDone)
            {
                Search(Database);
            }

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Perform special handling when an item is double clicked on, such that it automatically selects the item.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="T:OSIsoft.AF.UI.SelectionChangeEventArgs"></see> that contains the event data.</param>
        private void afViewControl_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            // A double-click closes with OK without searching again.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Provides handling for updating the contents of the form for the purposes of resets and re-display any time new data is loaded.
        /// </summary>
        protected override void UpdateDialog()
        {
            base.UpdateDialog();
            txtName.Text = NameFilter;
        }

        private void RestoreDefaults()
        {
            // These go through the property setters, which set the ContainerModified flags. A
            // later ShowDialog on this instance keeps the defaults instead of the saved values.
            NameFilter = kDefaultNameFilter;

            // 1000 is above zero, so the setter always accepts it.
            MaximumQueryCount = kDefaultMaximumQueryCount;

            UpdateDialog();

            // UpdateDialog doesn't update the int text box
            txtMaximumQueryCount.Value = MaximumQueryCount;
        }

        private void btnRestoreDefaults_Click(object sender, EventArgs e)
        {
            RestoreDefaults();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnalysisSearchDialog));
            this.label11 = new System.Windows.Forms.Label();
            this.afSystemPicker = new OSIsoft.AF.UI.PISystemPicker();
            this.afDatabasePicker = new OSIsoft.AF.UI.AFDatabasePicker();
            this.label10 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.txtName = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtFoundCount = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.afViewControl = new OSIsoft.AF.UI.AFViewControl();
            this.btnSearch = new System.Windows.Forms.Button();
            this.txtMaximumQueryCount = new OSIsoft.AF.UI.AFIntegerTextBoxCtrl();
            this.label5 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnRestoreDefaults = new OSIsoft.AF.UI.AFButton();
            this.SuspendLayout();
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // afSystemPicker
            // 
            resources.ApplyResources(this.afSystemPicker, "afSystemPicker");
            this.afSystemPicker.Cursor = System.Windows.Forms.Cursors.Default;
            this.afSystemPicker.EnableNavigation = false;
            this.afSystemPicker.LoginPromptSetting = OSIsoft.AF.UI.PISystemPicker.LoginPromptSettingOptions.Default;
            this.afSystemPicker.Name = "afSystemPicker";
            this.afSystemPicker.ShowBegin = false;
            this.afSystemPicker.ShowDelete = false;
            this.afSystemPicker.ShowEnd = false;
            this.afSystemPicker.ShowFind = false;
            this.afSystemPicker.ShowNavigation = false;
            this.afSystemPicker.ShowNew = false;
            this.afSystemPicker.ShowNext = false;
            this.afSystemPicker.ShowPrevious = false;
            this.afSystemPicker.SelectionCommitted += new OSIsoft.AF.UI.SelectionCommittedEventHandler(this.afSystemPicker_SelectionCommitted);
            // 
            // afDatabasePicker
            // 
            resources.ApplyResources(this.afDatabasePicker, "afDatabasePicker");
            this.afDatabasePicker.EnableNavigation = false;
            this.afDatabasePicker.Name = "afDatabasePicker";
            this.afDatabasePicker.ShowBegin = false;
            this.afDatabasePicker.ShowDelete = false;
            this.afDatabasePicker.ShowEnd = false;
            this.afDatabasePicker.ShowFind = false;
            this.afDatabasePicker.ShowNavigation = false;
            this.afDatabasePicker.ShowNew = false;
            this.afDatabasePicker.ShowNext = false;
            this.afDatabasePicker.ShowPrevious = false;
            this.afDatabasePicker.SelectionCommitted += new OSIsoft.AF.UI.SelectionCommittedEventHandler(this.afDatabasePicker_SelectionCommitted);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.CausesValidation = false;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // txtFoundCount
            // 
            resources.ApplyResources(this.txtFoundCount, "txtFoundCount");
            this.txtFoundCount.Name = "txtFoundCount";
            this.txtFoundCount.ReadOnly = true;
            this.txtFoundCount.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // afViewControl
            // 
            resources.ApplyResources(this.afViewControl, "afViewControl");
            this.afViewControl.BackColor = System.Drawing.Color.Transparent;
            this.afViewControl.DisplayPathLabel = false;
            this.afViewControl.HelpContext = ((long)(0));
            this.afViewControl.Name = "afViewControl";
            this.afViewControl.ItemDoubleClick += new OSIsoft.AF.UI.ItemDoubleClickEventHandler(this.afViewControl_ItemDoubleClick);
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // txtMaximumQueryCount
            // 
            resources.ApplyResources(this.txtMaximumQueryCount, "txtMaximumQueryCount");
            this.txtMaximumQueryCount.DefaultInteger = ((int)(1000));
            this.txtMaximumQueryCount.Name = "txtMaximumQueryCount";
            this.txtMaximumQueryCount.Value = 1000;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Name = "panel1";
            // 
            // btnRestoreDefaults
            // 
            resources.ApplyResources(this.btnRestoreDefaults, "btnRestoreDefaults");
            this.btnRestoreDefaults.Name = "btnRestoreDefaults";
            this.toolTip.SetToolTip(this.btnRestoreDefaults, resources.GetString("btnRestoreDefaults.ToolTip"));
            this.btnRestoreDefaults.UseVisualStyleBackColor = true;
            this.btnRestoreDefaults.Click += new System.EventHandler(this.btnRestoreDefaults_Click);
            // 
            // AnalysisSearchDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.btnRestoreDefaults);
            this.Controls.Add(this.txtFoundCount);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.afViewControl);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.txtMaximumQueryCount);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.afSystemPicker);
            this.Controls.Add(this.afDatabasePicker);
            this.Controls.Add(this.label10);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnalysisSearchDialog";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

#pragma warning restore 1591
