using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using PISDK;
using System.Runtime.InteropServices;
using System.Collections;

namespace OSIsoft.PISDK.Controls
{
    /// <seealso cref="Controls.ModuleEditDlg">Code Example </seealso>
    internal class ParentEditDlg : System.Windows.Forms.Form
    {
        private bool confirmDelete = true; //whether to confirm deletion of objects
        private PIModule piModule = null; //module selected in the tree

        private ModuleNode moduleNode = null; //the tree node selected by user
        private bool isViewOnly = false;  //whether table is for viewing only (no changes/adds) or editable
        private ListViewItem selectedItem = null; //the parent list item corresponding to the currently selected module
        private ListView activeList = null; //the round robin, which list selected.
        private string selectedPath = null; //path of the selected item in the parent lists
        private int lastW;           //last size of dialog (resize algorithms)
        private int origW = 0;       //original size of the dialog
        private int nameListW = 0;   //current name list column size
        private double selectedEffDate = -1;  //currently selected Eff Date in date list
        private int lastSelectedName = -1;    //last selected item in the name list
        private string findMenuText;
        private string titleText;
        private string labelText;

        private Button closeBtn;
        private ColumnHeader columnHeader1;
        private Label tableTitle;
        private ListView nameList;
        private ListView dateList;
        private ColumnHeader columnHeader2;
        private ListView pathList;
        private ColumnHeader columnHeader3;

        private ContextMenu editMenu;
        private MenuItem mnuItemEdit;
        private MenuItem mnuItemValues;
        private MainMenu mainMenu1;
        private MenuItem menuMainEdit;
        private ContextMenu menuPaths;
        private MenuItem mnuPathFind;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Constructor of the generic Parent table dialog.
        /// </summary>
        public ParentEditDlg()
        {
            InitializeComponent();

            lastW = this.Width;
            nameListW = this.nameList.Width;
            origW = lastW;

            this.findMenuText = this.mnuPathFind.Text;
            this.titleText = this.Text;
            this.labelText = this.tableTitle.Text;
        }//constr.

        // <summary>
        // Clean up any resources being used.
        // </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    moduleNode = null;
                    piModule = null;
                }
            }
            base.Dispose(disposing);
        }//dispose

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        /// <seealso cref="ModuleEditDlg">Code Example </seealso>
        private void InitializeComponent()
        {
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("name");
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("1/1/1970 12:00 AM");
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem("\\\\server\\mod1\\mod2");
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ParentEditDlg));
            this.closeBtn = new System.Windows.Forms.Button();
            this.nameList = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.editMenu = new System.Windows.Forms.ContextMenu();
            this.mnuItemEdit = new System.Windows.Forms.MenuItem();
            this.mnuItemValues = new System.Windows.Forms.MenuItem();
            this.tableTitle = new System.Windows.Forms.Label();
            this.dateList = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.pathList = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.menuPaths = new System.Windows.Forms.ContextMenu();
            this.mnuPathFind = new System.Windows.Forms.MenuItem();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuMainEdit = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // closeBtn
            // 
            this.closeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.closeBtn.Location = new System.Drawing.Point(584, 176);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new System.Drawing.Size(84, 24);
            this.closeBtn.TabIndex = 3;
            this.closeBtn.Text = "Close";
            this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
            // 
            // nameList
            // 
            this.nameList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.nameList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.nameList.ContextMenu = this.editMenu;
            this.nameList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nameList.FullRowSelect = true;
            this.nameList.GridLines = true;
            listViewItem1.StateImageIndex = 0;
            this.nameList.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.nameList.Location = new System.Drawing.Point(8, 24);
            this.nameList.MultiSelect = false;
            this.nameList.Name = "nameList";
            this.nameList.Size = new System.Drawing.Size(154, 142);
            this.nameList.TabIndex = 5;
            this.nameList.View = System.Windows.Forms.View.Details;
            this.nameList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nameList_KeyDown);
            this.nameList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.nameList_MouseDown);
            this.nameList.Leave += new System.EventHandler(this.nameList_Leave);
            this.nameList.Enter += new System.EventHandler(this.nameList_Enter);
            this.nameList.SelectedIndexChanged += new System.EventHandler(this.nameList_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Parent Names";
            this.columnHeader1.Width = 150;
            // 
            // editMenu
            // 
            this.editMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuItemEdit,
            this.mnuItemValues});
            // 
            // mnuItemEdit
            // 
            this.mnuItemEdit.Index = 0;
            this.mnuItemEdit.Text = "Edit";
            this.mnuItemEdit.Click += new System.EventHandler(this.mnuItemEdit_Click);
            // 
            // mnuItemValues
            // 
            this.mnuItemValues.DefaultItem = true;
            this.mnuItemValues.Index = 1;
            this.mnuItemValues.Text = "Edit Values";
            this.mnuItemValues.Click += new System.EventHandler(this.mnuItemValues_Click);
            // 
            // tableTitle
            // 
            this.tableTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tableTitle.Location = new System.Drawing.Point(16, 0);
            this.tableTitle.Name = "tableTitle";
            this.tableTitle.Size = new System.Drawing.Size(648, 24);
            this.tableTitle.TabIndex = 6;
            this.tableTitle.Text = "Parents of";
            this.tableTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dateList
            // 
            this.dateList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.dateList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            this.dateList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dateList.FullRowSelect = true;
            this.dateList.GridLines = true;
            listViewItem2.StateImageIndex = 0;
            this.dateList.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem2});
            this.dateList.Location = new System.Drawing.Point(164, 24);
            this.dateList.MultiSelect = false;
            this.dateList.Name = "dateList";
            this.dateList.Size = new System.Drawing.Size(154, 142);
            this.dateList.TabIndex = 7;
            this.dateList.View = System.Windows.Forms.View.Details;
            this.dateList.Enter += new System.EventHandler(this.nameList_Enter);
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Effective Dates";
            this.columnHeader2.Width = 150;
            // 
            // pathList
            // 
            this.pathList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pathList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3});
            this.pathList.ContextMenu = this.menuPaths;
            this.pathList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pathList.FullRowSelect = true;
            this.pathList.GridLines = true;
            listViewItem3.StateImageIndex = 0;
            this.pathList.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem3});
            this.pathList.Location = new System.Drawing.Point(320, 24);
            this.pathList.MultiSelect = false;
            this.pathList.Name = "pathList";
            this.pathList.Size = new System.Drawing.Size(354, 142);
            this.pathList.TabIndex = 8;
            this.pathList.View = System.Windows.Forms.View.Details;
            this.pathList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nameList_KeyDown);
            this.pathList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.nameList_MouseDown);
            this.pathList.Enter += new System.EventHandler(this.nameList_Enter);
            this.pathList.SelectedIndexChanged += new System.EventHandler(this.pathList_SelectedIndexChanged);
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "All Parent Paths";
            this.columnHeader3.Width = 350;
            // 
            // menuPaths
            // 
            this.menuPaths.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuPathFind});
            // 
            // mnuPathFind
            // 
            this.mnuPathFind.Index = 0;
            this.mnuPathFind.Text = "Find in Tree";
            this.mnuPathFind.Click += new System.EventHandler(this.mnuItemFind_Click);
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuMainEdit});
            // 
            // menuMainEdit
            // 
            this.menuMainEdit.Index = 0;
            this.menuMainEdit.Text = "Edit";
            // 
            // ParentEditDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.closeBtn;
            this.ClientSize = new System.Drawing.Size(680, 206);
            this.Controls.Add(this.pathList);
            this.Controls.Add(this.dateList);
            this.Controls.Add(this.nameList);
            this.Controls.Add(this.tableTitle);
            this.Controls.Add(this.closeBtn);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.MinimumSize = new System.Drawing.Size(340, 120);
            this.Name = "ParentEditDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Parent Module Information";
            this.Resize += new System.EventHandler(this.ParentEditDlg_Resize);
            this.Load += new System.EventHandler(this.ParentEditDlg_Load);
            this.ResumeLayout(false);

        }
        #endregion

        #region Properties
        /// <summary>
        /// Set (or gets) the PIModule that will be edited (set) or was created or edited
        /// </summary>
        /// <seealso cref="ModuleEditDlg">Code Example</seealso>
        [Description("Get or sets the PIModule that will be edited (set) or was created or edited")]
        public ModuleNode EditModule
        {
            get { return this.moduleNode; }
            set
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(this.Name);

                // Load is re-run only when a module was already set. The first assignment before
                // showing leaves the fill to the form's Load event.
                bool callLoad = (null != this.moduleNode);
                
                this.moduleNode = value;
                // The node must be a TvwNode wrapping a PIModule. Any other node makes this cast
                // throw.
                this.piModule = (PIModule)((TvwNode)this.moduleNode).MDBObject;

                if (callLoad)
                    ParentEditDlg_Load(this, new System.EventArgs());
            }
        }//property EditModule

        /// <summary>
        /// Set (or gets) value that determines if editing is allowed
        /// </summary>
        /// <seealso cref="ModuleEditDlg">Code Example</seealso>
        [DefaultValue(false)]
        [Description("Set (or gets) value that determines if editing is allowed")]
        public bool IsViewOnly
        {
            get { return this.isViewOnly; }
            set
            {
                this.isViewOnly = value;
            }
        }

        /// <summary>
        /// Get or sets a value that defines if the user must confirm all Delete operations.
        /// </summary>
        [Description("Get or sets a value that defines if the user must confirm all Delete operations.")]
        public bool ConfirmDelete
        {
            get { return this.confirmDelete; }
            set
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(this.Name);
                this.confirmDelete = value;
            }
        }
        #endregion

        /// <summary>
        /// Generic form of the Parent table.  Shared by Module and elements.
        /// </summary>
        /// <param name="sender">object that raised this event</param>
        /// <param name="e">standard event argument</param>
        private void ParentEditDlg_Load(object sender, System.EventArgs e)
        {
            // Resets every selection marker so a re-run of Load starts clean. Note that dateList
            // and pathList are not cleared here; they refresh on the next name selection.
            this.nameList.Items.Clear();
            this.selectedPath = null;
            this.selectedEffDate = -1;
            this.lastSelectedName = -1;
            if (this.piModule == null)
                return;

            this.mnuItemValues.Enabled = !this.isViewOnly;
            this.Text = titleText + " - " + this.piModule.Name;
            this.tableTitle.Text = labelText + " " + this.piModule.Name;
            
            //Fill table of parent names:
            int count = 0;
            try
            {
                PIModule parent;
                count = this.piModule.ParentList.Count;
                //add the default parent to the list (dbase or server)
                //test to see if we got a legit parent;
                // if PIModuleDB.PIModules[pimod] fails, it is not legit
                parent = null;
                // The lookup in the database's top-level modules is a probe. A throw or null means
                // the module does not sit directly under the server, and that exception is
                // deliberately swallowed.
                try
                {
                    parent = this.piModule.Server.PIModuleDB.PIModules[this.piModule];
                }
                catch (Exception){}
                //if something was found, it is a legit parent
                if (parent != null)
                {
                    // Counts the server as a parent in addition to ParentList.
                    count ++;
                    this.selectedItem = this.nameList.Items.Add("(" + this.piModule.Server.Name + ")");
                    this.selectedPath = @"\\" + this.piModule.Server.Name;
                }
            }
            catch(System.Exception exc)
            {
                ModuleDB.reportError(this, "Error:" + exc.Message + "from arentEditDlg.load");
            }
                //fill other parents
            foreach (PIModule pimod in this.piModule.ParentList)
            {
                ListViewItem newItem = this.nameList.Items.Add(pimod.Name);
                // The parent is matched to the tree by name against the selected node's parent
                // text. That match decides which entry is bold and which path and date are
                // preselected.
                if (pimod.Name.Equals(this.moduleNode.Parent.Text))
                {
                    this.selectedItem = newItem;
                    ModuleNode parNode = (ModuleNode)this.moduleNode.Parent;
                    this.selectedPath = parNode.FullPathName;
                    // Records the effective date of the tree parent's version. fillTables uses it
                    // to bold the matching date.
                    double currEffDate = ((PITimeServer._PITime)((PIModule)((TvwNode)parNode).MDBObject).Version.EffectiveDate).UTCSeconds;
                    this.selectedEffDate = currEffDate;
                    if (Marshal.IsComObject(pimod)) Marshal.ReleaseComObject(pimod);
                }
            }
            if (this.selectedItem != null)
            {
                this.selectedItem.Font = new System.Drawing.Font(
                    this.selectedItem.Font, System.Drawing.FontStyle.Bold);
                // Setting Selected raises SelectedIndexChanged, which fills the date and path
                // tables for the bold parent.
                this.selectedItem.Selected = true;
            }
            this.nameList.Focus();
        }//function parenedit.load

        /// <summary>
        /// Event caused when clicking on the close button - disposes the dialog.
        /// </summary>
        /// <param name="sender">object that raised this event</param>
        /// <param name="e">standard event argument</param>
        private void closeBtn_Click(object sender, System.EventArgs e)
        {
            // Close disposes the form directly. It also acts as CancelButton, so Esc takes the
            // same route.
            this.Dispose(true);
        }//function closeBtn_Click

        /// <summary>
        /// Event caused when selecting an item in the parent name list.
        /// Needs to render the info for included dates, and parent path(s) tables.
        /// 
        /// </summary>
        /// <param name="sender">object that raised this event</param>
        /// <param name="e">standard event argument</param>
        private void nameList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (this.nameList.SelectedItems.Count > 0)
            {
                // Guards against a stale index after Load has refilled the list.
                if (this.lastSelectedName >= 0 && this.lastSelectedName < this.nameList.Items.Count)
                    this.nameList.Items[this.lastSelectedName].BackColor = this.nameList.BackColor;
                this.lastSelectedName = this.nameList.SelectedIndices[0];
                // Clears the highlight colour left by Leave, so the selection shows normally while
                // the list has focus.
                this.nameList.SelectedItems[0].BackColor = this.nameList.BackColor;
                //pass true if clicked on a default parent
                this.fillTables(this.nameList.SelectedItems[0].Text, 
                    this.nameList.SelectedItems[0].Equals(this.selectedItem));
            }
            this.setMenus(this.nameList);
        }//function

        /// <summary>
        /// Called when a path is selected in the Paths card - sets the active menus etc.
        /// </summary>
        /// <param name="sender">object that raised this event</param>
        /// <param name="e">standard event argument</param>
        private void pathList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.setMenus(this.pathList);
        }//function

        /// <summary>
        /// Event occurs when form is resized.  Handles moving the 2nd and 3rd list, and scaling the 
        /// second and third list.
        /// </summary>
        /// <param name="sender">object that raised this event</param>
        /// <param name="e">standard event argument</param>
        private void ParentEditDlg_Resize(object sender, System.EventArgs e)
        {
            // Enforces a minimum size, which differs in height from the form's MinimumSize.
            if (this.Width < 340)
                this.Width = 340;
            if (this.Height < 180)
                this.Height = 180;
            // Ignores changes under 3 pixels to avoid relayout jitter.
            if (System.Math.Abs(this.Width - this.lastW) >= 3)
            {
                // The name list scales with form width relative to the original width. For
                // example, 1.5 times the original width gives 1.5 times the original name-list
                // width.
                nameList.Width = (int)(((double)this.Width / this.origW) * nameListW);
                nameList.Columns[0].Width = nameList.Width - 4;
                dateList.Left = nameList.Left + nameList.Width + 2;
                dateList.Width = nameList.Width;
                dateList.Columns[0].Width = dateList.Width - 4;
                // dateList has just been set to nameList's width, so adding nameList.Width here is
                // the same as adding dateList's width.
                pathList.Left = dateList.Left + nameList.Width + 2;
                // The path list takes the remaining width, leaving 14 pixels for the border and
                // margin.
                pathList.Width = (this.Width - 14) - pathList.Left;
                pathList.Columns[0].Width = pathList.Width - 4;
                this.lastW = this.Width;
            }
        }//function
        /// <summary>
        /// Selects the last item on entry to the list/table
        /// </summary>
        /// <param name="sender">object that raised this event</param>
        /// <param name="e">standard event argument</param>
        private void nameList_Enter(object sender, System.EventArgs e)
        {
            ListView myView = (ListView)sender;
            if (myView.Items.Count > 0)
            {
                // Entering with no selection picks the first row. Otherwise, stale highlight
                // colours are reset on unselected rows.
                if (myView.SelectedItems.Count <= 0) //no selection - clicked off column
                    myView.Items[0].Selected = true;
                else
                    foreach (ListViewItem curItem in myView.Items)
                    {
                        if (curItem.BackColor != myView.BackColor && !curItem.Selected)
                            curItem.BackColor = myView.BackColor;
                    }
            }
            this.setMenus(myView);
        }

        private void nameList_Leave(object sender, System.EventArgs e)
        {
            if (this.nameList.SelectedItems.Count > 0)
                this.nameList.SelectedItems[0].BackColor = System.Drawing.SystemColors.Highlight;
        }
        /// <summary>
        /// Event handler for the Edit Context Menu Item (in both lists)
        /// </summary>
        /// <param name="sender">object that raised this event</param>
        /// <param name="e">standard event argument</param>
        private void mnuItemEdit_Click(object sender, System.EventArgs e)
        {
            ModuleEditDlg dlg = new ModuleEditDlg();
            dlg.setParentNode(null, this.piModule.Server.PIModuleDB.PIHeadingSets, this.isViewOnly, false);
            try
            {
                // Looks up the parent by the selected name. An empty selection or an unknown name
                // throws, and the error is silently ignored.
                dlg.NewNode = this.piModule.ParentList[this.nameList.SelectedItems[0].Text];
                dlg.ShowDialog(this); 
            }catch(Exception){}
            dlg = null;
        }//function

        /// <summary>
        /// Calls the attributes editor with the PIModule of the currently selected node
        /// </summary>
        /// <param name="sender">object that raised this event</param>
        /// <param name="e">standard event argument</param>
        private void mnuItemValues_Click(object sender, System.EventArgs e)
        {
            // Unlike Edit, this has no guard. A missing selection or an unknown name throws to the
            // caller.
            PIModule pim = this.piModule.ParentList[this.nameList.SelectedItems[0].Text];
            ModuleNode mod = new ModuleNode(pim,moduleNode.TreeInstData);
            moduleNode.TreeInstData.getDBDriver().getMDBTreeReference().showValuesView(mod);
        }

        /// <summary>
        /// User clicked the find item - tell the tree to locateModule
        /// </summary>
        /// <param name="sender">object that raised this event</param>
        /// <param name="e">standard event argument</param>
        private void mnuItemFind_Click(object sender, System.EventArgs e)
        {
            if (this.activeList != null)
            {
                // Assumes the active list has a selection. The Find item is disabled when it has
                // none.
                string path = this.activeList.SelectedItems[0].Text;
                MDBTreeNet myTree = this.moduleNode.TreeInstData.getDBDriver().getMDBTreeReference();
                // A non-zero return from locateModule is treated as failure.
                int ret = myTree.locateModule(path);
                if (ret != 0)
                {
                    MessageBox.Show(this,"Failed to locate the module","Module search failed!");
                }
            }
        }//function

        /// <summary>
        /// check for popup/enter activation events
        /// </summary>
        /// <param name="sender">object that raised this event</param>
        /// <param name="e">standard event argument</param>
        private void nameList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            int popupX = 0;  //popup point
            int popupY = 0;
            ListView myView = (ListView)sender;
            ListViewItem curItem = null;
            if (myView.SelectedIndices.Count < 1)
                return;
            curItem = myView.SelectedItems[0];
            // Anchors the keyboard-invoked popup 15 pixels into the selected row at its vertical
            // centre, matching where a mouse right-click would land.
            popupX = curItem.Bounds.X + 15;
            popupY = curItem.Bounds.Y + curItem.Bounds.Height / 2;
            
            if (e.KeyCode == Keys.Apps || (e.KeyCode == Keys.F10 && e.Alt))
            {
                myView.ContextMenu.Show(myView, new Point(popupX, popupY));
                e.Handled = true;
            }
            else
                if (e.KeyCode == Keys.Return && curItem != null)
                {
                    this.mnuItemEdit_Click(myView, e);
                    e.Handled = true;
                }
        }//function

        /// <summary>
        /// click event: opens the dlg or value editor for each table
        /// </summary>
        /// <param name="sender">object that raised this event</param>
        /// <param name="e">standard event argument</param>
        private void nameList_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ListView myView = (ListView)sender;
            // Acts only on double or higher clicks that land on the selected row.
            if (e.Clicks <= 1 || myView.SelectedItems.Count <= 0)
                return; //not a 2ndary click or no selection - return fast
            ListViewItem curItem = myView.SelectedItems[0];
            if (curItem.Bounds.Contains(e.X,e.Y))
            {
                if (myView == this.nameList && this.mnuItemValues.Enabled)
                    this.mnuItemValues_Click(sender,e);
                else if (myView == this.pathList && this.mnuPathFind.Enabled)
                    this.mnuItemFind_Click(sender, e);
            }
        }//function

        /// <summary>
        /// This function is used to enable/disable the right menu items for the current list (round robin)
        /// only 1on the active list can have its menu set.
        /// 
        /// </summary>
        /// <param name="currentList">
        /// the list that is now active
        /// </param>
        private void setMenus(ListView currentList)
        {
            // Records the list that last became active. Find uses it, and the main Edit menu
            // mirrors that list's context menu.
            this.activeList = currentList;
            this.menuMainEdit.MenuItems.Clear();
            if (currentList.ContextMenu == null)
                return;
            // Restores the Find text before it may be suffixed with the invalid-path note, so the
            // suffix does not accumulate.
            this.mnuPathFind.Text = this.findMenuText;
            foreach (MenuItem curItem in currentList.ContextMenu.MenuItems)
            {
                if (currentList.SelectedItems.Count == 0)
                    curItem.Enabled = false;
                else
                {
                    string curName = currentList.SelectedItems[0].Text;
                    if (currentList.Name.Equals("pathList") && 
                        !this.checkIfPathValid(currentList.SelectedItems[0].Text))
                    {
                        curItem.Enabled = false;
                        this.mnuPathFind.Text += " - Invalid QueryDate";
                    }
                    else if (curName.Equals("(" + this.piModule.Server.Name + ")") ||
                        curName.Equals(@"\\" + this.piModule.Server.Name))
                        curItem.Enabled = false;
                    else if (currentList.Name == "nameList" && curItem.Index == 1) //edit values and in list  
                        curItem.Enabled = !this.isViewOnly;
                    else
                        curItem.Enabled = true;
                }
            }
            // Rebuilds the main Edit menu from the active list's context menu, after the items
            // have been enabled or disabled.
            this.menuMainEdit.MergeMenu(currentList.ContextMenu);
        }//function

        /// <summary>
        /// This method fills the effective date(s) of the object, and the parentage paths 
        /// of the parent module
        /// </summary>
        /// <param name="parentName">
        /// The name of the parent module to get paths for (select the parent object)
        /// </param>
        /// <param name="isDefParent">
        /// true if the parent is the current default module.  This is
        /// used for the purpose marking that path/date in bold
        /// </param>
        private void fillTables(string parentName, bool isDefParent)
        {
            try
            {
                this.dateList.Items.Clear();
                this.pathList.Items.Clear();
                //default is server
                if (parentName.Equals("(" + this.piModule.Server.Name + ")"))
                {
                    ListViewItem newItem = this.pathList.Items.Add(@"\\" + this.piModule.Server.Name);
                    if (isDefParent)
                        newItem.Font = new System.Drawing.Font(
                            newItem.Font, System.Drawing.FontStyle.Bold);
                    return;
                }
                // Parent lookup is by display name. Two parents sharing a name resolve to the same
                // module here.
                ArrayList myPaths = this.getParentPaths(this.piModule.ParentList[parentName],"");
                foreach (string curPath in myPaths)
                {
                    ListViewItem newItem = this.pathList.Items.Add(curPath);
                    if (isDefParent && curPath.Equals(this.selectedPath))
                        newItem.Font = new System.Drawing.Font(
                            newItem.Font, System.Drawing.FontStyle.Bold);
                }
                PIModule curVers = this.piModule.ParentList[parentName];
                // Starts from the current version and walks backward through PrevValue. Each
                // version whose child collection holds this module adds one effective date.
                curVers = (PIModule)curVers.Version.CurrentValue();
                
                while(true)
                {
                    // A missing child makes the indexer throw. This is the expected case for
                    // versions in which the module was not a child, so that version adds no date
                    // and the walk goes on.
                    try
                    {
                    //see if our child instances are found this version;  if so we have a hit
                    PIModule child = ((PIModules)curVers.Version.ChildCollection())[this.piModule];
                    //add this eff date to the list
                    ListViewItem newItem = this.dateList.Items.Add(((PITimeServer._PITime)curVers.Version.EffectiveDate).LocalDate.ToString());
                    // UTC seconds are compared against the effective date recorded in Load. Only
                    // the matching version of the default parent is shown in bold.
                    if (isDefParent && ((PITimeServer._PITime)curVers.Version.EffectiveDate).UTCSeconds == this.selectedEffDate)
                        newItem.Font = new System.Drawing.Font(
                            newItem.Font, System.Drawing.FontStyle.Bold);
                    if (Marshal.IsComObject(child)) Marshal.ReleaseComObject(child);
                    }
                    catch(Exception){}
                    // PrevValue throwing is the only exit from this loop, so it marks the oldest
                    // version.
                    try
                    {
                        curVers = (PIModule)curVers.Version.PrevValue();
                    }
                    catch(Exception)
                    {
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                ModuleDB.reportError(this, "Error:" + exc.Message + "from ParentEditDlg.FillTables()");
            }
        }//function
        
        /// <summary>
        /// This method returns an arrylist of parent paths for the selected parent module.
        /// This is a recursive call to render paths in order higest to lowest.
        /// </summary>
        /// <param name="parent">
        /// The parent module to get paths for
        /// </param>
        /// <param name="endPath">internal for recursion; gives us path so far</param>
        /// <returns></returns>
        private ArrayList getParentPaths(PIModule parent,string endPath)
        {
            ArrayList retval = new ArrayList();
            // Paths are built from the child upward. Each level prepends "\name", so the root-most
            // module ends up first in the string.
            string newPath = @"\" + parent.Name + endPath;
            // A module with no parents (null or empty list) is a root, so the path is finished by
            // prefixing "\\server". For example, "\top\mid" becomes "\\srv\top\mid".
            if (parent.ParentList == null ||parent.ParentList.Count == 0)
                retval.Add( @"\\" + parent.Server.Name + newPath);
            else
            {
                // A module with several parents yields one path per route to a root. The list can
                // therefore hold many entries for a single parent, and it grows with every
                // branching level.
                foreach (PIModule grandpa in parent.ParentList)
                    retval.AddRange(this.getParentPaths(grandpa, newPath));   
            }
            return retval;
        }//function

        /// <summary>
        /// Determines if the path is a valid PI path in the module DB
        /// </summary>
        /// <param name="path">string containg path</param>
        /// <returns>bool: true if valid</returns>
        private bool checkIfPathValid(string path)
        {
            bool isValid = false;
            //prune leading two backslashes, and server;
            string curPath = path.Remove(0,path.IndexOf(@"\",2) + 1);
            PIModules curMods = this.piModule.Server.PIModuleDB.PIModules;
            while (true)
            {
                string modName = curPath;
                if (0 < curPath.IndexOf(@"\"))  //more after this mod name?
                    modName = curPath.Substring(0, curPath.IndexOf(@"\"));
                try
                {
                    // Walks one level deeper by name. An indexer throw on a missing name ends the
                    // loop, and the method then returns false. Any exception counts as "not
                    // found".
                    curMods = curMods[modName].PIModules;  //see if a path with this name exists
                                                           //no throws yet = it is valid
                    if (0 > curPath.IndexOf('\\'))  //valid but no sub-modules (no more backslashes)
                        return true;                //return now!
                    // Strips the matched name and its trailing backslash, so "a\b" becomes "b" for
                    // the next pass.
                    curPath = curPath.Remove(0, modName.Length + 1);
                }
                catch (Exception)
                {
                    break;
                }
            }
            return isValid;
        }
    }//main class
}//namespace
