/*
 * Lets a user browse and edit the units of measure in one UOMDatabase: an upper view lists its UOM
 * classes and a lower view lists the UOMs of whichever classes are selected. ShowDialog must be
 * called with the database. It stores the database, switches to read-only mode when write
 * permission is missing, sorts and loads the classes, then opens the form modally. Event handlers
 * do not refresh views directly. They set the ClassSelectionChanged and StatusBarUpdate flags, and
 * ExecutePostProcessEvent later rebuilds the UOM list, re-evaluates the check-in buttons and
 * refreshes the status bar. OK checks pending changes in; any other close while the database is
 * checked out to the user asks whether to discard them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Displays the list of UOM classes and UOMs. The UOMs of the selected
    /// UOMClass are listed below the classes.
    /// </summary>
    public class UOMDialog : AFFormBase
    {
        /// <summary>
        /// The database being edited, set only by ShowDialog, so it is null before that call;
        /// several handlers test for null before using it.
        /// </summary>
        UOMDatabase database;
        /// <summary>
        /// Pending request to rebuild the UOM view from the class selection, consumed and cleared
        /// by ExecutePostProcessEvent.
        /// </summary>
        bool classSelectionChanged;
        /// <summary>
        /// Pending request to point the status bar at the database, cleared only once the refresh
        /// actually runs.
        /// </summary>
        bool statusBarUpdate;
        /// <summary>
        /// Created lazily in UOMDialog_Load and used only as a source of toolbar images; it is not
        /// added to components, so Dispose releases it separately.
        /// </summary>
        AFMenu mAFMenu;
        private IContainer components;
        private Button btnOK;
        private Button btnCancel;
        private AFSplitContainer splitContainer1;
        private AFViewControl afViewCtrlUOMs;
        private AFViewControl afViewCtrlClasses;
        private Label label1;
        private Label label2;
        private ToolStrip toolStrip1;
        private AFStatusBar statusStrip;
        private ToolStripButton btnNewUOMClass;
        private ToolStripButton btnNewUOM;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnImport;
        private ToolStripButton btnExport;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton btnCheckIn;
        private ToolStripButton btnUndoCheckOut;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton btnRefresh;

        /// <summary>
        /// Initializes the components and the default registry key
        /// </summary>
        public UOMDialog()
            : base()
        {
            InitializeComponent();
            SetDefaultRegistryKey();
        }

        /// <summary>
        /// Free any components in this dialog
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (mAFMenu != null)
                {
                    mAFMenu.Dispose();
                    // Clearing the reference keeps a second Dispose call from disposing the menu
                    // again.
                    mAFMenu = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Properties

        /// <summary>
        /// Displays UOMClasses associated with the given UOM Database
        /// </summary>
        public AFViewControl ViewControlClasses => this.afViewCtrlClasses;

        /// <summary>
        /// Displays UOMs associated with the given UOM Database
        /// </summary>
        public AFViewControl ViewControlUOMs => this.afViewCtrlUOMs;

        #endregion

        #region ReadOnly

        /// <summary>
        /// Disable UI elements when we are in ReadOnly mode
        /// </summary>
        /// <param name="bReadOnly">true to enable readonly</param>
        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            base.ReadOnlyUpdated(bReadOnly);

            // In read-only mode OK is hidden and disabled, and Cancel becomes a Close button that
            // also takes Enter, so the accept key never targets a hidden button.
            if (bReadOnly)
            {
                btnOK.Visible = false;
                btnOK.Enabled = false;
                btnCancel.Text = Resources.LABEL_CloseButton;
                this.AcceptButton = btnCancel;
            }
            else
            {
                btnOK.Visible = true;
                btnOK.Enabled = true;
                btnCancel.Text = Resources.LABEL_CancelButton;
                this.AcceptButton = btnOK;
            }

            // Only the five editing buttons follow the read-only state; Export and Refresh are
            // left untouched and stay usable.
            btnNewUOMClass.Enabled = !bReadOnly;
            btnNewUOM.Enabled = !bReadOnly;
            btnImport.Enabled = !bReadOnly;
            btnCheckIn.Enabled = !bReadOnly;
            btnUndoCheckOut.Enabled = !bReadOnly;
        }

        #endregion ReadOnly

        #region ShowDialog

        /// <summary>
        /// Dialog lets you manage UOMClasses and UOMs for a database
        /// </summary>
        /// <param name="window">The parent window</param>
        /// <param name="database">The database to edit</param>
        /// <returns>cancel or otherwise</returns>
        public DialogResult ShowDialog(IWin32Window window, UOMDatabase database)
        {
            // check for null pointer
            if (database == null)
            {
                {
                    // Thrown before any field is assigned, so a failed call leaves the dialog
                    // unchanged.
                    throw new ArgumentNullException(nameof(database), Resources.MSG_UnitOfMeasureNotSpecified);
                }
            }

            // Stored before the views are loaded because the post-process step and every toolbar
            // handler read this field.
            this.database = database;

            // disable UI controls if not authorized to write to this DB
            if (database.Security == null || !database.Security.CanWrite)
            {
                // A database without a Security object is treated the same as one the user cannot
                // write to.
                ReadOnly = true;

                // These are the same buttons ReadOnlyUpdated toggles, disabled here again right
                // after ReadOnly is set.
                btnNewUOMClass.Enabled = !ReadOnly;
                btnNewUOM.Enabled = !ReadOnly;
                btnImport.Enabled = !ReadOnly;
                btnCheckIn.Enabled = !ReadOnly;
                btnUndoCheckOut.Enabled = !ReadOnly;
            }

            // to sort the classes and UOMs
            UOMClasses classes = database.UOMClasses;
            // Paged collections are not sorted; the others are sorted in place with
            // NumericStringComparer before being shown.
            if (!AFHelper.PagedCollection(classes))
            {
                classes.Sort(new NumericStringComparer<UOMClass>());
            }
            afViewCtrlClasses.AFSetObject(classes, null, null, null);
            if (classes.Count > 0)
            {
                // The UOM view is not filled here. Selecting the first class is expected to raise
                // ItemSelected, whose flag makes ExecutePostProcessEvent load that class's UOMs.
                afViewCtrlClasses.AFSelection = classes[0]; // select the first UOMClass will force classes UOM selection
            }
            else
            {
                // Just select what's inside the db's UOMCollection. 
                afViewCtrlUOMs.AFSetObject(database.UOMs, null, null, null);
            }
            // Returns OK only through btnOK_Click; btnCancel and the window's close box give
            // Cancel.
            return base.ShowDialog(window);
        }

        #endregion ShowDialog

        #region Misc

        /// <summary>
        /// Whether the class selection has been changed
        /// </summary>
        protected bool ClassSelectionChanged
        {
            get { return this.classSelectionChanged; }
            // Only setting true schedules a post-process pass; setting false merely clears the
            // request.
            set
            {
                this.classSelectionChanged = value;
                if (value)
                    this.SetPostProcessEvent();
            }
        }

        /// <summary>
        /// status
        /// </summary>
        protected bool StatusBarUpdate
        {
            get { return this.statusBarUpdate; }
            // As with ClassSelectionChanged, a true value schedules a post-process pass and false
            // does not.
            set
            {
                this.statusBarUpdate = value;
                if (value)
                    this.SetPostProcessEvent();
            }
        }

        /// <summary>
        /// Action to perform when triggered
        /// </summary>
        protected override void ExecutePostProcessEvent()
        {
            // The base work runs first, then this dialog's pending requests are handled.
            base.ExecutePostProcessEvent();

            try
            {
                // check for class selection
                if (ClassSelectionChanged)
                {
                    try
                    {
                        // The selection can be a single UOMClass, a list when several classes are
                        // selected, or neither; each case feeds the UOM view differently.
                        object selection = this.afViewCtrlClasses.AFSelection;
                        UOMClass itemClass = selection as UOMClass;
                        if (itemClass != null)
                        {
                            this.afViewCtrlUOMs.AFSetObject(itemClass.UOMs, null, null, null);
                        }
                        else
                        {
                            System.Collections.IList itemList = selection as System.Collections.IList;
                            if (itemList != null)
                            {
                                // Merges the UOMs of every selected class, keeping only those that
                                // pass AFValid. For example, selecting classes with 3 and 2 valid
                                // UOMs shows one list of 5.
                                AFNamedCollectionList<UOM> list = new AFNamedCollectionList<UOM>();
                                foreach (object item in itemList)
                                {
                                    itemClass = item as UOMClass;
                                    if (itemClass != null)
                                    {
                                        foreach (UOM itemUOM in itemClass.UOMs)
                                        {
                                            if (AFValid(itemUOM))
                                                list.Add(itemUOM);
                                        }
                                    }
                                }
                                this.afViewCtrlUOMs.AFSetObject(list, null, null, null);
                            }
                            else
                            {
                                // With no class or list selected, the whole database is handed to
                                // the UOM view.
                                this.afViewCtrlUOMs.AFSetObject(this.database, null, null, null);
                            }
                        }
                    }
                    catch
                    {
                    }
                    // Cleared even when rebuilding threw, because the empty catch lets execution
                    // reach this line; a failing selection is therefore not retried on every pass.
                    ClassSelectionChanged = false;
                }

                // Check In needs a checkout held by the current user, while Undo Check Out is
                // enabled whenever any checkout information exists; both are off in read-only
                // mode.
                btnCheckIn.Enabled = !ReadOnly && (database != null) && (database.CheckOutInfo != null) && database.CheckOutInfo.IsCheckedOutToMe;
                btnUndoCheckOut.Enabled = !ReadOnly && (database != null) && (database.CheckOutInfo != null);

                // The status bar is refreshed only while it is visible and this form is active.
                // Otherwise StatusBarUpdate stays true, and the refresh is retried on a later
                // pass.
                if (this.statusStrip.Visible &&
                    Form.ActiveForm == this &&
                        this.StatusBarUpdate)
                {
                    this.statusStrip.AFObject = this.database;
                    this.StatusBarUpdate = false;
                }
            }
            catch (System.Exception)
            {
            }
        }

        #endregion Misc

        #region Event Handlers

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                if (database != null)
                {
                    // Checks in only when there is something to commit, either unsaved edits or a
                    // checkout held by this user.
                    if (database.IsDirty || AFHelper.IsCheckedOutToMe(database))
                    {
                        database.CheckIn();
                    }
                }
                this.DialogResult = DialogResult.OK;
                // DialogResult is set before Close, which then runs UOMDialog_FormClosing.
                Close();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, Text, null, ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }

        }

        private void UOMDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                if (database != null)
                {
                    // Only a checkout held by this user triggers the prompt. Answering No cancels
                    // the close and keeps the dialog open; Yes discards the changes with
                    // UndoCheckOut(false).
                    if (AFHelper.IsCheckedOutToMe(database))
                    {
                        if (MessageBox.Show(this, Resources.Q_DiscardUOMChanges,
                            Text, MessageBoxButtons.YesNo) != DialogResult.Yes)
                        {
                            e.Cancel = true;
                            return;
                        }
                        else
                        {
                            database.UndoCheckOut(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is shown, but e.Cancel stays false, so the form still closes.
                DrawingHelper.DisplayErrorMessage(this, Text, null, ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }

        }

        private void UOMDialog_Load(object sender, EventArgs e)
        {
            // Reuses an existing menu if the form is loaded again, instead of creating a second
            // one.
            if (mAFMenu == null)
            {
                mAFMenu = new AFMenu();
            }

            // Each toolbar button takes its image from the matching menu command, so the toolbar
            // uses the menu's icons.
            btnNewUOMClass.Image = mAFMenu.GetMenuItem(AFMenu.MenuCommand.NewUOMClass).Image;
            btnNewUOM.Image = mAFMenu.GetMenuItem(AFMenu.MenuCommand.NewUOM).Image;
            btnCheckIn.Image = mAFMenu.GetMenuItem(AFMenu.MenuCommand.CheckIn).Image;
            btnUndoCheckOut.Image = mAFMenu.GetMenuItem(AFMenu.MenuCommand.UndoCheckOut).Image;
            btnImport.Image = mAFMenu.GetMenuItem(AFMenu.MenuCommand.Import).Image;
            btnExport.Image = mAFMenu.GetMenuItem(AFMenu.MenuCommand.Export).Image;
            btnRefresh.Image = mAFMenu.GetMenuItem(AFMenu.MenuCommand.Refresh).Image;

            // Requests the first status bar fill once the form exists.
            StatusBarUpdate = true;
        }

        private void afViewCtrlClasses_ItemSelected(object sender, SelectionChangeEventArgs e)
        {
            // A class change needs both a new UOM list and a status bar refresh.
            ClassSelectionChanged = true;
            StatusBarUpdate = true;
        }

        private void afViewCtrlUOMs_ItemSelected(object sender, SelectionChangeEventArgs e)
        {
            StatusBarUpdate = true;
        }

        private void afViewCtrlClasses_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            try
            {
                // A double-click runs the view's Properties command on its current selection.
                afViewCtrlClasses.MenuSelect(AFMenu.MenuCommand.Properties);
                StatusBarUpdate = true;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(AFMenu.GetMenuText(AFMenu.MenuCommand.Properties, true), ex);
            }
        }

        private void afViewCtrlUOMs_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            try
            {
                afViewCtrlUOMs.MenuSelect(AFMenu.MenuCommand.Properties);
                StatusBarUpdate = true;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(AFMenu.GetMenuText(AFMenu.MenuCommand.Properties, true), ex);
            }
        }

        private void btnNewUOMClass_Click(object sender, EventArgs e)
        {
            try
            {
                // Focus is moved to the class view first so the NewUOMClass command acts on that
                // view.
                afViewCtrlClasses.Focus();
                afViewCtrlClasses.MenuSelect(AFMenu.MenuCommand.NewUOMClass);
                StatusBarUpdate = true;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(AFMenu.GetMenuText(AFMenu.MenuCommand.NewUOMClass, true), ex);
            }
        }

        private void btnNewUOM_Click(object sender, EventArgs e)
        {
            try
            {
                // When the UOM view holds a UOMs collection, that view's own NewUOM command is
                // used. For a merged list or the database itself, AFOperations.NewUOM adds the
                // unit to database.UOMs instead.
                if (afViewCtrlUOMs.AFObject is UOMs)
                {
                    afViewCtrlUOMs.MenuSelect(AFMenu.MenuCommand.NewUOM);
                }
                else
                {
                    // doing this works on both the UOMClass object and the UOMs collection
                    AFOperations.NewUOM(this, database.UOMs, null, null, true);
                }

                afViewCtrlUOMs.Focus();
                StatusBarUpdate = true;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(AFMenu.GetMenuText(AFMenu.MenuCommand.NewUOM, true), ex);
            }
        }

        private void btnCheckIn_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Unlike btnOK_Click, this checks in without testing IsDirty, and the dialog stays
                // open.
                AFOperations.CheckIn(database);
                StatusBarUpdate = true;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(AFMenu.GetMenuText(AFMenu.MenuCommand.CheckIn, true), ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void btnUndoCheckOut_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The false argument matches the one FormClosing passes to UndoCheckOut.
                AFOperations.UndoCheckOut(this, database, false);
                StatusBarUpdate = true;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(AFMenu.GetMenuText(AFMenu.MenuCommand.CheckOut, true), ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                AFOperations.Import(this, database, null);
                StatusBarUpdate = true;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(AFMenu.GetMenuText(AFMenu.MenuCommand.Import, true), ex);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                AFOperations.Export(this, database, null);
                StatusBarUpdate = true;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(AFMenu.GetMenuText(AFMenu.MenuCommand.Export, true), ex);
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // The database is refreshed before both views, so the views reload from the
                // refreshed data.
                AFOperations.Refresh(database);
                afViewCtrlClasses.MenuSelect(AFMenu.MenuCommand.Refresh);
                afViewCtrlUOMs.MenuSelect(AFMenu.MenuCommand.Refresh);
                StatusBarUpdate = true;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(AFMenu.GetMenuText(AFMenu.MenuCommand.Refresh, true), ex);
            }
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            // Opens this dialog's help topic only when no earlier handler has handled the request,
            // then marks it handled.
            if (!hevent.Handled)
            {
                AFHelp.ShowHelpTopic("AF.chm", "GUID-B6ABBFA8-22EE-42E3-84F3-BBAA638EFE58.html");
                hevent.Handled = true;
            }
        }
        #endregion Event Handlers

        /// <summary>
        /// Builds the controls, applies their layout and text from the form's resources, and
        /// connects every event handler used above. Layout is suspended while controls are added
        /// and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UOMDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.splitContainer1 = new OSIsoft.AF.UI.AFSplitContainer();
            this.label1 = new System.Windows.Forms.Label();
            this.afViewCtrlClasses = new OSIsoft.AF.UI.AFViewControl();
            this.label2 = new System.Windows.Forms.Label();
            this.afViewCtrlUOMs = new OSIsoft.AF.UI.AFViewControl();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnNewUOMClass = new System.Windows.Forms.ToolStripButton();
            this.btnNewUOM = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnCheckIn = new System.Windows.Forms.ToolStripButton();
            this.btnUndoCheckOut = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnImport = new System.Windows.Forms.ToolStripButton();
            this.btnExport = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.statusStrip = new OSIsoft.AF.UI.AFStatusBar(this.components);
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.afViewCtrlClasses);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.label2);
            this.splitContainer1.Panel2.Controls.Add(this.afViewCtrlUOMs);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // afViewCtrlClasses
            // 
            resources.ApplyResources(this.afViewCtrlClasses, "afViewCtrlClasses");
            this.afViewCtrlClasses.BackColor = System.Drawing.Color.Transparent;
            this.afViewCtrlClasses.DisplayPathLabel = false;
            this.afViewCtrlClasses.HelpContext = ((long)(0));
            this.afViewCtrlClasses.Name = "afViewCtrlClasses";
            this.afViewCtrlClasses.ItemSelected += new OSIsoft.AF.UI.ItemSelectedEventHandler(this.afViewCtrlClasses_ItemSelected);
            this.afViewCtrlClasses.ItemDoubleClick += new OSIsoft.AF.UI.ItemDoubleClickEventHandler(this.afViewCtrlClasses_ItemDoubleClick);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // afViewCtrlUOMs
            // 
            resources.ApplyResources(this.afViewCtrlUOMs, "afViewCtrlUOMs");
            this.afViewCtrlUOMs.BackColor = System.Drawing.Color.Transparent;
            this.afViewCtrlUOMs.DisplayPathLabel = false;
            this.afViewCtrlUOMs.HelpContext = ((long)(0));
            this.afViewCtrlUOMs.Name = "afViewCtrlUOMs";
            this.afViewCtrlUOMs.ItemSelected += new OSIsoft.AF.UI.ItemSelectedEventHandler(this.afViewCtrlUOMs_ItemSelected);
            this.afViewCtrlUOMs.ItemDoubleClick += new OSIsoft.AF.UI.ItemDoubleClickEventHandler(this.afViewCtrlUOMs_ItemDoubleClick);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNewUOMClass,
            this.btnNewUOM,
            this.toolStripSeparator2,
            this.btnCheckIn,
            this.btnUndoCheckOut,
            this.toolStripSeparator1,
            this.btnImport,
            this.btnExport,
            this.toolStripSeparator3,
            this.btnRefresh});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // btnNewUOMClass
            // 
            resources.ApplyResources(this.btnNewUOMClass, "btnNewUOMClass");
            this.btnNewUOMClass.Name = "btnNewUOMClass";
            this.btnNewUOMClass.Click += new System.EventHandler(this.btnNewUOMClass_Click);
            // 
            // btnNewUOM
            // 
            resources.ApplyResources(this.btnNewUOM, "btnNewUOM");
            this.btnNewUOM.Name = "btnNewUOM";
            this.btnNewUOM.Click += new System.EventHandler(this.btnNewUOM_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // btnCheckIn
            // 
            resources.ApplyResources(this.btnCheckIn, "btnCheckIn");
            this.btnCheckIn.Name = "btnCheckIn";
            this.btnCheckIn.Click += new System.EventHandler(this.btnCheckIn_Click);
            // 
            // btnUndoCheckOut
            // 
            this.btnUndoCheckOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnUndoCheckOut, "btnUndoCheckOut");
            this.btnUndoCheckOut.Name = "btnUndoCheckOut";
            this.btnUndoCheckOut.Click += new System.EventHandler(this.btnUndoCheckOut_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // btnImport
            // 
            resources.ApplyResources(this.btnImport, "btnImport");
            this.btnImport.Name = "btnImport";
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnExport
            // 
            resources.ApplyResources(this.btnExport, "btnExport");
            this.btnExport.Name = "btnExport";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // btnRefresh
            // 
            this.btnRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // statusStrip
            // 
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.ShowID = true;
            this.statusStrip.ShowPath = true;
            // 
            // UOMDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.MinimizeBox = false;
            this.Name = "UOMDialog";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UOMDialog_FormClosing);
            this.Load += new System.EventHandler(this.UOMDialog_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
