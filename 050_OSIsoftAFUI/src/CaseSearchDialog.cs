/*
 * Lets a user choose a PI System, database and analysis, enter case search criteria, run a search
 * and pick one or more AFCase results. The criteria live in plain fields. The CaseCriteria getter
 * copies those fields into an AFCaseCriteria, and its setter copies them back out. The embedded
 * AFCaseSearchCriteria control holds what the user types; its CriteriaChanged event copies that
 * back here and marks any earlier search as stale. InitializeShowDialog syncs the pickers through
 * InitializeAFControls, SetConnected and UpdateDialog, then shows the list; Search fills mCases
 * and RebuildList displays it. On OK, EndShowDialog saves the criteria and the selection, and
 * unless ReturnEntireQuery is set, reduces Cases to the selected items.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Time;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.EventFrame;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>Collect and resolve one or more OSIsoft.AF.Analysis.AFCase objects</summary>
    /// <remarks>
    /// This form is used to find one or more OSIsoft.AF.Analysis.AFCase objects that satisfy some specifications for an
    /// OSIsoft.AF.Analysis.AFCase.
    /// </remarks>
    public class CaseSearchDialog : AFDialogForm
    {
        /// <summary>
        /// Defaults used to seed the instance fields below and reapplied by RestoreDefaults. The
        /// time strings use PI relative time syntax, where "*" is now, so the default window runs
        /// from 30 days ago to one day ahead.
        /// </summary>
        static private string kDefaultNameFilter = string.Empty;
        static private string kDefaultStartTime = "*-30d";
        static private string kDefaultEndTime = "*+1d";
        static private string kDefaultAFStartTimeString = string.Empty;
        static private string kDefaultTemplateName = string.Empty;
        static private string kDefaultCategory = string.Empty;
        /// <summary>
        /// The max-count and time-range flags are kept as opposites by the SearchUsingMaxCount and
        /// SearchUsingTimeRange setters, and these defaults follow that pairing.
        /// </summary>
        static private bool kDefaultSearchUsingMaxCount = false;
        static private bool kDefaultSearchUsingTimeRange = true;
        static private int kDefaultMaxCount = 30;
        static private AFSearchMode kDefaultSearchMode = AFSearchMode.ForwardFromEndTime;
        /// <summary>
        /// Used in InitializeComponent as the max count box's default and starting value;
        /// RestoreDefaults uses UserSettings.MaximumQueryCount instead.
        /// </summary>
        private const int kDefaultMaximumQueryCount = 1000;
        /// <summary>
        /// Static despite its m prefix. It is the search type RestoreDefaults puts back, and the
        /// same value mSearchType starts with.
        /// </summary>
        static private AFBaseEventFrameCriteria.EventFrameSearchType mDefaultSearchType = AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween;

        /// <summary>
        /// Only matters through UpdateEventFrameSearchMode, which acts on it only while the event
        /// frame search mode is still None.
        /// </summary>
        private bool mForward = false;
        /// <summary>
        /// None means no direction chosen yet; UpdateEventFrameSearchMode replaces only this value,
        /// so any explicit mode is never overwritten by the Forward or time-range setters.
        /// </summary>
        private AFEventFrameSearchMode mEventFrameSearchMode = AFEventFrameSearchMode.None;
        private string mNameFilter = CaseSearchDialog.kDefaultNameFilter;
        private string mStartTime = CaseSearchDialog.kDefaultStartTime;
        private string mEndTime = CaseSearchDialog.kDefaultEndTime;
        private string mAFStartTimeString = CaseSearchDialog.kDefaultAFStartTimeString;
        private string mTemplateName = CaseSearchDialog.kDefaultTemplateName;
        private string mCategory = CaseSearchDialog.kDefaultCategory;
        /// <summary>True if the search button has been pressed.</summary>
        private bool mbSearchDone = false;

        /// <summary>
        /// Backing field for ExpandedHeight. When positive, SaveTheWindowState saves this height
        /// instead of the current one.
        /// </summary>
        private int mExpandedHeight = 0;
        private AFSearchMode mSearchMode = CaseSearchDialog.kDefaultSearchMode;
        /// <summary>
        /// When true, EndShowDialog leaves mCases as the full result set rather than replacing it
        /// with the user's selection.
        /// </summary>
        private bool mbReturnEntireQuery = false;
        /// <summary>
        /// True from InitializeShowDialog until EndShowDialog. While true, Search skips the Cleanup
        /// it otherwise runs after a standalone call.
        /// </summary>
        private bool mbShowDialogCalled = false;
        private bool mSearchUsingMaxCount = CaseSearchDialog.kDefaultSearchUsingMaxCount;
        private bool mSearchUsingTimeRange = CaseSearchDialog.kDefaultSearchUsingTimeRange;
        private int mMaxCount = CaseSearchDialog.kDefaultMaxCount;
        /// <summary>
        /// Only positive values reach this field, because the MaximumQueryCount setter ignores zero
        /// and negatives.
        /// </summary>
        private int mMaximumQueryCount = CaseSearchDialog.kDefaultMaximumQueryCount;

        /// <summary>
        /// Cached criteria. The CaseCriteria getter creates it on demand and rewrites the listed
        /// fields from the dialog's own fields on every read, so edits made straight on this object
        /// for those fields do not survive the next read.
        /// </summary>
        private AFCaseCriteria mCaseCriteria;

        /// <summary>
        /// Set by the caller; Search removes this case from the found results.
        /// </summary>
        private AFCase mCurrentCase;
        private AFCase mSelectedCase;

        /// <summary>
        /// Created lazily by Cases through CreateCases; Search replaces it with the found set and
        /// EndShowDialog may replace it with just the selection.
        /// </summary>
        private AFNamedCollectionList<AFCase> mCases = null;
        /// <summary>
        /// Built on first use in ChildControlChanged. Search itself updates the result count box
        /// and the view control, so changes raised by those two controls must not mark the search
        /// as stale.
        /// </summary>
        private List<System.Windows.Forms.Control> mIgnoreChildControlChanges;

        /// <summary>
        /// Set by the Analysis setter when a non-null analysis arrives before InitializeShowDialog.
        /// While it is false, UpdateAnalysis may replace mAnalysis with the analysis name persisted
        /// in the criteria. Cleared again in EndShowDialog.
        /// </summary>
        private bool mAnalysisSetPriorToShowDialog = false;
        protected AFAnalysis mAnalysis = null;


        /// <summary>
        /// The caller's enable choices, remembered so the cascade helpers can restore each picker
        /// after disabling it, for example while a search runs.
        /// </summary>
        private bool mbPISystemEnabled = true;
        private bool mbDatabaseEnabled = true;
        private bool mEnableAnalysis = false;

        /// <summary>
        /// Copied into caseSearchCriteria by the SearchType setter, but only after OnLoad has
        /// completed.
        /// </summary>
        private AFBaseEventFrameCriteria.EventFrameSearchType mSearchType = AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween;

        private System.ComponentModel.IContainer components = null;
        private AFCaseSearchCriteria caseSearchCriteria;
        private System.Windows.Forms.Panel panel1;
        private AFIntegerTextBoxCtrl txtMaximumQueryCount;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnSearch;
        private AFViewControl afViewControl;
        private System.Windows.Forms.Label label11;
        private PISystemPicker afSystemPicker;
        private AFDatabasePicker afDatabasePicker;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtFoundCount;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label label3;
        private AFAnalysisPicker afAnalysisPicker;
        private System.Windows.Forms.ToolTip toolTip;
        private AFButton btnRestoreDefaults;

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseSearchDialog"/> class.
        /// </summary>
        public CaseSearchDialog()
        {
            // The controls must exist before the lines below configure the view control and chain
            // the pickers.
            InitializeComponent();

            // Set up the view control
            afViewControl.GridRegistryLocation = this.Name;
            // GridRegistryLocation is keyed by the form's Name, which InitializeComponent sets to
            // "CaseSearchDialog", so the grid settings are stored per dialog.
            afViewControl.DoNotApplyGridPaging = true;
            afViewControl.DisallowEmptyListLinks = true;

            // Chains the pickers: the database picker follows the PI System picker, and the
            // analysis picker follows both.
            this.afDatabasePicker.SystemPicker = this.afSystemPicker;
            this.afAnalysisPicker.SystemPicker = this.afSystemPicker;
            this.afAnalysisPicker.DatabasePicker = this.afDatabasePicker;

            // Initialize the registry key
            SetDefaultRegistryKey();


            // label11 and label10 share one label column. label2 and label1 each get their own
            // column and are also passed to AddExcludedFromLayoutAdjustmentControl.
            this.AddNewLabelColumn(new Label[] { this.label11, this.label10 }, true);
            this.AddNewLabelColumn(this.label2);
            this.AddExcludedFromLayoutAdjustmentControl(this.label2);
            this.AddNewLabelColumn(this.label1);
            this.AddExcludedFromLayoutAdjustmentControl(this.label1);

            this.caseSearchCriteria.IncludeFullSearchChoices = true;
        }

        /// <summary>
        /// True after Search or a Cases assignment, until ChildControlChanged or CriteriaChanged
        /// clears it. btnOK_Click runs a search first whenever it is false.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool SearchDone
        {
            get { return this.mbSearchDone; }
        }

        /// <summary>
        /// This dialog retains a copy of the PISystem, Database, and sometimes Analysis. This function makes sure this dialog's cache
        /// of PISystem, Database, and Analysis matches the pickers.  This function needs to be called in OnShowDialog() and ShowDialog(...)
        /// after the call to the base class methodss are called.
        /// </summary>
        protected void InitializeAFControls()
        {
            // Returns early until InitializeShowDialogCalled is true, so values the caller sets
            // while still configuring the dialog do not yet drive the pickers.
            if (!this.InitializeShowDialogCalled)
            {
                return;
            }

            lock (this.mLockObject)
            {
                // Fallback order for PISystem: first the database's system, then the system
                // picker's. Example: the caller sets only Database to X, so PISystem becomes
                // X.PISystem and both pickers are pointed at it.
                if (this.PISystem == null && this.Database != null)
                {
                    this.PISystem = this.Database.PISystem;
                }
                if (this.PISystem == null && this.afSystemPicker.PISystem != null)
                {
                    this.PISystem = this.afSystemPicker.PISystem;
                }

                if (this.PISystem != null)
                {
                    // A picker is written only when its value differs from the dialog's.
                    if (!this.PISystem.Equals(this.afSystemPicker.PISystem))
                    {
                        this.afSystemPicker.PISystem = this.PISystem;
                    }
                    if (!this.PISystem.Equals(this.afDatabasePicker.PISystem))
                    {
                        this.afDatabasePicker.PISystem = this.PISystem;
                    }
                }
                else
                {
                    // With no PI System, the system picker's selection is cleared and the database
                    // picker loses its system.
                    if (this.afSystemPicker.AFSelection != null)
                    {
                        this.afSystemPicker.Selection = string.Empty;
                    }
                    this.afDatabasePicker.PISystem = null;
                }

                // A connected system with no chosen database falls back to its default database.
                // The Database setter calls UpdateAFControls, which takes mLockObject again;
                // Monitor locks are reentrant on the same thread, so this does not block.
                if (this.Database == null && AFHelper.Connected(this.PISystem))
                {
                    this.Database = this.PISystem.Databases.DefaultDatabase;
                }

                if (this.Database != null)
                {
                    if (!this.Database.Equals(this.afDatabasePicker.AFDatabase))
                    {
                        this.afDatabasePicker.AFDatabase = this.Database;
                    }
                }
                else
                {
                    if (this.afDatabasePicker.AFSelection != null)
                    {
                        this.afDatabasePicker.Selection = string.Empty;
                    }
                }

                // Reading Analysis may pull the analysis from mCaseCriteria. The criteria control
                // is updated only when that analysis differs from its own.
                if (this.Analysis != null && this.caseSearchCriteria != null)
                {
                    if (!this.Analysis.Equals(this.caseSearchCriteria.Analysis))
                    {
                        this.caseSearchCriteria.Analysis = this.Analysis;
                    }
                }
            }//end lock
        }

        /// <summary>Put initial values in dialog box.</summary>
        protected override void InitializeShowDialog()
        {
            // Reset before the base call so every showing starts with no search done and no search
            // made by the OK press.
            this.mbSearchDone = false;
            this.SearchDoneOnOKPress = false;
            base.InitializeShowDialog();

            try
            {
                // SaveInitializingState(true) and RestoreInitializingState in finally bracket the
                // setup. ChildControlChanged ignores changes while Initializing is true, so
                // filling the controls here does not mark a search as stale.
                this.SaveInitializingState(true);

                this.mbShowDialogCalled = true;

                // A database set by the caller drives the pickers; otherwise the dialog adopts
                // whatever the database picker already shows.
                if (Database != null)
                {
                    this.afSystemPicker.PISystem = this.Database.PISystem;
                    this.afDatabasePicker.AFDatabase = this.Database;
                }
                else
                {
                    this.Database = this.afDatabasePicker.AFDatabase;
                }

                this.InitializeAFControls();

                // SetConnected enables the buttons by connection state and then calls
                // UpdateDialog, which pushes the criteria into the control.
                this.SetConnected();
                this.caseSearchCriteria.ActiveControl = this.caseSearchCriteria.txtStartTime;

                // Displays any existing Cases, such as ones assigned through the Cases setter,
                // before the user searches. Double-clicking a result then closes the dialog with
                // OK.
                this.RebuildList();
                this.afViewControl.ItemDoubleClick += new ItemDoubleClickEventHandler(afViewControl_ItemDoubleClick);
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Adds this dialog's own adjustments after the base localization pass, only when
        /// AutoLayoutChildren is on. Layout is suspended so all the moves apply in one pass.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();

            if (!this.AutoLayoutChildren)
            {
                return;
            }

            try
            {
                SuspendLayout();

                this.afDatabasePicker.MakeCombosEqualWidth(this.afSystemPicker);
                this.afAnalysisPicker.MakeCombosEqualWidth(this.afSystemPicker);

                // Get all controls to the left of afSystemPicker onto the same baseline
                if (DrawingHelper.OverlappingHorizontalControlsExist(new Control[] { this.label11, this.afSystemPicker }))
                {
                    this.afSystemPicker.Left = this.label11.Right + this.afSystemPicker.Margin.Left;
                    if (this.afSystemPicker.Right > this.ClientSize.Width)
                    {
                        this.afSystemPicker.Width = Math.Max(DrawingHelper.MinimumControlWidth, this.afSystemPicker.Width - (this.afSystemPicker.Right - this.ClientSize.Width));
                    }
                }

                DrawingHelper.LayoutFromHorizontalRight(new Control[] { this.btnOK, this.btnClose, this.btnRestoreDefaults });
            }
            catch(Exception)
            { }
            finally
            {
                ResumeLayout();
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Every resize flags the localization layout to be redone.
            this.AdjustControlsForLocalization = true;
        }

        /// <summary>
        /// Stays false until OnLoad, so change events fired while the form is built do not clear
        /// mbSearchDone.
        /// </summary>
        private bool StartListeningToControlChanges
        {
            get;
            set;
        }

        /// <summary>
        /// A change from any non-button child control, after load and outside initialization, marks
        /// the last search as stale, so the next OK press searches again.
        /// </summary>
        protected override void ChildControlChanged(object sender)
        {
            base.ChildControlChanged(sender);
            if (!StartListeningToControlChanges)
            {
                return;
            }

            if (this.Initializing)
            {
                //ignore changes when initializing
                return;
            }

            Control eventControl = sender as Control;
            if (eventControl == null)
            {
                return;
            }

            // Buttons are skipped so that pressing Search or OK does not invalidate the results
            // those presses produce.
            if (eventControl is Button)
            {
                return;
            }

            if (this.mIgnoreChildControlChanges == null)
            {
                this.mIgnoreChildControlChanges = new List<Control>(new Control[] { this.txtFoundCount, this.afViewControl });
            }

            if(this.mIgnoreChildControlChanges != null && this.mIgnoreChildControlChanges.Contains(eventControl))
            {
                return;
            }

            this.mbSearchDone = false;
        }

        /// <summary>
        /// False until OnLoad finishes. The picker SelectionChange handlers and SearchType
        /// forwarding check it, so selections made during setup do not re-enter them.
        /// </summary>
        private bool OnLoadCompleted
        {
            get;
            set;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Set after base.OnLoad, so events raised during the base load still see the flags
            // off.
            this.AdjustControlsForLocalization = true;
            this.StartListeningToControlChanges = true;

            OnLoadCompleted = true;
        }

        /// <summary>
        /// Setting DialogResult closes the modal dialog with OK without going through btnOK_Click,
        /// so a double-click never forces a search.
        /// </summary>
        void afViewControl_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Sets Checked and also calls PerformClick, so the radio's Click handlers run as if the
        /// user had clicked it. A null radio is ignored.
        /// </summary>
        protected void SetRadio(RadioButton radio)
        {
            if (radio != null)
            {
                radio.Checked = true;
                radio.PerformClick();
            }
        }

        /// <summary>
        /// A null analysis leaves everything unchanged. Database is set from the analysis first, so
        /// the pickers point at its database before the analysis picker is given the analysis.
        /// </summary>
        protected void InitializeDatabase(AFAnalysis analysis)
        {
            if (analysis != null)
            {
                this.Database = analysis.Database;
                this.SetAnalysis(analysis);

                this.afAnalysisPicker.AFSelection = analysis;
            }
        }

        /// <summary>Returns or sets the current AFCase object. </summary>
        public AFCase CurrentCase
        {
            get { return mCurrentCase; }
            set { mCurrentCase = value; }
        }

        /// <summary>
        /// Convenience dialog form 
        /// </summary>
        public DialogResult ShowDialog(IWin32Window window, AFAnalysis analysis)
        {
            // InitializeDatabase runs before base.ShowDialog, so the Analysis setter records
            // mAnalysisSetPriorToShowDialog. That keeps UpdateAnalysis from replacing the caller's
            // analysis with the persisted one.
            InitializeDatabase(analysis);
            return base.ShowDialog(window);
        }

        /// <summary>
        /// Convenience dialog form 
        /// </summary>
        public DialogResult ShowDialog(AFAnalysis analysis)
        {
            InitializeDatabase(analysis);
            return base.ShowDialog();
        }

        /// <summary>
        /// On OK, saves the control's criteria and the selection. Unless ReturnEntireQuery is set
        /// or the OK press ran the search itself, mCases is rebuilt to hold only the selected
        /// cases. Whatever the result, Cleanup runs and the per-showing flags reset.
        /// </summary>
        protected override void EndShowDialog(DialogResult dr)
        {
            base.EndShowDialog(dr);
            if (dr == DialogResult.OK)
            {
                //Everything typed into the criteria should be saved
                this.CaseCriteria = this.caseSearchCriteria.CaseCriteria;

                object objSelection = this.afViewControl.AFSelection;
                // SelectedCase is null when the selection is a collection or anything other than a
                // single AFCase.
                this.SelectedCase = objSelection as AFCase;

                // When SearchDoneOnOKPress is true, Cases keeps the full results of that search
                // even though ReturnEntireQuery is false.
                if (!this.ReturnEntireQuery && objSelection != null && !this.SearchDoneOnOKPress)
                {
                    // A new empty collection whose owner CreateCases chooses from Analysis, the
                    // criteria's analysis or Database.
                    mCases = CreateCases();

                    if (objSelection != null)
                    {
                        // The selection may be an Array, an IList or a single AFCase; items that
                        // are not AFCase are skipped. Example: three selected items, two of them
                        // cases, leave Cases with two entries.
                        if (objSelection is Array)
                        {
                            Array array = objSelection as Array;
                            if (array != null && array.Length > 0)
                            {
                                for (int i = 0; i < array.Length; i++)
                                {
                                    AFCase sc = array.GetValue(i) as AFCase;
                                    if (sc != null)
                                    {
                                        this.mCases.Add(sc);
                                    }
                                }
                            }
                        }
                        else if (objSelection is System.Collections.IList)
                        {
                            System.Collections.IList listSelection = objSelection as System.Collections.IList;
                            if (listSelection != null && listSelection.Count > 0)
                            {
                                for (int i = 0; i < listSelection.Count; i++)
                                {
                                    AFCase sc = listSelection[i] as AFCase;
                                    if (sc != null)
                                    {
                                        this.mCases.Add(sc);
                                    }
                                }
                            }
                        }
                        else if (objSelection is AFCase)
                        {
                            this.mCases.Add(objSelection as AFCase);
                        }
                    }
                }
            }

            // Reset so the next ShowDialog starts fresh, and an analysis set before that showing
            // is recorded again.
            this.Cleanup();
            this.mbShowDialogCalled = false;
            this.mAnalysisSetPriorToShowDialog = false;
        }

        /// <summary>
        /// Only a disconnected system empties Cases and clears Database; the Database setter then
        /// resyncs the pickers and the view context. A connected system leaves the list alone.
        /// </summary>
        protected override void ClearList(PISystem system)
        {
            if (!AFHelper.Connected(system))
            {
                this.Cases.Clear();
                this.Database = null;
            }
        }

        /// <summary>
        /// Used when the caller gave no analysis before showing. It selects the analysis name
        /// persisted by SaveSearchCriteria in the analysis picker and reads back the resolved
        /// object; if the name does not resolve, mAnalysis is unchanged.
        /// </summary>
        private void UpdateAnalysis()
        {
            //The Case Picker pages do not have a way to select an Analysis. So when this dialog is used to populate a treeview or viewcontrol
            //the mAnalysis will not be set - set it here
            if (this.mAnalysis == null || mAnalysisSetPriorToShowDialog == false)
            {
                //If there is no Analysis set search for the last used Analysis that is persisted to the registry.
                if (this.mCaseCriteria != null && !string.IsNullOrEmpty(this.mCaseCriteria.PersistedAnalysisName))
                {
                    this.afAnalysisPicker.AFSelection = this.mCaseCriteria.PersistedAnalysisName;
                    AFAnalysis tmpAnalysis = this.afAnalysisPicker.AFSelection as AFAnalysis;
                    if (tmpAnalysis != null)
                    {
                        this.mAnalysis = tmpAnalysis;
                    }
                }
            }
        }

        /// <summary>
        /// Runs only after InitializeShowDialog and once the criteria control exists. Fills
        /// Database from the picker if needed, resolves the analysis, copies it into the criteria,
        /// then hands the criteria to the control and refreshes the max count box.
        /// </summary>
        protected override void UpdateDialog()
        {
            if (!this.InitializeShowDialogCalled || this.caseSearchCriteria == null)
            {
                return;
            }

            if (this.Database == null)
            {
                this.Database = this.afDatabasePicker.AFDatabase;
            }

            if (this.Database != null)
            {
                this.UpdateAnalysis();
            }

            // Resolution order: an existing mAnalysis is shown in the picker; otherwise the
            // criteria's analysis is adopted; otherwise the picker's selection. Example: mAnalysis
            // null and mCaseCriteria.Analysis = A gives mAnalysis = A.
            if (this.mAnalysis != null)
            {
                this.afAnalysisPicker.AFSelection = mAnalysis;
            }
            else if (this.mCaseCriteria != null && this.mCaseCriteria.Analysis != null)
            {
                this.mAnalysis = this.mCaseCriteria.Analysis;
            }
            else
            {
                this.mAnalysis = this.afAnalysisPicker.AFSelection as AFAnalysis;
            }

            if (this.mCaseCriteria != null)
            {
                this.mCaseCriteria.Analysis = this.mAnalysis;
            }

            // Reading CaseCriteria rebuilds mCaseCriteria from the dialog's fields before the
            // control receives it.
            this.caseSearchCriteria.CaseCriteria = this.CaseCriteria;
            this.caseSearchCriteria.UpdateTheFields(this.Database);
            this.txtMaximumQueryCount.Value = this.caseSearchCriteria.MaximumCount;
            return;
        }

        /// <summary>
        /// Reads SearchType through the CaseCriteria getter, which first copies the dialog's own
        /// SearchType into the criteria.
        /// </summary>
        private AFBaseEventFrameCriteria.EventFrameSearchType GetSearchType()
        {
            AFCaseCriteria searchCriteria = this.CaseCriteria;
            if (searchCriteria != null)
            {
                return searchCriteria.SearchType;
            }
            return AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween;
        }

        /// <summary>Enables or disables ButtonSearch and ButtonOk if connected or not.</summary>
        protected override void SetConnected()
        {
            // OK and Search are enabled only when PISystem is non-null and its connection reports
            // connected; in every other case both are disabled. UpdateDialog runs afterwards in
            // all cases.
            try
            {
                if (this.PISystem != null)
                {
                    if (this.PISystem.ConnectionInfo.IsConnected)
                    {
                        this.btnOK.Enabled = true;
                        this.btnSearch.Enabled = true;
                    }
                    else
                    {
                        this.btnOK.Enabled = false;
                        this.btnSearch.Enabled = false;
                    }
                }
                else
                {
                    this.btnOK.Enabled = false;
                    this.btnSearch.Enabled = false;
                }
                this.UpdateDialog();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called by the PISystem and Database setters. Unlike InitializeAFControls, it selects by
        /// name through Selection and never pulls values back from the pickers.
        /// </summary>
        protected override void UpdateAFControls()
        {
            lock (this.mLockObject)
            {
                if (this.PISystem != null)
                {
                    if (!this.PISystem.Equals(afSystemPicker.AFSelection))
                    {
                        this.afSystemPicker.Selection = this.PISystem.Name;
                    }
                    if (!this.PISystem.Equals(afDatabasePicker.PISystem))
                    {
                        this.afDatabasePicker.PISystem = this.PISystem;
                    }
                }
                else
                {
                    if (this.afSystemPicker.AFSelection != null)
                    {
                        this.afSystemPicker.Selection = string.Empty;
                    }
                    this.afDatabasePicker.PISystem = null;
                }

                if (this.Database != null)
                {
                    if (!Database.Equals(this.afDatabasePicker.AFSelection))
                    {
                        this.afDatabasePicker.Selection = Database.Name;
                    }
                }
                else
                {
                    if (this.afDatabasePicker.AFSelection != null)
                    {
                        this.afDatabasePicker.Selection = string.Empty;
                    }
                }
            }
        }

        /// <summary>Returns or sets the currently selected PI System</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override PISystem PISystem
        {
            get
            {
                lock (this.mLockObject)
                {
                    return this.mPISystem;
                }
            }
            // When the value changes, the setter stores it and passes it to AddEvent. Even an
            // unchanged value resyncs the pickers and reruns SetConnected, all inside the
            // initializing bracket, so the resulting control changes do not clear mbSearchDone.
            set
            {
                lock (this.mLockObject)
                {
                    try
                    {
                        SaveInitializingState(true);
                        if (this.mPISystem != value)
                        {
                            if (value == null)
                            {
                                this.mPISystem = null;
                            }
                            else
                            {
                                this.mPISystem = value;
                            }

                            this.AddEvent(this.mPISystem);
                        }

                        this.UpdateAFControls();
                        this.SetConnected();
                    }
                    finally
                    {
                        this.RestoreInitializingState();
                    }
                }
            }
        }

        /// <summary>Returns or sets the currently selected AF Database</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override AFDatabase Database
        {
            get { return base.Database; }
            // The base stores the database, the view control's context follows it, and the pickers
            // resync; null clears all three.
            set
            {
                base.Database = value;
                this.afViewControl.AFContext = value; 
                this.UpdateAFControls();
            }
        }

        /// <summary>Returns or sets the selected case</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFCase SelectedCase
        {
            get { return mSelectedCase; }
            set { mSelectedCase = value; }
        }

        public AFAnalysis Analysis
        {
            // The getter falls back to the criteria's analysis and caches it in mAnalysis.
            get
            {
                if (this.mAnalysis == null && this.mCaseCriteria != null)
                {
                    this.mAnalysis = this.mCaseCriteria.Analysis;
                }
                return this.mAnalysis;
            }
            set
            {
                // Records whether a non-null analysis arrived before showing, then keeps the
                // criteria's analysis in step; object.Equals compares nulls without throwing.
                if (!this.InitializeShowDialogCalled && value != null)
                {
                    this.mAnalysisSetPriorToShowDialog = true;
                }
                if (value != null)
                {
                    this.mAnalysis = value;
                }
                else
                {
                    this.mAnalysis = null;
                }

                if (this.mCaseCriteria != null && !object.Equals(value, this.mCaseCriteria.Analysis))
                {
                    this.mCaseCriteria.Analysis = value;
                }
            }
        }

        /// <summary>
        /// Enable cascade: disabling the analysis picker also disables the database and system
        /// pickers, and disabling the database picker also disables the system picker. Re-enabling
        /// restores the remembered flags. Example: with EnablePISystem false, setting
        /// EnableDatabase true leaves the system picker disabled.
        /// </summary>
        private void PISystemEnableChange(bool bEnabled)
        {
            this.afSystemPicker.Enabled = bEnabled;
        }

        private void DatabaseEnableChange(bool bEnabled)
        {
            this.afDatabasePicker.Enabled = bEnabled;
            if (!bEnabled)
            {
                PISystemEnableChange(false);
            }
            else
            {
                this.afSystemPicker.Enabled = this.mbPISystemEnabled;
            }
        }

        private void AnalysisEnableChange(bool bEnabled)
        {
            this.afAnalysisPicker.Enabled = bEnabled;
            if (!bEnabled)
            {
                DatabaseEnableChange(false);
            }
            else
            {
                this.afSystemPicker.Enabled = this.mbPISystemEnabled;
                this.afDatabasePicker.Enabled = this.mbDatabaseEnabled;
            }
        }

        /// <summary>Enables the PI system picker</summary>
        public bool EnablePISystem
        {
            get { return this.mbPISystemEnabled; }
            set
            {
                this.mbPISystemEnabled = value;
                PISystemEnableChange(this.mbPISystemEnabled);
            }
        }

        /// <summary>Enables the database picker</summary>
        public bool EnableDatabase
        {
            get { return this.mbDatabaseEnabled; }
            set
            {
                this.mbDatabaseEnabled = value;
                DatabaseEnableChange(this.mbDatabaseEnabled);
            }
        }

        /// <summary>Enables the analysis picker</summary>
        public bool EnableAnalysis
        {
            get { return this.mEnableAnalysis; }
            set
            {
                this.mEnableAnalysis = value;
                AnalysisEnableChange(this.mEnableAnalysis);
            }
        }

        /// <summary>Returns or sets the AF start time string.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public string AFStartTimeString
        {
            get { return this.mAFStartTimeString; }
            set
            {
                this.mAFStartTimeString = value;
            }
        }

        /// <summary>Gets or sets the maximum number of results to load during query execution.</summary>
        [DefaultValue(1000)]
        [Bindable(false)]
        [Browsable(true)]
        [Description("The maximum query count to return from the query. Only values greater than 0 will be accepted.")]
        [Category("AF")]
        public int MaximumQueryCount
        {
            // Zero or negative values are ignored, so setting 0 keeps the previous count. Accepted
            // values are also pushed into the criteria control.
            get { return this.mMaximumQueryCount; }
            set
            {
                if (value > 0)
                {
                    this.mMaximumQueryCount = value;
                    this.caseSearchCriteria.MaximumCount = value;
                }
            }
        }

        /// <summary>
        /// Returns or sets the count (number of event frames) returned for each Attribute.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public int MaxCount
        {
            get { return this.mMaxCount; }
            set
            {
                this.mMaxCount = value;
            }
        }

        /// <summary>Returns or sets if the search uses the max count.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool SearchUsingMaxCount
        {
            // Setting either flag sets the other to its opposite, so the flag written last decides
            // both.
            get { return this.mSearchUsingMaxCount; }
            set
            {
                this.mSearchUsingMaxCount = value;
                this.mSearchUsingTimeRange = !value;
            }
        }

        /// <summary>Returns or sets if the search uses the time range.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool SearchUsingTimeRange
        {
            get { return this.mSearchUsingTimeRange; }
            set
            {
                this.mSearchUsingTimeRange = value;
                this.mSearchUsingMaxCount = !value;
                // A time-range search also sets the event frame search mode to
                // ForwardFromStartTime, but only if the mode is still None.
                if (value)
                {
                    UpdateEventFrameSearchMode(value);
                }
            }
        }

        /// <summary>Returns or sets the sorting for the attribute values.</summary>
        [Browsable(false)]
        [Obsolete("Use EventFrameSearchMode instead")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public bool Forward
        {
            get
            {
                return this.mForward;
            }
            // Stores the direction and, while the mode is still None, picks ForwardFromStartTime
            // or BackwardFromStartTime from it; an explicit mode is left unchanged.
            set
            {
                this.mForward = value;
                UpdateEventFrameSearchMode(value);
            }
        }

        /// <summary>Returns or sets the sorting for the attribute values.</summary>
        [DefaultValue(AFEventFrameSearchMode.None)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFEventFrameSearchMode EventFrameSearchMode
        {
            get
            {
                return this.mEventFrameSearchMode;
            }
            // Kept in step with the criteria control whenever the control exists.
            set
            {
                this.mEventFrameSearchMode = value;
                if (this.caseSearchCriteria != null)
                {
                    this.caseSearchCriteria.EventFrameSearchMode = value;
                }
            }
        }

        /// <summary>
        /// Example: mode None with forward false gives BackwardFromStartTime. Mode already
        /// ForwardFromStartTime stays as it is whatever forward is, so only the first call after
        /// None has any effect.
        /// </summary>
        private void UpdateEventFrameSearchMode(bool forward)
        {
            if (this.EventFrameSearchMode == AFEventFrameSearchMode.None)
            {
                if (forward)
                {
                    this.EventFrameSearchMode = AFEventFrameSearchMode.ForwardFromStartTime;
                }
                else
                {
                    this.EventFrameSearchMode = AFEventFrameSearchMode.BackwardFromStartTime;
                }
            }
        }

        /// <summary>Returns or sets a AF case criteria object.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFCaseCriteria CaseCriteria
        {
            // Reading has side effects: the criteria are created if missing and every listed field
            // is overwritten from the dialog's fields. UseEventFrameSearchType is always forced to
            // true.
            get
            {
                if (mCaseCriteria == null)
                {
                    mCaseCriteria = new AFCaseCriteria(this.Analysis);
                }
                if (mCaseCriteria != null)
                {
                    mCaseCriteria.Analysis = this.Analysis;
                    mCaseCriteria.SearchMode = this.SearchMode;
                    mCaseCriteria.StartTime = this.StartTime;
                    mCaseCriteria.EndTime = this.EndTime;
                    mCaseCriteria.NameFilter = this.NameFilter;
                    mCaseCriteria.SearchUsingTimeRange = this.SearchUsingTimeRange;
                    this.UpdateEventFrameSearchMode(this.mForward);
                    mCaseCriteria.EventFrameSearchMode = this.EventFrameSearchMode;
                    mCaseCriteria.AFStartTimeString = this.AFStartTimeString;
                    mCaseCriteria.TemplateName = this.TemplateName;
                    mCaseCriteria.Category = this.Category;
                    mCaseCriteria.MaximumCount = this.MaximumQueryCount;
                    mCaseCriteria.UseEventFrameSearchType = true;
                    mCaseCriteria.SearchType = this.SearchType;
                }
                return mCaseCriteria;
            }
            set
            {
                // The dialog keeps a clone, so later changes to the caller's object do not alter
                // the cached one. The SearchType derived below is written onto value itself, not
                // onto the clone.
                this.mCaseCriteria = value != null ? value.Clone() : null;
                if (value != null)
                {
                    if (!value.UseEventFrameSearchType)
                    {
                        AFBaseEventFrameCriteria.EventFrameSearchType searchType = AFBaseEventFrameCriteria.GetEventFrameSearchType(value.SearchMode);
                        value.SearchType = searchType;
                    }
                    this.SearchMode = value.SearchMode;
                    this.SearchType = value.SearchType;
                    this.StartTime = value.StartTime;
                    this.EndTime = value.EndTime;
                    this.NameFilter = value.NameFilter;
                    // SearchUsingTimeRange is assigned before EventFrameSearchMode, so any mode
                    // the time-range setter fills in is then overwritten by the mode in value.
                    this.SearchUsingTimeRange = value.SearchUsingTimeRange;
                    this.EventFrameSearchMode = value.EventFrameSearchMode;
                    this.AFStartTimeString = value.AFStartTimeString;
                    this.TemplateName = value.TemplateName;
                    this.Category = value.Category;
                    // Goes through the MaximumQueryCount setter, so a non-positive MaximumCount in
                    // value is ignored.
                    this.MaximumQueryCount = value.MaximumCount;
                    if (value.Analysis != null)
                    {
                        // A criteria analysis also moves Database to that analysis's database,
                        // which resyncs the pickers.
                        this.Analysis = value.Analysis;
                        this.Database = value.Analysis.Database;
                    }
                }
            }
        }

        /// <summary>Returns or sets the name filter.</summary>
        [Localizable(true)]
        public string NameFilter
        {
            get { return mNameFilter; }
            set { mNameFilter = value; }
        }

        /// <summary>Returns or sets the template name.</summary>
        [Localizable(true)]
        public string TemplateName
        {
            get { return mTemplateName; }
            set { mTemplateName = value; }
        }

        /// <summary>Returns or sets the start time.</summary>
        [Localizable(true)]
        public string StartTime
        {
            get { return mStartTime; }
            set { mStartTime = value; }
        }

        /// <summary>Returns or sets the end time.</summary>
        [Localizable(true)]
        public string EndTime
        {
            get { return mEndTime; }
            set { mEndTime = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFBaseEventFrameCriteria.EventFrameSearchType SearchType
        {
            get { return mSearchType; }
            set
            {
                mSearchType = value;
                // The control is updated only after load; before that, only the field changes.
                if (OnLoadCompleted && this.caseSearchCriteria != null)
                {
                    this.caseSearchCriteria.SearchType = value;
                }
            }
        }

        /// <summary>Returns or sets the search mode for this dialog box.</summary>
        public AFSearchMode SearchMode
        {
            // The control is the source of truth: the getter refreshes the field from the control
            // whenever the control exists, and the setter writes both.
            get 
            {
                if (this.caseSearchCriteria != null)
                {
                    this.mSearchMode = this.caseSearchCriteria.SearchMode;
                }
                return mSearchMode;
            }
            set
            {
                if (this.caseSearchCriteria != null)
                {
                    this.caseSearchCriteria.SearchMode = value;
                }
                mSearchMode = value;
            }
        }

        /// <summary>Returns or sets the category name.</summary>
        [Localizable(true)]
        public string Category
        {
            get { return mCategory; }
            set { mCategory = value; }
        }

        /// <summary>Enable multi-select in the search results.</summary>
        public bool MultiSelect
        {
            // Delegates to the view control. With multi-select on, the selection may be a
            // collection, which EndShowDialog expands into Cases.
            set { this.afViewControl.MultiSelect = value; }
            get { return this.afViewControl.MultiSelect; }
        }

        /// <summary>Returns or set value to determine if entire query result set is returned or just the selected item.</summary>
        public bool ReturnEntireQuery
        {
            get { return mbReturnEntireQuery; }
            set { mbReturnEntireQuery = value; }
        }

        /// <summary>Create the AFCases object from the AFDatabase object.</summary>
        private AFNamedCollectionList<AFCase> CreateCases()
        {
            // Owner order: Analysis first, then the criteria's analysis, then Database, else no
            // owner. Reading CaseCriteria in the second test also rewrites the cached criteria
            // from the fields.
            AFNamedCollectionList<AFCase> hcases = null;
            if (this.Analysis != null)
            {
                hcases = new AFNamedCollectionList<AFCase>(this.Analysis);
            }
            else if (this.CaseCriteria != null && this.CaseCriteria.Analysis != null)
            {
                hcases = new AFNamedCollectionList<AFCase>(this.CaseCriteria.Analysis);
            }
            else if (this.Database != null)
            {
                hcases = new AFNamedCollectionList<AFCase>(this.Database);
            }
            else
            {
                hcases = new AFNamedCollectionList<AFCase>();
            }

            return hcases;
        }

        /// <summary>Returns or sets the AFCases collection.</summary>
        public AFNamedCollectionList<AFCase> Cases
        {
            // Creates the collection on first read, so callers never get null.
            get
            {
                if (this.mCases == null)
                {
                    this.mCases = this.CreateCases();
                }
                return mCases;
            }
            // Assignment appends to the existing collection instead of replacing it, so assigning
            // twice holds both sets. A null value throws NullReferenceException in the foreach.
            // The search is then marked done.
            set
            {
                if (this.mCases == null)
                {
                    this.mCases = this.CreateCases();
                }

                foreach (AFCase sc in value)
                {
                    this.mCases.Add(sc);
                }

                this.mbSearchDone = true;
            }
        }

        /// <summary>Perform a search on the database.</summary>
        /// <param name="database">The OSIsoft.AF.AFDatabase object to search</param>
        public void Search(AFDatabase database)
        {
            // A null argument keeps the current Database. Searching needs both a database and an
            // analysis; without either, the list and the count box are left unchanged.
            try
            {
                SetWaitCursor(this, true);
                if (database != null)
                {
                    this.Database = database;
                }

                AFAnalysis analysis = this.Analysis;

                if (this.Database != null && analysis != null)
                {
                    this.UpdateTextBoxInvoke(this.txtFoundCount, OSIsoft.AF.UI.Properties.Resources.TITLE_Searching);
                    // The criteria come from the control, which holds what the user typed, with
                    // the analysis forced to the dialog's analysis.
                    AFCaseCriteria searchCriteria = this.caseSearchCriteria.CaseCriteria;
                    searchCriteria.Analysis = analysis;

                    mCases = AFCaseSearchCriteria.FindCases(searchCriteria);
                    if (mCases == null)
                    {
                        // A null result becomes an empty list owned by Database, so the count and
                        // the list still work.
                        this.mCases = new AFNamedCollectionList<AFCase>(Database);
                    }

                    //Remove the current case from the found list - allow this method to return only the current case.
                    if (this.Cases != null && this.CurrentCase != null)
                    {
                        // Example: five found cases that include CurrentCase leave four in the
                        // list.
                        this.Cases.Remove(this.CurrentCase);
                    }
                    int numberFound = this.Cases != null ? this.Cases.Count : 0;
                    // The count text fills FMT_FoundCount with the number found and the cases
                    // title.
                    string resultText = string.Format(System.Globalization.CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.FMT_FoundCount, numberFound, OSIsoft.AF.UI.Properties.Resources.IDENTITY_Cases);

                    this.UpdateTextBoxInvoke(this.txtFoundCount, resultText);

                    this.RebuildList();
                    this.mbSearchDone = true;
                    this.ClearSelections(this.afViewControl);
                }
            }
            catch (Exception exc)
            {
                // The error is shown and its message is left in the count box.
                this.DisplayErrorMessage(null, exc);
                this.UpdateTextBoxInvoke(this.txtFoundCount, exc.Message);
            }
            finally
            {
                SetWaitCursor(this, false);
            }
            // Runs after the finally block; a standalone call outside a shown dialog cleans up
            // here, because EndShowDialog will not.
            if (!this.mbShowDialogCalled)
            {
                this.Cleanup();
            }
        }

        /// <summary>Check for valid selection criteria.</summary>
        private bool ValidCriteria()
        {
            return this.caseSearchCriteria.ValidCriteria();
        }

        /// <summary>
        /// Shows Cases in the view control for the current Database. Reading Cases creates an empty
        /// collection when none exists.
        /// </summary>
        private void RebuildList()
        {
            try
            {
                this.afViewControl.AFSetObject(this.Cases, this.Database, null, null); 
            }
            catch (Exception exc)
            {
                DisplayErrorMessage(null, exc);
            }
        }

        /// <summary>
        /// While blocked, the buttons, criteria, pickers and max count box are locked and a wait
        /// cursor shows. Unblocking restores them and the remembered picker flags, and makes Search
        /// the AcceptButton in place of OK. The analysis picker is not touched.
        /// </summary>
        private void SetThreadState(bool bBlockForThread)
        {
            if (bBlockForThread)
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                this.btnOK.Enabled = false;
                this.btnClose.Enabled = false;
                this.btnSearch.Enabled = false;
                this.caseSearchCriteria.ReadOnly = true;
                PISystemEnableChange(false);
                DatabaseEnableChange(false);
                this.txtMaximumQueryCount.ReadOnly = true;
            }
            else
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
                this.btnSearch.Enabled = true;
                this.AcceptButton = this.btnSearch;
                this.btnOK.Enabled = true;
                this.btnClose.Enabled = true;
                this.caseSearchCriteria.ReadOnly = false;
                PISystemEnableChange(this.EnablePISystem);
                DatabaseEnableChange(this.EnableDatabase);
                this.txtMaximumQueryCount.ReadOnly = false;
            }
        }

        /// <summary>The event handler for pressing the search button.</summary>
        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Invalid criteria stop here before any state changes.
            if (!this.ValidCriteria())
            {
                return;
            }
            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                SetThreadState(true);
                // to show wait cursor and force form repaint
                System.Windows.Forms.Application.DoEvents();
                // After the repaint, the UI thread pauses one second and then runs the search
                // synchronously.
                System.Threading.Thread.Sleep(1000);
                this.Search(this.Database);
            }
            finally
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
                // Runs in finally, so the controls unlock even when Search throws.
                SetThreadState(false);
            }

            // Cases creates the collection if needed, so Count is always available; an empty
            // result shows a no-data message.
            if (this.Cases.Count <= 0)
            {
                DrawingHelper.DisplayErrorMessage(this, OSIsoft.AF.UI.Properties.Resources.TITLE_SearchResults, null, Resources.ERR_NoDataMatchingSearchCriteria);
            }
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// True when the OK press ran the search, so EndShowDialog keeps the full results instead
        /// of reducing them to the selection. Reset in InitializeShowDialog.
        /// </summary>
        protected bool SearchDoneOnOKPress
        {
            get { return mSearchDoneOnOKPress; }
            set { mSearchDoneOnOKPress = value; }
        }

        private bool mSearchDoneOnOKPress = false;

        /// <summary>The event handler for pressing the OK button.</summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // A stale or missing search is run before closing, and invalid criteria keep the
            // dialog open. Otherwise OK closes at once with the current results.
            if (!this.mbSearchDone)
            {
                if (!this.ValidCriteria())
                {
                    return;
                }
                this.Search(this.Database);
                this.SearchDoneOnOKPress = true;
            }
            this.DialogResult = DialogResult.OK;
        }

        protected override void UpdatePISystem(PISystem afSystem, bool bForceUpdate)
        {
            // Passes this dialog's system and database pickers to the base overload.
            UpdatePISystem(afSystem, bForceUpdate, this.afSystemPicker, this.afDatabasePicker);
        }

        protected int ExpandedHeight
        {
            get { return mExpandedHeight; }
            set { mExpandedHeight = value; }
        }

        protected override void SaveTheWindowState()
        {
            // Saves only when SaveWindowState is set and RegistryKey is non-empty. Example: height
            // 400 with ExpandedHeight 600 saves the current width with height 600.
            if (this.SaveWindowState && !AFFormBase.Empty(this.RegistryKey))
            {
                System.Drawing.Size size = this.Size;
                if(this.ExpandedHeight > 0)
                {
                    size = new System.Drawing.Size(this.Width, this.ExpandedHeight);
                }
                UserSettings.SavePositionInformation(this.RegistryKey, this.Location, size, this.WindowState);
            }
        }

        /// <summary>
        /// True for the four Between search types, false for all others.
        /// </summary>
        private bool SearchByTimeRange()
        {
            switch (this.SearchType)
            {
                case AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween:
                case AFBaseEventFrameCriteria.EventFrameSearchType.StartingBetween:
                case AFBaseEventFrameCriteria.EventFrameSearchType.EndingBetween:
                case AFBaseEventFrameCriteria.EventFrameSearchType.EntirelyBetween:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// False for the search types that constrain the end time, true for all others.
        /// </summary>
        private bool InProgressVisible()
        {
            switch (this.SearchType)
            {
                case AFBaseEventFrameCriteria.EventFrameSearchType.EndingBefore:
                case AFBaseEventFrameCriteria.EventFrameSearchType.EndingAfter:
                case AFBaseEventFrameCriteria.EventFrameSearchType.EndingBetween:
                case AFBaseEventFrameCriteria.EventFrameSearchType.EntirelyBetween:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the control's criteria back through the CaseCriteria setter, which clones them and
        /// copies them into the fields, then marks the search as stale.
        /// </summary>
        private void caseSearchCriteria_CriteriaChanged(object sender, EventArgs e)
        {
            //Save the cast critria after every key stroke in the text boxes
            CaseCriteria = this.caseSearchCriteria.CaseCriteria;
            this.mbSearchDone = false;
        }

        private void txtMaximumQueryCount_ValueChanged(object sender, EventArgs e)
        {
            // The MaximumQueryCount setter ignores non-positive values typed here.
            MaximumQueryCount = this.txtMaximumQueryCount.Value;
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Opens this dialog's topic in the AF help file and marks the event handled so it is
            // not processed further.
            AFHelp.ShowHelpTopic("AF.chm", "GUID-E7EC2CE3-7C19-4CAE-B74A-867661FCF15D.html");
            hevent.Handled = true;
        }

        private void afSystemPicker_SelectionCommitted(object sender, SelectionChangeEventArgs e)
        {
            // A committed system choice goes to UpdatePISystem without forcing an update.
            UpdatePISystem(this.afSystemPicker.PISystem, false);
        }

        /// <summary>
        /// Sets the dialog's analysis. When clearing it, the control's fields are refreshed from
        /// the database first, and then the control's analysis is set.
        /// </summary>
        private void SetAnalysis(AFAnalysis analysis)
        {
            this.Analysis = analysis;
            if (analysis == null)
            {
                this.caseSearchCriteria.UpdateTheFields(this.Database);
            }

            this.caseSearchCriteria.Analysis = analysis;
        }

        private void afAnalysisPicker_SelectionChange(object sender, SelectionChangeEventArgs e)
        {
            // Ignored before load, so selections made during setup, such as by InitializeDatabase
            // or UpdateAnalysis, do not re-enter SetAnalysis.
            if (!this.OnLoadCompleted)
            {
                return;
            }

            this.SetAnalysis(this.afAnalysisPicker.AFSelection as AFAnalysis);
        }

        /// <summary>
        /// Does nothing without cached criteria. Otherwise stores the analysis name, which
        /// UpdateAnalysis can later reselect, and saves the criteria to RegistryLocation.
        /// </summary>
        public override void SaveSearchCriteria()
        {
            if (this.mCaseCriteria != null)
            {
                if (this.Analysis != null)
                {
                    this.mCaseCriteria.PersistedAnalysisName = AFHelper.GetName(Analysis);
                }

                this.mCaseCriteria.SaveCriteria(this.RegistryLocation);
            }
        }

        public override void CollectSearchCriteria()
        {
            // Creates blank criteria if needed, restores them from RegistryLocation, then assigns
            // them through the CaseCriteria setter so the dialog's fields take the restored
            // values.
            if (this.mCaseCriteria == null)
            {
                mCaseCriteria = new AFCaseCriteria(this.mAnalysis, string.Empty);
            }
            if (this.mCaseCriteria != null)
            {
                this.mCaseCriteria.RestoreCriteria(this.RegistryLocation);
                this.CaseCriteria = this.mCaseCriteria;
            }
        }

        private void afDatabasePicker_SelectionChange(object sender, SelectionChangeEventArgs e)
        {
            // After load, a database picked by the user becomes the dialog's database, which
            // resets the view context and resyncs the pickers.
            if (!this.OnLoadCompleted)
            {
                return;
            }

            this.Database = this.afDatabasePicker.AFDatabase;
        }

        private void RestoreDefaults()
        {
            // The max count comes from UserSettings, not from kDefaultMaximumQueryCount.
            this.MaximumQueryCount = UserSettings.MaximumQueryCount;
            this.NameFilter = CaseSearchDialog.kDefaultNameFilter;
            this.StartTime = CaseSearchDialog.kDefaultStartTime;
            this.EndTime = CaseSearchDialog.kDefaultEndTime;
            this.AFStartTimeString = CaseSearchDialog.kDefaultAFStartTimeString;
            this.TemplateName = kDefaultTemplateName;
            this.Category = CaseSearchDialog.kDefaultCategory;
            this.SearchUsingMaxCount = CaseSearchDialog.kDefaultSearchUsingMaxCount;
            // SearchUsingTimeRange is assigned last, so it decides both search flags; true also
            // seeds the event frame mode if it is still None.
            this.SearchUsingTimeRange = CaseSearchDialog.kDefaultSearchUsingTimeRange;
            this.MaxCount = CaseSearchDialog.kDefaultMaxCount;
            this.SearchMode = CaseSearchDialog.kDefaultSearchMode;
            this.SearchType = CaseSearchDialog.mDefaultSearchType;
            // This later assignment from TransferSearchDialog.GetMaxTime() is the
            // AFStartTimeString value that remains.
            this.AFStartTimeString = TransferSearchDialog.GetMaxTime();

            // UpdateDialog pushes the reset fields into the control through the CaseCriteria
            // getter, then the box shows the criteria's maximum count.
            this.UpdateDialog();
            if (this.mCaseCriteria != null)
            {
                this.txtMaximumQueryCount.Value = this.mCaseCriteria.MaximumCount;
            }
        }

        private void btnRestoreDefaults_Click(object sender, EventArgs e)
        {
            RestoreDefaults();
        }

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns the tooltip, before the base disposes
            // the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies localized resources and wires the handlers for criteria
        /// changes, the max count box, Search, OK, Restore Defaults and the picker selections. OK
        /// is the AcceptButton and Close the CancelButton; Close has CausesValidation false so it
        /// can close without validating fields, and the count box is read-only and skipped by Tab.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CaseSearchDialog));
            this.caseSearchCriteria = new AFCaseSearchCriteria();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.txtMaximumQueryCount = new AFIntegerTextBoxCtrl();
            this.label2 = new System.Windows.Forms.Label();
            this.btnSearch = new System.Windows.Forms.Button();
            this.afViewControl = new AFViewControl();
            this.label11 = new System.Windows.Forms.Label();
            this.afSystemPicker = new PISystemPicker();
            this.afDatabasePicker = new AFDatabasePicker();
            this.label10 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtFoundCount = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.afAnalysisPicker = new AFAnalysisPicker();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnRestoreDefaults = new AFButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // caseSearchCriteria
            // 
            resources.ApplyResources(this.caseSearchCriteria, "caseSearchCriteria");
            this.caseSearchCriteria.Name = "caseSearchCriteria";
            this.caseSearchCriteria.SearchMode = AFSearchMode.ForwardFromEndTime;
            this.caseSearchCriteria.CriteriaChanged += new AFCaseSearchCriteria.CriteriaChangedEventHandler(this.caseSearchCriteria_CriteriaChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.label4);
            this.panel1.Name = "panel1";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // txtMaximumQueryCount
            // 
            resources.ApplyResources(this.txtMaximumQueryCount, "txtMaximumQueryCount");
            this.txtMaximumQueryCount.DefaultInteger = CaseSearchDialog.kDefaultMaximumQueryCount;
            this.txtMaximumQueryCount.Name = "txtMaximumQueryCount";
            this.txtMaximumQueryCount.Value = CaseSearchDialog.kDefaultMaximumQueryCount;
            this.txtMaximumQueryCount.ValueChanged += new AFIntegerTextBoxCtrl.ValueChangeEventHandler(this.txtMaximumQueryCount_ValueChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // afViewControl
            // 
            resources.ApplyResources(this.afViewControl, "afViewControl");
            this.afViewControl.BackColor = System.Drawing.Color.Transparent;
            this.afViewControl.DisplayPathLabel = false;
            this.afViewControl.HelpContext = 0L;
            this.afViewControl.Name = "afViewControl";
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
            this.afSystemPicker.LoginPromptSetting = PISystemPicker.LoginPromptSettingOptions.Default;
            this.afSystemPicker.Name = "afSystemPicker";
            this.afSystemPicker.ShowBegin = false;
            this.afSystemPicker.ShowDelete = false;
            this.afSystemPicker.ShowEnd = false;
            this.afSystemPicker.ShowFind = false;
            this.afSystemPicker.ShowNavigation = false;
            this.afSystemPicker.ShowNew = false;
            this.afSystemPicker.ShowNext = false;
            this.afSystemPicker.ShowPrevious = false;
            this.afSystemPicker.SelectionCommitted += new SelectionCommittedEventHandler(this.afSystemPicker_SelectionCommitted);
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
            this.afDatabasePicker.SelectionChange += new SelectionChangeEventHandler(this.afDatabasePicker_SelectionChange);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtFoundCount
            // 
            resources.ApplyResources(this.txtFoundCount, "txtFoundCount");
            this.txtFoundCount.Name = "txtFoundCount";
            this.txtFoundCount.ReadOnly = true;
            this.txtFoundCount.TabStop = false;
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
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // afAnalysisPicker
            // 
            resources.ApplyResources(this.afAnalysisPicker, "afAnalysisPicker");
            this.afAnalysisPicker.EnableFind = true;
            this.afAnalysisPicker.EnableNavigation = false;
            this.afAnalysisPicker.Name = "afAnalysisPicker";
            this.afAnalysisPicker.ShowBegin = false;
            this.afAnalysisPicker.ShowDelete = false;
            this.afAnalysisPicker.ShowEnd = false;
            this.afAnalysisPicker.ShowNavigation = false;
            this.afAnalysisPicker.ShowNew = false;
            this.afAnalysisPicker.ShowNext = false;
            this.afAnalysisPicker.ShowPrevious = false;
            this.afAnalysisPicker.SelectionChange += new SelectionChangeEventHandler(this.afAnalysisPicker_SelectionChange);
            // 
            // btnRestoreDefaults
            // 
            resources.ApplyResources(this.btnRestoreDefaults, "btnRestoreDefaults");
            this.btnRestoreDefaults.Name = "btnRestoreDefaults";
            this.toolTip.SetToolTip(this.btnRestoreDefaults, resources.GetString("btnRestoreDefaults.ToolTip"));
            this.btnRestoreDefaults.UseVisualStyleBackColor = true;
            this.btnRestoreDefaults.Click += new System.EventHandler(this.btnRestoreDefaults_Click);
            // 
            // CaseSearchDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.btnRestoreDefaults);
            this.Controls.Add(this.afAnalysisPicker);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.txtFoundCount);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.afSystemPicker);
            this.Controls.Add(this.afDatabasePicker);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.afViewControl);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.txtMaximumQueryCount);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.caseSearchCriteria);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CaseSearchDialog";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
