/*
 * Lets the user search a PI System's contacts and pick some of them, handing the choice back
 * through Selections after the dialog closes. Before the dialog shows, InitializeShowDialog fills
 * the view with a named collection. Each Search click runs AFContact.FindContacts on a worker
 * thread while a 100 ms UI timer reports elapsed time, and SearchComplete marshals the result back
 * to the UI thread and replaces the list. The searchRun counter goes up on every Search click, so
 * SearchComplete ignores results tagged with an older run; that is how a second click cancels.
 * EndShowDialog turns the view's selection into an IAFList only when the dialog closed with OK.
 */
namespace PIAFBuilder
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Microsoft.VisualBasic;
    using OSIsoft.AF;
    using OSIsoft.AF.UI;
    using System.Threading;
    using System.Globalization;
    
    public class FindContactsDialog : AFFormBase
    {
        #region Fields

        /// <summary>
        /// Passed to AFHelper.GetNamedCollection both for the initial list and when wrapping a
        /// selection, so both requests ask for the same kind of collection.
        /// </summary>
        private const AFIdentity ListCollectionIdentity = AFIdentity.Contact;

        private PISystem system;

        /// <summary>
        /// Counts Search clicks; a result is applied only while its run number still matches. Zero
        /// means no search was ever started, which okBtn_Click checks.
        /// </summary>
        private int searchRun;
        /// <summary>
        /// Non-null while a background search is outstanding; btnSearch_Click uses it to choose
        /// between starting and cancelling. Cancelling only drops this reference, and the thread
        /// itself keeps running.
        /// </summary>
        private Thread searchThread;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so Timer_Tick can write the status
        /// text directly.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer;
        private DateTime searchStart = DateTime.Now;
        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        #region progcomp

        public FindContactsDialog(PISystem piSystem)
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();

            this.afViewControl.SelectionChanged += AfViewControl_SelectionChanged;
            this.afViewControl.ItemDoubleClick += AfViewControl_ItemDoubleClick;

            // Read-only, multi-select view: the user picks contacts here but cannot edit them.
            this.afViewControl.ReadOnly = true;
            this.afViewControl.ShowReadOnlyBackground = false;
            this.afViewControl.MultiSelect = true;

            // Index 0 maps to AFSearchField.Name in SearchField.
            this.cmbField.SelectedIndex = 0;

            this.system = piSystem;

            this.btnSearch.Text = Properties.Resources.BTN_CancelSearch;
            this.btnSearch.Text = Properties.Resources.BTN_Search;

            this.timer = new System.Windows.Forms.Timer();
            this.timer.Tick += Timer_Tick;
            this.timer.Interval = 100;
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            // Elapsed seconds since searchStart, e.g. 2.5 two and a half seconds after the click,
            // refreshed every 100 ms while the timer runs.
            this.toolStripStatusLabel.Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_Searching, (DateTime.Now - searchStart).TotalSeconds);
        }

        private void AfViewControl_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void AfViewControl_SelectionChanged(object sender, EventArgs e)
        {
            object selection = this.afViewControl.AFSelection;
            IList selections = selection as IList;
            // A null selection shows 0, a single object that is not an IList shows 1, and a list
            // shows its Count.
            this.toolStripStatusLabel.Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_SearchItemsSelected, selection == null ? 0 : selections == null ? 1 : selections.Count);
        }

        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();

            // Returns early while Initializing is set; the try block below sets it for the whole
            // of its own layout changes, so nested calls do nothing.
            if (this.Initializing)
            {
                return;
            }

            if (!AutoLayoutChildren)
            {
                return;
            }

            try
            {
                Initializing = true;
                SuspendLayout();

                // Arrange the cancel and ok buttons so that they are adjacent with
                // what's needed between them and they will look proper whether the
                // cancel button is placed to the right or left of the ok button.
                int btnCancelRight = btnCancel.Left - btnCancel.Margin.Left -
                                        btnOK.Margin.Right - btnOK.Width;
                // Example: Cancel at Left 300 with left margin 3, and OK with right margin 3 and
                // width 75, gives 300 - 3 - 3 - 75 = 219; a negative result is clamped to 0 so OK
                // is not placed past the left edge.
                if (btnCancelRight < 0)
                {
                    btnCancelRight = 0;
                }
                btnOK.Left = btnCancelRight;
            }
            catch (Exception)
            {
            }
            finally
            {
                // Layout resumes and Initializing is reset even when the adjustment throws,
                // because the catch swallows the error.
                ResumeLayout();
                Initializing = false;
            }
        }

        private IAFList mSelections;

        public IAFList Selections
        {
            get { return mSelections; }
        }

        /// <summary>
        /// Returns null unless the dialog closed with OK, so Selections reads null after Cancel.
        /// </summary>
        private IAFList GetSelections(DialogResult dr)
        {
            if (dr != DialogResult.OK)
            {
                return null;
            }

            object obj = afViewControl.AFSelection;
            if (obj == null)
            {
                // With no selection, the whole list currently held is returned: either the initial
                // collection or the last applied search result.
                return mAFList;  // presumably nothing selected so use the full list.
            }

            IAFList afl = obj as IAFList;
            if (afl != null)
            {
                return afl;
            }

            // Any other selection, a single AFObject or a plain IList, is copied into a new named
            // collection.
            afl = GetAFList(obj);
            return afl;
        }

        /// <summary>
        /// Returns null if no collection is obtained. Exceptions are swallowed, so a failure part
        /// way through returns a partly filled list. A selection of any other type yields the
        /// collection with nothing added.
        /// </summary>
        private IAFList GetAFList(object selection)
        {
            IAFList afl = null;

            try
            {
                afl = AFHelper.GetNamedCollection(ListCollectionIdentity, system) as IAFList;
                if (afl != null)
                {
                    if (selection is AFObject)
                    {
                        afl.Add(selection);
                    }
                    else
                    {
                        IList il = selection as IList;
                        if (il != null)
                        {
                            foreach (object obj in il)
                            {
                                afl.Add(obj);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return afl;
        }

        protected override void InitializeShowDialog()
        {
            base.InitializeShowDialog();

            // Runs each time the dialog is shown, resetting both mAFList and the view to a freshly
            // fetched collection before any search.
            this.mAFList = AFHelper.GetNamedCollection(ListCollectionIdentity, system) as IAFList;
            this.afViewControl.AFSetObject(this.mAFList);
        }

        protected override void EndShowDialog(DialogResult dr)
        {
            base.EndShowDialog(dr);

            // Stored so Selections can report the choice after the dialog closes; it is null for
            // any result other than OK.
            this.mSelections = GetSelections(dr);
        }
        
        /// <summary>
        /// Maps the selected combo item by position (Name, Description, Department), so a
        /// localized item maps as its English one; no selection falls back to Name.
        /// </summary>
        private AFSearchField SearchField
        {
            get
            {
                switch (cmbField.SelectedIndex)
                {
                    case 2:
                        return AFSearchField.Department;
                    case 1:
                        return AFSearchField.Description;
                    default:
                        return AFSearchField.Name;
                }
            }
        }
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Incremented on every click, whether it starts or cancels, so a search already under
            // way reports an outdated run number and SearchComplete ignores it.
            this.searchRun++;

            if (this.searchThread == null)
            {
                // Control values are read here on the UI thread and handed to the worker, so the
                // worker does not read the controls itself.
                AFSearchField field = this.SearchField;
                string text = this.txtSearch.Text;
                bool fromAd = this.chkFromAd.Checked;

                SetWaitCursor(this, true);

                ThreadStart threadStarter = () => this.RunSearch(this.searchRun, field, text, fromAd);

                this.searchThread = new Thread(threadStarter);
                // searchStart is reset before the timer starts so the first tick measures from
                // this search.
                this.searchStart = DateTime.Now;
                this.timer.Start();
                this.searchThread.Start();

                this.btnSearch.Text = Properties.Resources.BTN_CancelSearch;
            }
            else
            {
                this.timer.Stop();
                // The worker thread is not stopped; it finishes on its own, and SearchComplete
                // drops its result when the run number no longer matches.
                this.searchThread = null;
                this.btnSearch.Text = Properties.Resources.BTN_Search;

                this.toolStripStatusLabel.Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_SearchCancelled, (DateTime.Now - searchStart).TotalSeconds);
                SetWaitCursor(this, false);
            }
        }
        private IAFList mAFList;

        private delegate void SearchCompleteCallback(int run, IAFList results, Exception ex);

        private void RunSearch(int run, AFSearchField field, string text, bool fromAd)
        {
            IAFList results = null;
            Exception exc = null;
            try
            {
                // Sorted by name ascending, with Int32.MaxValue as the result limit, so the count
                // is effectively uncapped.
                results = AFContact.FindContacts(this.system, text, field, AFSortField.Name, AFSortOrder.Ascending, System.Int32.MaxValue, fromAd);
            }
            catch (Exception ex)
            {
                results = null;
                exc = ex;
            }
            finally
            {
                // Called from finally so that success and failure both end the search; on failure
                // results is null and the exception is passed along.
                SearchComplete(run, results, exc);
            }
        }

        private void SearchComplete(int run, IAFList results, Exception ex)
        {
            // The check runs on the worker thread and again on the UI thread when Invoke re-enters
            // this method, so a click made between the two still discards the result.
            if (this.searchRun == run)
            {
                if (this.InvokeRequired)
                {
                    var d = new SearchCompleteCallback(this.SearchComplete);
                    // Invoke blocks the worker until the UI thread has run the re-entered call.
                    this.Invoke(d, new object[] {run, results, ex});
                    return;
                }

                // A failed search sets mAFList to null but leaves the previous list in the view,
                // so GetSelections with nothing selected then returns null.
                this.mAFList = results;
                if (this.mAFList != null)
                {
                    this.afViewControl.AFSetObject(this.mAFList);
                }

                this.searchThread = null;
                this.timer.Stop();
                this.btnSearch.Text = Properties.Resources.BTN_Search;

                if (ex == null)
                {
                    // Example: 12 contacts found after 1.5 s are passed as 12 and 1.5 to the
                    // MSG_SearchResultsReturned format.
                    this.toolStripStatusLabel.Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_SearchResultsReturned, results == null ? 0 : results.Count, (DateTime.Now - searchStart).TotalSeconds);
                }
                else
                {
                    this.toolStripStatusLabel.Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_SearchFailed, (DateTime.Now - searchStart).TotalSeconds, ex.Message);
                }

                SetWaitCursor(this, false);
            }
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            // If Search was never clicked, OK runs the search synchronously on the UI thread with
            // run 0. Because searchRun is also 0, SearchComplete applies the results directly and
            // restores the cursor before the dialog closes.
            if (this.searchRun == 0)
            {
                AFSearchField field = this.SearchField;
                string text = this.txtSearch.Text;
                bool fromAd = this.chkFromAd.Checked;

                SetWaitCursor(this, true);

                this.RunSearch(this.searchRun, field, text, fromAd);
            }

            this.DialogResult = DialogResult.OK;
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void txtSearch_KeyPress(Object sender, KeyPressEventArgs e)
        {
            // Enter in the search box starts a search, or cancels one in progress, instead of
            // reaching the form.
            if (e.KeyChar == Convert.ToChar(Keys.Return, CultureInfo.CurrentCulture))
            {
                this.btnSearch_Click(null, null);
            }
            else
            {
                this.OnKeyPress(e);
            }
        }

        private void txtSearch_Enter(Object sender, EventArgs e)
        {
            // Clearing AcceptButton while the search box has focus keeps Enter from pressing OK;
            // Leave restores it.
            this.AcceptButton = null;
        }

        private void txtSearch_Leave(Object sender, EventArgs e)
        {
            this.AcceptButton = this.btnOK;
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            AFHelp.ShowHelpTopic(AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-989BFB52-2BA0-4A9E-AA84-5D6E190235DF.html");
            if (hevent != null)
            {
                // Marking the event handled stops it from being passed on to parent controls after
                // the topic opens.
                hevent.Handled = true;
            }
        }

        #endregion progcomp

        #region Form Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindContactsDialog));
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.cmbField = new System.Windows.Forms.ComboBox();
            this.chkFromAd = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.equalsLabel = new System.Windows.Forms.Label();
            this.btnSearch = new System.Windows.Forms.Button();
            this.afViewControl = new OSIsoft.AF.UI.AFViewControl();
            this.toolStripStatusLabel = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.SuspendLayout();
            // 
            // txtSearch
            // 
            resources.ApplyResources(this.txtSearch, "txtSearch");
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Enter += new System.EventHandler(this.txtSearch_Enter);
            this.txtSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSearch_KeyPress);
            this.txtSearch.Leave += new System.EventHandler(this.txtSearch_Leave);
            // 
            // cmbField
            // 
            this.cmbField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbField.FormattingEnabled = true;
            this.cmbField.Items.AddRange(new object[] {
            resources.GetString("cmbField.Items"),
            resources.GetString("cmbField.Items1"),
            resources.GetString("cmbField.Items2")});
            resources.ApplyResources(this.cmbField, "cmbField");
            this.cmbField.Name = "cmbField";
            // 
            // chkFromAd
            // 
            resources.ApplyResources(this.chkFromAd, "chkFromAd");
            this.chkFromAd.Name = "chkFromAd";
            this.chkFromAd.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // equalsLabel
            // 
            resources.ApplyResources(this.equalsLabel, "equalsLabel");
            this.equalsLabel.Name = "equalsLabel";
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.UseVisualStyleBackColor = true;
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
            // toolStripStatusLabel
            // 
            resources.ApplyResources(this.toolStripStatusLabel, "toolStripStatusLabel");
            this.toolStripStatusLabel.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.ReadOnly = true;
            this.toolStripStatusLabel.TabStop = false;
            // 
            // FindContactsDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.toolStripStatusLabel);
            this.Controls.Add(this.afViewControl);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.equalsLabel);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkFromAd);
            this.Controls.Add(this.cmbField);
            this.Controls.Add(this.txtSearch);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FindContactsDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Member variables

        private TextBox txtSearch;
        private ComboBox cmbField;
        private CheckBox chkFromAd;
        private Button btnOK;
        private Button btnCancel;
        private Label equalsLabel;
        private Button btnSearch;
        private AFViewControl afViewControl;
        private AFTextBoxCtrl toolStripStatusLabel;
        #endregion Member variables

        #endregion
        #endregion
    }
}
