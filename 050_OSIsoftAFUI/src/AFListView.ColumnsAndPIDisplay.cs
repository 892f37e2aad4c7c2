/*
 * Builds the column layouts and rows of the list view for PI Systems, PI Servers, a mixed
 * server-and-system list, PI points, AF databases and attributes, and wraps sorting with a wait
 * cursor. Each Display method brackets its work with SuspendLayout/BeginUpdate, records the kind
 * of collection in mCollectionIdentity, rebuilds the headers through an Add…Columns method, then
 * passes each valid object to an Add method. That Add method creates the row with
 * AddToItemsCollection, fills its cells with the matching Update method and hands the object to
 * AddObjectEvent. Column widths come from the client width divided by the column count, floored at
 * mMinimumColumnWidth. PI Server buffer status is either queued for background workers or copied
 * from PreviousItems, depending on RefreshBufferStatus, which the server display methods clear
 * after a completed pass.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Security.Principal;
using System.Security;
using System.Text;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;

namespace OSIsoft.AF.UI
{
      /// <summary>
    /// Wrapper class for a .NET ListView.
    /// </summary>
    public partial class AFListView : ListView, IAFControlSecurity
    {
        /// <summary>
        /// Returns true when any non-null entry of the pending mItems list owns the tag, as decided
        /// by ListItemOwnsTag. A null or empty mItems gives false without scanning anything.
        /// </summary>
        protected bool PendingAddItemsContainTag(object tag)
        {
            if (mItems == null || mItems.Count <= 0)
                return false;

            foreach (ListViewItem item in mItems)
            {
                if (item == null)
                    continue;

                if (ListItemOwnsTag(item, tag))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// UpdateSorter runs before Sort, so the sort uses the current sorter settings. When
        /// AllowSorting is false the sorter is still refreshed, but the rows are not reordered.
        /// </summary>
        protected void ResetSort()
        {
            UpdateSorter();

            if (AllowSorting)
            {
                SortTheList();
            }
        }

        /// <summary>
        /// Saves the cursors of the control and its parent, shows the wait cursor, then sorts with
        /// painting and layout suspended. Any exception from sorting is ignored. The finally block
        /// always resumes layout, ends the update and puts both cursors back.
        /// </summary>
        private void SortTheList()
        {
            Cursor oldCursor = Cursor;
            Cursor oldParentCursor = Parent != null ? Parent.Cursor : null;
            try
            {
                Cursor = Cursors.WaitCursor;
                if (Parent != null)
                    Parent.Cursor = Cursors.WaitCursor;

                // Processes pending messages so the wait cursor is shown before the sort blocks
                // the UI thread.
                System.Windows.Forms.Application.DoEvents();
                BeginUpdate();
                SuspendLayout();

                // An empty list is not sorted, and mListIsSorted keeps whatever value it had
                // before.
                if (Items.Count > 0)
                {
                    Sort();
                    mListIsSorted = true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even when Sort throws, so every SuspendLayout/BeginUpdate above is paired
                // with its resume call.
                ResumeLayout();
                EndUpdate();

                if (Parent != null)
                    Parent.Cursor = oldParentCursor;
                Cursor = oldCursor;
            }
        }


        protected int DefaultSortColumn { get { return mDefaultSortColumn; } set { mDefaultSortColumn = value; } }
        protected bool AddingColumn { get { return mAddingColumn; } set { mAddingColumn = value; } }

        /// <summary>
        /// Returns the index of the new header, or -1 if adding it throws. AddingColumn is true
        /// only while the header is being added, and the finally block resets it even on failure.
        /// Name keeps the raw resource text, which is the key that later Columns[name] lookups
        /// match. Text is the visible caption with ampersand and colon removed.
        /// </summary>
        protected int AddColumn(string name, int width)
        {
            int i = -1;
            try
            {
                AddingColumn = true;
                i = this.Columns.Add(new ColumnHeader());
                if (i >= 0)
                {
                    this.Columns[i].Name = name;
                    this.Columns[i].Text = DrawingHelper.StripAmpersandAndColon(name);
                    this.Columns[i].Width = width;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                AddingColumn = false;
            }

            return i;
        }
        // 
        // Summary:
        //     Gets the width of the columns given a certain number of columns.
        // 
        // Parameters:
        //   numColumns:
        //     The number of columns.
        // 
        // Returns:
        //     A width.
        protected int GetColumnWidth(int numColumns)
        {
            // With ShowNameOnly only the name column exists, so it gets the whole client width.
            // Otherwise, for example, a 600 px client with numColumns 3 gives 200 px, unless
            // mMinimumColumnWidth is larger. numColumns must be positive.
            if (ShowNameOnly)
                return Math.Max(AvailableWidth, mMinimumColumnWidth);

            return Math.Max(AvailableWidth / numColumns, mMinimumColumnWidth);
        }
        protected int GetColumnWidthRelative(int colWidth, int totalColWidth)
        {
            if (ShowNameOnly)
                return Math.Max(AvailableWidth, mMinimumColumnWidth);

            // Multiplies before dividing so integer division keeps precision. For example, 800 px
            // with colWidth 2 of a total of 5 gives 800*2/5 = 320 px, floored at the minimum
            // width.
            return Math.Max(AvailableWidth * colWidth / totalColWidth, mMinimumColumnWidth);
        }

        /// <summary>
        /// Each entry is a relative weight for the column at the same index, so the array must not
        /// be longer than Columns. For example, weights [1,2,1] on an 800 px client give 200, 400
        /// and 200 px. A total of zero divides by zero unless ShowNameOnly is set.
        /// </summary>
        private void SetRelativeColumnWidths(int[] widths)
        {
            int totalColWidth = widths.Sum();
            for (int i = 0; i < widths.Length; i++)
            {
                Columns[i].Width = GetColumnWidthRelative(widths[i], totalColWidth);
            }
        }

        /// <summary>
        /// Clamps the client width to zero or more, so the width formulas never start from a
        /// negative value.
        /// </summary>
        protected int AvailableWidth { get { return Math.Max(this.ClientSize.Width, 0); } }

        private void AddPIPointColumns()
        {
            // The width is computed for three columns before the headers are cleared. In name-only
            // mode GetColumnWidth returns the full width for the single Name column.
            int width = GetColumnWidth(3);
            Columns.Clear();
            AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Value, width);
                AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_TimeStamp, width);
            }
        }

        private void AddPISystemColumns()
        {
            // Five columns: Name, Host, User, Description, Default database. Index 4 is the one
            // UpdatePISystem checks before adding the default database cell.
            int width = GetColumnWidth(5);
            Columns.Clear();
            AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Host, width);
                AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_User, width);
                AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Description, width);
                AddColumn(OSIsoft.AF.UI.Properties.Resources.TITLE_DefaultDatabase, width);
            }
        }

        /// <summary>
        /// Rebuilds a PI System row from scratch. Cells are appended in column order, so their
        /// positions must line up with the active header layout. In the seven-column mixed layout,
        /// a connected system gets host, user, an empty buffer-status cell, description, Type at
        /// index 5 and default database at index 6. A disconnected system gets only host, then is
        /// padded up to Type. In the five-column layout, a connected system gets host, user,
        /// description and default database at index 4.
        /// </summary>
        private void UpdatePISystem(ListViewItem item, PISystem system)
        {
            if (item == null)
                return;
            if (!AFValid(system))
                return;
            try
            {
                // Starting from an empty row makes repeated updates append cells at the right
                // indexes instead of after stale cells.
                item.SubItems.Clear();
                item.Tag = system;
                item.Text = system.Name;
                item.ImageKey = GetStateImageKey(system);

                if (!ShowNameOnly)
                {
                    item.SubItems.Add(system.ConnectionInfo.Host);
                    bool connected = system.ConnectionInfo.IsConnected;
                    if (connected)
                    {
                        item.SubItems.Add(system.CurrentUserIdentityString);
                        if (PIServerAndSystemCollection)
                        {
                            // Keeps the Buffer status slot (index 3 of the mixed layout) occupied,
                            // so the description lands under the Description column.
                            item.SubItems.Add(string.Empty); // Buffer status
                        }
                        // The description cell is added only when a fourth column exists.
                        if (Columns.Count > 3)
                        {
                            item.SubItems.Add(system.Description);
                        }
                    }
                    if (PIServerAndSystemCollection)
                    {
                        // Looks up the Type column by its resource key. If found, the row is
                        // padded with empty cells up to its index before the server-or-collective
                        // label is appended. For example, a disconnected system holds 2 cells, so
                        // 3 empties are added and Type lands at index 5.
                        ColumnHeader colTYPE = FindColumnHeader(OSIsoft.AF.UI.Properties.Resources.TITLE_Type);
                        if (colTYPE != null && colTYPE.Index >= 0)
                        {
                            // Fix data to line up with column(s)     
                            for (int x = item.SubItems.Count; x < colTYPE.Index; x++)
                            {
                                // Padding is needed when the system is disconnected, because no
                                // user, buffer or description cells were appended.
                                item.SubItems.Add(string.Empty);
                            }

                            // Add Type
                            if (!AFHelper.IsCollective(system))
                                item.SubItems.Add(OSIsoft.AF.UI.Properties.Resources.TYPE_AFServer);
                            else
                                item.SubItems.Add(OSIsoft.AF.UI.Properties.Resources.TYPE_AFCollective);
                        }
                    }

                    // Set DefaultDatabase for connected PISystem   
                    if (connected)
                    {
                        // In the five-column layout index 4 is Default database. In the
                        // seven-column mixed layout the row already holds 6 cells at this point,
                        // so the appended cell lands at index 6, which is also the Default
                        // database column.
                        int columnDefaultDB = 4;
                        if (Columns.Count > columnDefaultDB)
                        {
                            // The default database can be null, and then no cell is added for it.
                            AFDatabase defaultDatabase = system.Databases.DefaultDatabase;
                            if (defaultDatabase != null) // Might have a failed default
                                item.SubItems.Add(defaultDatabase.Name); // System default database
                        }
                    }
                }

                // Set tooltip   
                string tooltip;
                // The tooltip is set only for a connected system. It shows the current identity,
                // and when the authentication type is non-empty, a line break followed by that
                // type. A disconnected system gets no tooltip.
                if (system.ConnectionInfo.IsConnected)
                {
                    string authInfo = system.ConnectionInfo.AuthenticationType;
                    if (!String.IsNullOrEmpty(system.ConnectionInfo.AuthenticationType))
                    {
                        tooltip = string.Format(CultureInfo.CurrentCulture,
                                                        OSIsoft.AF.UI.Properties.Resources.TT_ConnectionInfo_AuthenticationInfo,
                                                        system.CurrentUserIdentityString,
                                                        Environment.NewLine,
                                                        authInfo);
                    }
                    else
                    {
                        tooltip = string.Format(CultureInfo.CurrentCulture,
                                                        OSIsoft.AF.UI.Properties.Resources.TT_ConnectionInfo,
                                                        system.CurrentUserIdentityString);
                    }
                }
                else
                {
                    tooltip = null;
                }

                item.ToolTipText = tooltip;
            }
            catch (Exception inEx)
            {
                // Unwraps one level of TargetInvocationException so the row shows the underlying
                // message. The message in angle brackets replaces the name, and any cells already
                // appended stay in place.
                Exception ex = inEx;

                if (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;

                item.Text = "<" + ex.Message + ">"; ;
            }
        }
          
        private ListViewItem AddPISystem(PISystem system )
        {
            // A system without a name gets no row, and null is returned to the caller.
            if (system.Name == null)
                return null;
                
            // UpdatePISystem returns early if this call yields a null item. AddObjectEvent is
            // still called with the system afterwards.
            ListViewItem item = AddToItemsCollection(system.Name);
            UpdatePISystem(item, system);
            AddObjectEvent(system);
            return item;
        }

        private void AddPIServerColumns()
        {
            // Five columns: Name, Host, User, Buffer status, Description. Index 3 is the
            // buffer-status cell that AddSubItemFromCache reads and AddSubItemFromBufferStatus
            // fills.
            int width = GetColumnWidth(5);
            Columns.Clear();
            AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Host, width);
                AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_User, width);
                AddColumn(OSIsoft.AF.UI.Properties.Resources.TITLE_BufferStatus, width);
                AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Description, width);
            }
        }

        /// <summary>
        /// Fills a PI Server row either by appending cells (addItem) or by overwriting existing
        /// cells in place, with itemIndex pointing at the next cell to overwrite. The whole update
        /// runs under bufferStatusLock, so it is serialised with any other code that takes the same
        /// lock.
        /// </summary>
        private void UpdatePIServer(ListViewItem item, PIServer server)
        {
            lock (bufferStatusLock)
            {
                if (item == null)
                    return;
                if (!AFValid(server))
                    return;
                try
                {
                    // By default a row holding only the name cell is filled by appending, and a
                    // longer row is overwritten in place.
                    bool addItem = item.SubItems.Count <= 1;
                    if (PIServerAndSystemCollection)
                    {
                        ColumnHeader colTYPE = FindColumnHeader(OSIsoft.AF.UI.Properties.Resources.TITLE_Type);
                        if (colTYPE != null && colTYPE.Index >= 0)
                        {
                            // In the mixed layout, a row is overwritten in place only when its
                            // cell count equals the Type column index (5 in the seven-column
                            // layout). Any other count clears and rebuilds the row.
                            addItem = (item.SubItems.Count == colTYPE.Index) ? false : true;
                        }
                    }

                    if (addItem)
                        item.SubItems.Clear();

                    // Index 0 is the name cell, so overwriting starts at the host cell. itemIndex
                    // only advances on the overwrite path.
                    int itemIndex = 1;
                    item.Tag = server;
                    item.Text = server.Name;
                    item.ImageKey = GetStateImageKey(server);
                    if (!ShowNameOnly)
                    {
                        if (addItem)
                            item.SubItems.Add(server.ConnectionInfo.Host);
                        else
                        {
                            item.SubItems[itemIndex].Text = server.ConnectionInfo.Host;
                            itemIndex++;
                        }
                        if (server.ConnectionInfo.IsConnected)
                        {
                            if (addItem)
                                item.SubItems.Add(server.CurrentUserIdentityString);
                            else
                            {
                                item.SubItems[itemIndex].Text = server.CurrentUserIdentityString;
                                itemIndex++;
                            }
                        }
                        else if (addItem)
                            item.SubItems.Add(string.Empty);
                        else
                        {
                            item.SubItems[itemIndex].Text = string.Empty;
                            itemIndex++;
                        }

                        //Buffer Status 
                        try
                        {
                            // When RefreshBufferStatus is set, the server is queued for a
                            // background check and the cell shows a pending message. Otherwise the
                            // cell text is copied from the row with the same name in
                            // PreviousItems.
                            if (RefreshBufferStatus)
                            {
                                AddSubItemFromBufferStatus(item, server);
                                // catch both inner and outer exceptions
                            }
                            else
                            {
                                AddSubItemFromCache(item, PreviousItems);
                            }
                        }
                        catch (Exception inEx)
                        {
                            // A failure while filling buffer status appends the error message as a
                            // cell, preferring the inner exception's message when there is one.
                            Exception ex = inEx;
                            if (ex.InnerException == null)
                                item.SubItems.Add(ex.Message);
                            else
                                item.SubItems.Add(ex.InnerException.Message);
                        }
                        finally
                        {
                            // Advances past the buffer-status cell whichever path ran, including
                            // after a failure.
                            ++itemIndex;
                        }

                        if (server.ConnectionInfo.IsConnected)
                        {
                            // Appends when adding, or when the row is too short to hold index
                            // itemIndex. For example, a 4-cell row with itemIndex 4 gets the
                            // description appended as cell 4.
                            if (addItem || item.SubItems.Count <= itemIndex)
                                item.SubItems.Add(server.Description);
                            else
                            {
                                item.SubItems[itemIndex].Text = server.Description;
                                itemIndex++;
                            }
                        }
                        else if (addItem || item.SubItems.Count <= itemIndex)
                            item.SubItems.Add(string.Empty);
                        else
                        {
                            item.SubItems[itemIndex].Text = string.Empty;
                            itemIndex++;
                        }

                        if (PIServerAndSystemCollection)
                        {
                            ColumnHeader colTYPE = FindColumnHeader(OSIsoft.AF.UI.Properties.Resources.TITLE_Type);
                            if (colTYPE != null && colTYPE.Index >= 0)
                            {
                                // When adding, the row is padded with empty cells up to the Type
                                // column. When overwriting, the cells from itemIndex up to that
                                // column are blanked, so Type is written at its own index.
                                if (addItem)        // Only when Adding items this if statement is needed.
                                {
                                    // Fix item object's subitems position  
                                    for (int x = item.SubItems.Count; x < colTYPE.Index; x++)
                                    {
                                        item.SubItems.Add(string.Empty);
                                    }
                                }
                                else
                                {
                                    for (; itemIndex < colTYPE.Index; ++itemIndex)
                                    {
                                        item.SubItems[itemIndex].Text = string.Empty;
                                    }
                                }
                                    
                                // The inner if/else chooses between appending and overwriting. The
                                // trailing else belongs to the IsCollective test and handles
                                // collectives.
                                if (!AFHelper.IsCollective(server))
                                    if (addItem)
                                        item.SubItems.Add(OSIsoft.AF.UI.Properties.Resources.TYPE_PIServer);
                                    else
                                    {
                                        item.SubItems[itemIndex].Text = OSIsoft.AF.UI.Properties.Resources.TYPE_PIServer;
                                        itemIndex++;
                                    }

                                else
                                    if (addItem)
                                    item.SubItems.Add(OSIsoft.AF.UI.Properties.Resources.TYPE_PICollective);
                                else
                                {
                                    item.SubItems[itemIndex].Text = OSIsoft.AF.UI.Properties.Resources.TYPE_PICollective;
                                    itemIndex++;
                                }
                            }
                        }
                    }

                    // Set tooltip   
                    string tooltip;
                    // A connected server's tooltip shows the current identity, using a warning
                    // format when AFHelper.UnsupportedVersion reports the server version as
                    // unsupported. A disconnected server gets no tooltip.
                    if (server.ConnectionInfo.IsConnected)
                    {
                        if (!AFHelper.UnsupportedVersion(server))
                        {
                            tooltip = string.Format(CultureInfo.CurrentCulture,
                                                    OSIsoft.AF.UI.Properties.Resources.TT_ConnectionInfo,
                                                    server.CurrentUserIdentityString);
                        }
                        else
                        {
                            tooltip = string.Format(CultureInfo.CurrentCulture,
                                                    OSIsoft.AF.UI.Properties.Resources.TT_ConnectionInfoWithPIServerVersionIsUnsupportedWarning,
                                                    server.CurrentUserIdentityString);
                        }
                    }
                    else
                    {
                        tooltip = null;
                    }

                    item.ToolTipText = tooltip;
                }
                catch (Exception inEx)
                {
                    // Same error display as UpdatePISystem: one level of TargetInvocationException
                    // is unwrapped and the message replaces the row name.
                    Exception ex = inEx;

                    if (ex is TargetInvocationException && ex.InnerException != null)
                        ex = ex.InnerException;

                    item.Text = "<" + ex.Message + ">"; ;
                }
            }
        }

        private void AddSubItemFromCache(ListViewItem item, ListView.ListViewItemCollection PreviousItems)
        {
            // Searches PreviousItems linearly by display text, and the first row with the same
            // name wins. Its cell 3 (Buffer status) is copied as a new cell. The matched row must
            // hold at least four cells; if it does not, the indexer throws into the caller's
            // catch, which appends the error message instead.
            foreach (ListViewItem someItem in PreviousItems)
            {
                if (someItem.Text == item.Text)
                {
                    item.SubItems.Add(someItem.SubItems[3].Text); // BufferStatus
                    return;
                }
            }

            // No earlier row with this name gives an empty buffer-status cell, so the following
            // cells stay aligned.
            item.SubItems.Add(String.Empty);
        }

        // Queues the item for a BufferStatus check - this routine will add the pending subitem if it does not exist.
        private void AddSubItemFromBufferStatus(ListViewItem item, PIServer server)
        {
            // The queue of rows awaiting a buffer-status check is created on first use.
            if (itemPISystemPairsToCheck == null)
            {
                itemPISystemPairsToCheck = new List<ItemPIServerPair>();
            }

            // Set Initial Status Message 
            if (item.SubItems.Count > 3)
            {
                // A row that already has cell 3 gets it overwritten. A row with exactly three
                // cells gets the pending cell appended. A shorter row gets no placeholder but is
                // still queued.
                item.SubItems[3].Text = OSIsoft.AF.UI.Properties.Resources.MSG_Pending;
            }
            else if (item.SubItems.Count == 3)
            {
                item.SubItems.Add(OSIsoft.AF.UI.Properties.Resources.MSG_Pending);
            }
            itemPISystemPairsToCheck.Add(new ItemPIServerPair(item, server));

            // workersRemaining is cleared by KickOffBackgroundWorkerIfPossible once every worker
            // slot has been started. After that, queuing more pairs starts no new worker from
            // here.
            if (workersRemaining)
            {
                KickOffBackgroundWorkerIfPossible();
            }
        }

        // Synchronization
        private void KickOffBackgroundWorkerIfPossible()
        {
            // Starts at most one worker per call: the first slot that has never run. The slot is
            // created lazily, its DoWork and RunWorkerCompleted handlers are attached once,
            // guarded by EverWorked, and it is started with its slot index in the argument. For
            // example, with a 3-slot array, the fourth call finds no unused slot and leaves
            // workersRemaining false. The workers array must already exist; the server display
            // methods create it before adding rows.
            workersRemaining = false;
            for (int index = 0; index < workers.Count(); index++)
            {
                AbortableBackgroundWorker bw = workers[index];
                if (bw == null)
                    bw = workers[index] = new AbortableBackgroundWorker();

                if (!bw.EverWorked)
                {
                    bw.EverWorked = true;
                    bw.DoWork += new DoWorkEventHandler(bw_DoWork);
                    bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                    BackgroundWorkerArgument arg = new BackgroundWorkerArgument();
                    arg.BackgroundWorkerIndex = index; // indicate which bw we are using
                    bw.RunWorkerAsync(arg);
                    workersRemaining = true; // we have started one, might be more
                    return;
                }
            }
        }

        private ListViewItem AddPIServer(PIServer piserver)
        {
            // Mirrors AddPISystem: an unnamed server gets no row, otherwise the row is filled and
            // the server is passed to AddObjectEvent.
            if (piserver.Name == null)
                return null;

            ListViewItem item = AddToItemsCollection(piserver.Name);
            UpdatePIServer(item, piserver);
            AddObjectEvent(piserver);
            return item;
        }

        // 
        // Summary:
        //     Checks if a 'valid' AFObject was passed in, which is not "deleted" or "checked-in"
        // 
        // Parameters:
        //   inObj:
        //     AFObject
        // 
        // Returns:
        //     A boolean (True = valid, False = not valid)
        protected bool AFValid(object inObj)
        {
            // Every Display and Update method in this class checks objects through this wrapper
            // and skips or returns early on a false result.
            return AFHelper.AFValid(inObj);
        }

        protected bool FilterChecked { get { return mFilterChecked; } set { mFilterChecked = value; } }

        protected bool ExcludePISystems
        {
            get
            {
                // The filter is inspected only on the first read and the result is cached.
                // mExcludePISystems changes only when mAFFilter is an AFListFilter, and then it is
                // true exactly for ExcludeCollectives. A later change of filter is not seen unless
                // FilterChecked is cleared.
                if (!FilterChecked)
                {
                    FilterChecked = true; // ensure this test only goes on once
                    if (mAFFilter is AFListFilter)
                    {
                        FilterChecked = true; // ensure this check only happens once
                        mExcludePISystems = ((AFListFilter)mAFFilter == AFListFilter.ExcludeCollectives);
                    }
                }
                return mExcludePISystems;
            }
        }

        private void DisplayPISystems(PISystems afSystems)
        {
            try
            {
                // The finally block runs even on the early return for a null collection. That
                // return leaves the Name-only or five-column headers with no rows.
                this.SuspendLayout();
                BeginUpdate();
                mCollectionIdentity = AFIdentity.System;

                AddPISystemColumns();
                if (afSystems == null)
                    return;
                // CollectionParent is the PISystems collection itself, and it is passed to
                // AddObjectEvent before any rows are added.
                CollectionParent = afSystems;
                AddObjectEvent(CollectionParent);
                foreach (PISystem afSystem in afSystems)
                {
                    if (!AFValid(afSystem))
                        continue;

                    // Collectives are skipped only when the list filter asks for
                    // ExcludeCollectives.
                    if (ExcludePISystems && AFHelper.IsCollective(afSystem))
                        continue;

                    AddPISystem(afSystem);
                }
            }
            finally
            {
                EndUpdate();
                this.ResumeLayout();
            }
        }

        private void DisplayCommonServer(System.Collections.IList list)
        {
            // Does nothing unless the list is in mixed server-and-system mode, which is also what
            // makes the Update methods add Type cells.
            if (!PIServerAndSystemCollection)
                return;
            try
            {
                this.SuspendLayout();
                BeginUpdate();
                mCollectionIdentity = AFIdentity.ServerCommon;

                AddPICommonColumns();

                CollectionParent = null;

                // Background workers
                PIServers afPIServers = AFHelper.PIServers;
                if (workers == null)
                {
                    // The worker array is sized once, on the first call, to at most five slots.
                    // For example, 8 PI Servers give 5 slots and 2 give 2. Later calls keep the
                    // first size even if the server count changes, and zero servers give an empty
                    // array in which no worker can start.
                    int workerCount = Math.Min(afPIServers.Count, 5);
                    workers = new AbortableBackgroundWorker[workerCount]; // this field is never set to null
                }

                // Events
                AddObjectEvent(afPIServers);

                PISystems afPISystems = new PISystems();
                AddObjectEvent(afPISystems);

                // An empty or null list returns before RefreshBufferStatus is cleared, so the next
                // call still queues live buffer checks.
                if (list == null || list.Count <= 0)
                    return;
                foreach (object common in list)
                {
                    AddPICommon(common);
                }

                // After a full pass, later redisplays copy buffer status from PreviousItems
                // instead of querying the servers again.
                RefreshBufferStatus = false;    // Remember the buffer status for the next call
            }
            finally
            {
                EndUpdate();
                this.ResumeLayout();
            }
        }

        private void AddPICommonColumns()
        {
            // The width is a seventh of the client width, and the name column gets twice that. For
            // example, a 700 px client gives 100 px columns and a 200 px name column, 800 px in
            // total. Column indexes are 0 Name, 1 Host, 2 User, 3 Buffer status, 4 Description, 5
            // Type, 6 Default database.
            int width = GetColumnWidth(7);
            Columns.Clear();
            AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Name, width * 2);
            if (!ShowNameOnly)
            {
                AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Host, width);
                AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_User, width);
                AddColumn(OSIsoft.AF.UI.Properties.Resources.TITLE_BufferStatus, width);
                AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Description, width);
                AddColumn(OSIsoft.AF.UI.Properties.Resources.TITLE_Type, width);
                AddColumn(OSIsoft.AF.UI.Properties.Resources.TITLE_DefaultDatabase, width);
            }
        }

        private string GetHost(object common)
        {
            // Returns the connection host for a PI Server or PI System. It returns an empty string
            // for an invalid object or any other type. The PI Server test runs first.
            if (!AFValid(common))
                return string.Empty;

            PIServer piservice = common as PIServer;
            if (piservice != null)
                return piservice.ConnectionInfo.Host;

            PISystem afsystem = common as PISystem;
            if (afsystem != null)
            {
                return afsystem.ConnectionInfo.Host;
            }

            return string.Empty;
        }

        private ListViewItem AddPICommon(object common)
        {
            // Invalid or unnamed objects get no row. A PISystem or PIServer is filled by its own
            // Update method. Any other type keeps a name-only row but is still passed to
            // AddObjectEvent.
            if (!AFValid(common))
                return null;

            string name = AFHelper.GetName(common);
            if (string.IsNullOrEmpty(name)) return null;

            ListViewItem item = AddToItemsCollection(name);

            if (item != null)
            {
                if (common is PISystem)
                    UpdatePISystem(item, common as PISystem);
                else if (common is PIServer)
                    UpdatePIServer(item, common as PIServer);

                AddObjectEvent(common);
            }

            return item;
        }

        private void DisplayPIServers(PIServers piServers)
        {
            try
            {
                this.SuspendLayout();
                BeginUpdate();
                // Unlike the mixed display, a null collection returns right after the headers are
                // built.
                mCollectionIdentity = AFIdentity.PIServer;

                AddPIServerColumns();

                if (piServers == null)
                    return;

                // Background workers
                if (workers == null)
                {
                    // Same one-time sizing as the mixed display: at most five worker slots, based
                    // on the server count at the first call.
                    int workerCount = Math.Min(piServers.Count, 5);
                    workers = new AbortableBackgroundWorker[workerCount]; // this field is never set to null
                }

                CollectionParent = piServers;
                AddObjectEvent(CollectionParent);

                foreach (PIServer server in piServers)
                {
                    if (!AFValid(server))
                        continue;

                    AddPIServer(server);
                }

                // Reached only after every server row is added. From then on, buffer status comes
                // from the previous rows' cached text.
                RefreshBufferStatus = false;    // Remember the buffer status for the next call
            }
            finally
            {
                EndUpdate();
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Shows PI points, optionally with their current values. When GetPointDataValues is set
        /// and the list is a List&lt;PIPoint&gt;, one bulk PIPointList.EndOfStream call fetches the
        /// values, and the list is replaced by the returned AFValues, so each row can fill value
        /// and timestamp cells. A null or empty result keeps the original points.
        /// </summary>
        private void DisplayAFPIPoints(System.Collections.IList list)
        {
            try
            {
                this.SuspendLayout();
                BeginUpdate();
                mCollectionIdentity = AFIdentity.PIPoint;

                AddAFPIPointColumns();

                CollectionParent = null;

                if (list == null || list.Count <= 0)
                    return;
                if (GetPointDataValues)     // If we need to get values then call GetValues
                {
                    if (list is List<PIPoint>)
                    {
                        PIPointList pipl = new PIPointList(list as List<PIPoint>);
                        AFListResults<PIPoint, AFValue> result = pipl.EndOfStream();
                        if (result != null && result.Count > 0)
                        {
                            list = result.ToList<AFValue>(); // The "real" points are used under this way
                        }
                    }
                }
                // Entries may be PIPoint or AFValue objects. AddAFPIPoint unwraps the point from
                // an AFValue.
                foreach (object piPoint in list)
                {
                    AddAFPIPoint(piPoint);
                }
            }
            finally
            {
                EndUpdate();
                this.ResumeLayout();
            }
        }

        internal static List<string> AFPIPointAttributes()
        {
            // The default list of two point attribute names is built once and cached in a static
            // field. Every caller gets the same instance, so changing it changes the default for
            // every list view.
            if (mAFPIPointAttributes != null)
                return mAFPIPointAttributes;
            mAFPIPointAttributes = new List<string>();
            mAFPIPointAttributes.Add("descriptor");
            mAFPIPointAttributes.Add("displaydigits");

            return mAFPIPointAttributes;
        }

        private List<string> GetAFPIPointAttributes()
        {
            // A List<string> set as AFFilter replaces the default attribute names for both the
            // columns and the cell values.
            if (AFFilter is List<string>)
                return AFFilter as List<string>;
            else
                return AFPIPointAttributes();
        }

        private void AddAFPIPointColumns()
        {
            // The base count of 3 plus the attribute count sets the width divisor. For example,
            // the two default attributes give a fifth of the client width for each of the four
            // columns created. The cell layout is 0 Name, 1 PI Server, then one column per
            // non-empty attribute name in list order.
            int attrCount = 3;
            List<string> attributes = GetAFPIPointAttributes();
            if (attributes != null && attributes.Count > 0)
                attrCount += attributes.Count;

            int width = GetColumnWidth(attrCount);
            Columns.Clear();
            AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(OSIsoft.AF.UI.Properties.Resources.TYPE_PIServer, width);
                if (attributes != null && attributes.Count > 0)
                {
                    foreach (string attribute in attributes)
                    {
                        if (string.IsNullOrEmpty(attribute))
                            continue;
                        string name = attribute;
                        // The header uses the localized attribute name when one exists, otherwise
                        // the raw name. The timestamp and value lookups below match only when that
                        // header text equals the AS_TimeStamp or AS_Value resource.
                        string resourceString = PIServerHelper.GetLocalizedPIPointAttribute(attribute); // will not throw exceptions
                        if (!string.IsNullOrEmpty(resourceString))
                            name = resourceString;
                        AddColumn(name, width);
                        if (name.Equals(OSIsoft.AF.UI.Properties.Resources.AS_TimeStamp))
                        {
                            // The timestamp column is registered with AddTagSortColumn, and
                            // AddAFPIPoint stores a parsed DateTime in each of its cells' Tag. The
                            // value column is registered for alphanumeric sorting.
                            AddTagSortColumn(Columns[OSIsoft.AF.UI.Properties.Resources.AS_TimeStamp].Index);
                        }
                        else if (name.Equals(OSIsoft.AF.UI.Properties.Resources.AS_Value))
                        {
                            AddAlphaNumericSortColumns(Columns[OSIsoft.AF.UI.Properties.Resources.AS_Value].Index);
                        }
                    }
                }
            }
        }

        private ListViewItem AddAFPIPoint(object piPoint)
        {
            // An AFValue is unwrapped to its PIPoint for validation and naming. The original
            // AFValue is still passed to UpdateAFPIPoint, so its value and timestamp can fill
            // their cells.
            AFValue afValue = piPoint as AFValue;
            if (afValue != null)
                piPoint = afValue.PIPoint;
            if (!AFValid(piPoint))
                return null;
            string name = AFHelper.GetName(piPoint);
            if (string.IsNullOrEmpty(name))
                return null;
            ListViewItem item = AddToItemsCollection(name);

            if (item != null)
            {
                UpdateAFPIPoint(item, afValue ?? piPoint);
                AddObjectEvent(piPoint);

                // Tag the PITime for strong sorting - Paired up column is the obvious ones, not the reserved ones found in AFValue
                if (Columns.Count > 0 && 
                        Columns[OSIsoft.AF.UI.Properties.Resources.AS_TimeStamp] != null &&
                        !string.IsNullOrEmpty(item.SubItems[Columns[OSIsoft.AF.UI.Properties.Resources.AS_TimeStamp].Index].Text)) 
                    item.SubItems[Columns[OSIsoft.AF.UI.Properties.Resources.AS_TimeStamp].Index].Tag = Convert.ToDateTime(item.SubItems[Columns[OSIsoft.AF.UI.Properties.Resources.AS_TimeStamp].Index].Text);
            }

            return item;
        }

        private void UpdateAFPIPoint(ListViewItem item, object afObject)
        {
            // afObject must be an AFValue or a PIPoint. Any other type makes the cast throw before
            // the try block, so no error text is written to the row.
            PIPoint piPointObject = null;
            AFValue afValue = afObject as AFValue;
            if (afValue != null)
            {
                piPointObject = afValue.PIPoint;
            }
            else
            {
                piPointObject = (PIPoint)afObject;
            }
            if (item == null)
                return;
            if (!AFValid(piPointObject))
                return;
            try
            {
                item.SubItems.Clear();
                item.Tag = piPointObject;
                item.Text = piPointObject.Name;
                item.ImageKey = GetStateImageKey(piPointObject);
                if (!ShowNameOnly)
                {
                    PIServer server = piPointObject.Server;
                    string hostName = (server != null ? server.Name : string.Empty);
                    item.SubItems.Add(hostName);
                    List<string> attributes = GetAFPIPointAttributes();
                    if (attributes != null && attributes.Count > 0)
                    {
                        // All attribute values are fetched in one GetAttributes call. A name
                        // missing from the result still gets an empty cell, so later cells stay
                        // under their columns.
                        IDictionary<string, object> attributeValues = piPointObject.GetAttributes(attributes.ToArray());
                        if (attributeValues != null)
                        {
                            foreach (string attribute in attributes)
                            {
                                if (string.IsNullOrEmpty(attribute))
                                    continue;
                                if (!attributeValues.ContainsKey(attribute))
                                {
                                    item.SubItems.Add(string.Empty);
                                    continue;
                                }
                                string value = string.Empty;
                                object val = attributeValues[attribute];
                                if (val != null)
                                {
                                    // Non-null values are formatted with
                                    // AFValueTypedCell.GetString. A null value leaves the cell
                                    // empty.
                                    value = AFValueTypedCell.GetString(val);
                                }
                                item.SubItems.Add(value);
                            }

                            // When an AFValue is present, the cell under each matching header
                            // (Value, TimeStamp, IsGood, Questionable, Annotated, Substituted) is
                            // replaced with the AFValue's data. This works only where an attribute
                            // column with that resource name exists. Replacing the subitem, rather
                            // than setting its Text, discards any earlier Tag.
                            if (afValue != null)
                            {
                                // These items can be reset with SubItems right 
                                if (Columns[OSIsoft.AF.UI.Properties.Resources.AS_Value] != null)
                                {
                                    item.SubItems[Columns[OSIsoft.AF.UI.Properties.Resources.AS_Value].Index] = new ListViewItem.ListViewSubItem(item, afValue.Value.ToString());
                                }
                                if (Columns[OSIsoft.AF.UI.Properties.Resources.AS_TimeStamp] != null)
                                {
                                    item.SubItems[Columns[OSIsoft.AF.UI.Properties.Resources.AS_TimeStamp].Index] = new ListViewItem.ListViewSubItem(item, afValue.Timestamp.ToString());
                                }
                                if (Columns[OSIsoft.AF.UI.Properties.Resources.AS_IsGood] != null)
                                {
                                    item.SubItems[Columns[OSIsoft.AF.UI.Properties.Resources.AS_IsGood].Index] = new ListViewItem.ListViewSubItem(item, afValue.IsGood.ToString());
                                }
                                if (Columns[OSIsoft.AF.UI.Properties.Resources.AS_Questionable] != null)
                                {
                                    item.SubItems[Columns[OSIsoft.AF.UI.Properties.Resources.AS_Questionable].Index] = new ListViewItem.ListViewSubItem(item, afValue.Questionable.ToString());
                                }
                                if (Columns[OSIsoft.AF.UI.Properties.Resources.AS_Annotated] != null)
                                {
                                    item.SubItems[Columns[OSIsoft.AF.UI.Properties.Resources.AS_Annotated].Index] = new ListViewItem.ListViewSubItem(item, afValue.Annotated.ToString());
                                }
                                if (Columns[OSIsoft.AF.UI.Properties.Resources.AS_Substituted] != null)
                                {
                                    item.SubItems[Columns[OSIsoft.AF.UI.Properties.Resources.AS_Substituted].Index] = new ListViewItem.ListViewSubItem(item, afValue.Substituted.ToString());
                                }
                            }
                        }
                    }
                }

                // Set tooltip   
                string tooltip;
                // PI point rows always get an empty tooltip.
                tooltip = string.Empty;

                item.ToolTipText = tooltip;
            }
            catch (Exception inEx)
            {
                Exception ex = inEx;

                if (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;

                item.Text = "<" + ex.Message + ">"; ;
            }
        }

        private void AddDatabaseColumns()
        {
            // Three columns: Name, Description, Last modified. The index of Last modified goes
            // into TagSortColumns, and UpdateAFDatabase stores the raw ModifyDate in that cell's
            // Tag.
            int width = GetColumnWidth(3);
            Columns.Clear();
            AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Description, width);
                int column = AddColumn(OSIsoft.AF.UI.Properties.Resources.TITLE_LastModified, width);
                TagSortColumns.Add(column);
            }
        }

        /// <summary>
        /// Rebuilds a database row from scratch. A missing description becomes an empty cell.
        /// </summary>
        private void UpdateAFDatabase(ListViewItem item, AFDatabase database)
        {
            if (item == null)
                return;
            if (!AFValid(database))
                return;
            try
            {
                item.SubItems.Clear();
                item.Tag = database;
                item.Text = database.Name;
                item.ImageKey = GetStateImageKey(database);

                if (!ShowNameOnly)
                {
                    // When ShowPath is on and the list is not showing elements, a path cell comes
                    // before the description, so the row holds four cells.
                    if (mCollectionIdentity != AFIdentity.Element && ShowPath)
                    {
                        item.SubItems.Add(database.GetPath());
                    }

                    if (database.Description != null)
                        item.SubItems.Add(database.Description);
                    else
                        item.SubItems.Add(string.Empty);

                    // The cell text is the local-time string, while its Tag keeps the original
                    // ModifyDate value.
                    item.SubItems.Add(AFHelper.GetLocalTimeString(database.ModifyDate)).Tag = database.ModifyDate;
                }
            }
            catch (Exception inEx)
            {
                Exception ex = inEx;

                if (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;

                item.Text = "<" + ex.Message + ">"; ;
            }
        }

        private ListViewItem AddAFDatabase(AFDatabase database)
        {
            // A null database gets no row. The AFValid check happens inside UpdateAFDatabase,
            // after the row already exists.
            if (database == null)
                return null;

            ListViewItem item = AddToItemsCollection(database.Name);
            UpdateAFDatabase(item, database);
            AddObjectEvent(database);
            return item;
        }

        private void DisplayAFDatabases(AFDatabases databases)
        {
            AddDatabaseColumns();

            if (databases == null)
                return;

            // CollectionParent is the owning PISystem rather than the database collection, and
            // that system is what gets passed to AddObjectEvent.
            CollectionParent = databases.PISystem;
            AddObjectEvent(CollectionParent);

            // Configuration and PI System directory databases default to AdminOnly visibility,
            // unless the filter is a ShowConfigurationDatabase value.
            ShowConfigurationDatabase showConfigDB = ShowConfigurationDatabase.AdminOnly;
            if (mAFFilter is ShowConfigurationDatabase)
                showConfigDB = (ShowConfigurationDatabase)mAFFilter;
            foreach (AFDatabase db in databases)
            {
                if (!AFValid(db))
                    continue;
                    
                if (AFHelper.IsConfigurationDatabase(db) || AFHelper.IsPISystemDirectoryDatabase(db))
                {
                    // A special database is listed when the setting is Show, or when it is
                    // AdminOnly and the user has admin rights on the database or its PI System.
                    // Any other setting omits it. Ordinary databases are always listed if valid.
                    if (showConfigDB == ShowConfigurationDatabase.Show ||
                        (showConfigDB == ShowConfigurationDatabase.AdminOnly &&
                        (db.Security.HasAdmin || db.PISystem.Security.HasAdmin)))
                    {
                        AddAFDatabase(db);
                    }
                    continue;
                }

                AddAFDatabase(db);
            }
        }

        private void AddAttributeColumns()
        {
            // The divisor stays at 3 whether or not category display is on, and it drops to 1 in
            // name-only mode. Normal headers are Name, Description, Category. Category display
            // uses Name, Category and the bulk-categories title instead.
            int attrCount = 3;

            if (UseCategoryDisplay)
                attrCount = 3; // The PISeriesValuesTimed view
            if (ShowNameOnly)
                attrCount = 1;

            int width = GetColumnWidth(attrCount);
            Columns.Clear();
            AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                if (!UseCategoryDisplay)
                    AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Description, width);
                AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Category, width);
                if (UseCategoryDisplay)
                    AddColumn(OSIsoft.AF.UI.Properties.Resources.TITLE_BulkCategoriesTemplateCatgories, width);
            }
        }
    }
}
