using System;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Dialog that lets the user pick a library and import it into a database.
    /// </summary>
    class LoadLibraryDialog : AFFormBase
    {
        #region " Attributes "

        /// <summary>
        /// Set by ShowDialog. Both list event handlers depend on it to import into.
        /// </summary>
        private AF.AFDatabase database = null;
        /// <summary>
        /// Set before Import runs, so it can hold a library even when the import then fails.
        /// </summary>
        private AF.AFLibrary library = null;
        /// <summary>
        /// Filled in ShowDialog and reused by btnOK_Click to look up the selected name.
        /// </summary>
        private AF.AFLibraries libraries = null;

        /// <summary>
        /// Setup a private listview column sorter for our efficient sorting
        /// that are active on mu list view
        /// </summary>
        private OSIsoft.AF.UI.ListViewColumnSorter lvwColumnSorter = null;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.ListView listLibraries;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderDescription;
        private System.Windows.Forms.ColumnHeader columnHeaderCreated;

        #endregion


        #region " Constructor/Destructor "

        /// <summary>
        /// Constructor of the Select Library Dialog
        /// </summary>
        public LoadLibraryDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //
            // Setup our list view sorter
            //
            lvwColumnSorter = new ListViewColumnSorter();
            // Once attached, this sorter decides the order for every Sort call on the list.
            this.listLibraries.ListViewItemSorter = lvwColumnSorter;

            SetDefaultRegistryKey();
        }

        /// <summary>
        /// Pops up the dialog
        /// </summary>
        /// <param name="window">The owner window</param>
        /// <param name="database">The AF Database</param>
        public DialogResult ShowDialog(IWin32Window window, 
                                       AF.AFDatabase database)
        {
            if (database == null)
            {
                throw new ArgumentNullException("database");
            }

            this.database = database;

            try
            {
                // BeginUpdate and EndUpdate bracket the refill so the list is not repainted for
                // each item. EndUpdate sits in finally, so painting resumes even if loading fails.
                listLibraries.BeginUpdate();
                listLibraries.Items.Clear();

                AF.PISystem pisystem = database.PISystem;
                libraries = pisystem.Libraries;
                
                foreach (AF.AFLibrary llibrary in libraries)
                {
                    ListViewItem item = listLibraries.Items.Add(llibrary.Name);
                    item.SubItems.Add(llibrary.Description);
                    // The creation time is shown as local-time text. The column click handler
                    // switches to DateTime comparison for this column.
                    item.SubItems.Add(llibrary.Created.LocalTime.ToString());
                }

                // Preselects the library whose name exactly matches the database name. A result of
                // -1 means no match, and nothing is selected.
                string libraryName = database.Name;
                int index = FindListItem(libraryName);
                if (0 <= index)
                {
                    listLibraries.Items[index].Selected = true;
                }

                this.ActiveControl = listLibraries;
            }
            catch (System.Exception ex)
            {
                // Load errors are reported, but the dialog still opens, possibly with a partly
                // filled list.
                DrawingHelper.DisplayErrorMessage(this, this.Text, null, ex);
            }
            finally
            {
                // The first order sorting that we have defaulted is on the first column
                lvwColumnSorter.SortColumn = 0;
                // The first sort uses the Name column in the list's Sorting order, which the
                // designer sets to Ascending.
                lvwColumnSorter.Order = listLibraries.Sorting;
                listLibraries.Sort();

                listLibraries.EndUpdate();
            }

            return base.ShowDialog(window);
        }

        /// <summary>
        /// Returns the user selected library
        /// </summary>
        public AF.AFLibrary Library
        {
            // Null unless a selected name was found among the libraries.
            get{return library;}
        }

        /// <summary>
        /// Gets the index of the list item that shows the given library name.
        /// </summary>
        private int FindListItem(string libraryName)
        {
            // Returns -1 when the list is empty or no item text equals the name. The == comparison
            // is ordinal and case-sensitive.
            int index=-1;
            int i=0;
            int c = listLibraries.Items.Count;
            if ( 0 < c)
            {
                for (;i<c;i++)
                {
                    if (libraryName == listLibraries.Items[i].Text)
                    {
                        index = i;
                        break;
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Adjusts the controls for localization.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            //
            // This call must be first
            //
            base.AdjustTheControlsForLocalization();

            //
            // Temporarily Disable AutoLayout
            //
            if (!AutoLayoutChildren)
            {
                // With auto layout off, the buttons keep the base layout.
                return;
            }

            try
            {
                // Layout stays suspended while Initializing is true. The finally block resets
                // both, even when an exception is swallowed.
                Initializing = true;
                this.SuspendLayout();

                //
                // Button Controls adjusting from Right side
                //
                System.Windows.Forms.Control[] buttons =
                    {
                        this.btnOK,
                        this.btnClose
                    };

                // OK and Close are laid out from the right edge.
                DrawingHelper.LayoutFromHorizontalRight(buttons);
            }
            catch (System.Exception)
            {
                // Do not rethrow exceptions in this method
                return;
            }
            finally
            {
                this.ResumeLayout();
                Initializing = false;
            }
        }

        /// <summary>
        /// Disposes this dialog.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region " Events "

        /// <summary>
        /// Handles the Double Click event of the list libraries.
        /// </summary>
        private void listLibraries_DoubleClick(object sender, System.EventArgs e)
        {
            // Nothing is imported unless ShowDialog has supplied a database.
            if (database == null)
            {
                return;
            }

            if (listLibraries.SelectedItems.Count != 1)
            {
                return;
            }

            Cursor cursor = this.Cursor;
            bool bExitOperation = false;
            DialogResult ret = DialogResult.OK;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Libraries are looked up again from the database's PISystem, not from the cached
                // collection.
                AF.AFLibraries libraries = this.database.PISystem.Libraries;
                ListViewItem item = listLibraries.SelectedItems[0];
                this.library = libraries[item.Text];
                // If no library has that name, bExitOperation stays false and the dialog stays
                // open.
                if (this.library != null)
                {
                    this.library.Import(this.database);
                    bExitOperation = true;
                }
            }
            catch (System.Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, this.Text, null, ex);
                // A failed import closes the dialog with Cancel after the error is shown.
                bExitOperation = true;
                ret = DialogResult.Cancel;
            }

            if (bExitOperation)
                this.DialogResult = ret;

            // Every exception is caught above, so the cursor is always restored here.
            this.Cursor = cursor;
        }

        /// <summary>
        /// Handles the selected index changed event of the list libraries.
        /// </summary>
        private void listLibraries_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            //
            // Disable the OK button when items are not selected on the list.
            //
            this.btnOK.Enabled = 0<listLibraries.SelectedIndices.Count;
        }

        /// <summary>
        /// Handles the Click event of the btnOK control.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            Cursor cursor = this.Cursor;
            DialogResult result = DialogResult.OK;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                // With no single selection nothing is imported, yet the dialog still closes with
                // OK.
                if (listLibraries.SelectedItems.Count == 1)
                {
                    ListViewItem item = listLibraries.SelectedItems[0];
                    library = libraries[item.Text];
                    if (library != null)
                    {
                        library.Import(database);
                    }
                }
            }
            catch (System.Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, this.Text, null, ex);
                // None keeps the dialog open after an error so the user can pick again.
                result = DialogResult.None;
            }

            // Setting DialogResult on a modal form closes it unless the value is None.
            this.DialogResult = result;
            this.Cursor = cursor;
        }
        #endregion


        /// <summary>
        /// Handles the Click event of the list libraries columns to make the items sortable.
        /// </summary>
        private void listLibraries_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if the type of sorting will be based on the date or the string.
            if (e.Column != this.columnHeaderCreated.Index)
            {
                // Every column except Created compares as text.
                lvwColumnSorter.CompareType = typeof(System.String);
            }
            else
            {
                // The Created column holds formatted local times, so it compares as DateTime.
                lvwColumnSorter.CompareType = typeof(System.DateTime);
            }
            
            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == lvwColumnSorter.SortColumn)
            {
                // Reverse the current sort direction for this column.
                if (lvwColumnSorter.Order == SortOrder.Ascending)
                {
                    lvwColumnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    lvwColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                lvwColumnSorter.SortColumn = e.Column;
                // A newly chosen column always starts in ascending order.
                lvwColumnSorter.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            this.listLibraries.Sort();
        }

        /// <summary>
        /// Called when the user clicks F1.  Overridden to provide context sensitive help.
        /// </summary>
        /// <param name="hevent"></param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // The base call runs first, so a handler can mark the request handled and suppress
            // this topic.
            base.OnHelpRequested(hevent);
            //Only do this if the event was not marked as handled.
            if (!hevent.Handled)
            {
                // Displays the help topic.
                AFHelp.ShowHelpTopic("AF.chm",
                                     "GUID-601C3CF1-EB5E-4B3E-A751-F074453DB6D5.html");
                // Marking the request handled stops it from reaching parent controls.
                hevent.Handled = true;
            }
        }

        #region " Windows Form Designer generated code "
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoadLibraryDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.listLibraries = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCreated = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();

            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";

            resources.ApplyResources(this.listLibraries, "listLibraries");
            this.listLibraries.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderDescription,
            this.columnHeaderCreated});
            this.listLibraries.FullRowSelect = true;
            this.listLibraries.MultiSelect = false;
            this.listLibraries.Name = "listLibraries";
            this.listLibraries.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listLibraries.UseCompatibleStateImageBehavior = false;
            this.listLibraries.View = System.Windows.Forms.View.Details;
            this.listLibraries.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listLibraries_ColumnClick);
            this.listLibraries.SelectedIndexChanged += new System.EventHandler(this.listLibraries_SelectedIndexChanged);
            this.listLibraries.DoubleClick += new System.EventHandler(this.listLibraries_DoubleClick);

            resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
            this.columnHeaderDescription.Name = "columnHeaderDescription";
            resources.ApplyResources(this.columnHeaderDescription, "columnHeaderDescription");
            this.columnHeaderCreated.Name = "columnHeaderCreated";
            resources.ApplyResources(this.columnHeaderCreated, "columnHeaderCreated");

            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnClose;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listLibraries);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoadLibraryDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
