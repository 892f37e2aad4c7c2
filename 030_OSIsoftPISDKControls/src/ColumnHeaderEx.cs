using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// Keeps every column in three places: the base collection holds only the shown ones, while
    /// _columns and _columnList keep all columns, hidden ones too, in the order they were added.
    /// Adds and removes must update all three and the context menu together.
    /// </summary>
    class ColumnHeaderCollectionEx : ListView.ColumnHeaderCollection
    {
        #region Private Members

        private ListViewWithColumnContextMenu _owner;
        /// <summary>
        /// Keyed by column text or key and positioned by insertion order, so this[int] indexes all
        /// columns, not the ones the base list view shows.
        /// </summary>
        private System.Collections.Specialized.OrderedDictionary _columns = new System.Collections.Specialized.OrderedDictionary();
        /// <summary>
        /// Mirrors _columns in the same order; the visibility logic uses its positions as the
        /// columns' home positions when reinserting them.
        /// </summary>
        private List<ColumnHeaderEx> _columnList = new List<ColumnHeaderEx>();
        private ContextMenuStrip _contextmenustrip = new ContextMenuStrip();

        #endregion

        #region Public Methods

        public ColumnHeaderCollectionEx(ListViewWithColumnContextMenu owner) : base(owner)
        {
            _owner = owner;
        }
        
        /// <summary>
        /// Override the indexer for the ColumnHeaderCollection to return 
        /// our extended ColumnHeaderEx class
        /// </summary>
        new public ColumnHeaderEx this[int index]
        {
            get
            {
                // The index counts hidden columns as well, so it can differ from the position of
                // the same column in the list view.
                return (ColumnHeaderEx)_columns[index];
            }        
        }
        public ColumnHeaderEx this[string key]
        {
            get
            {
                return (ColumnHeaderEx)_columns[key];
            }
        }

        public override ColumnHeader Add(string text)
        {
            return Add(text, text, -1, HorizontalAlignment.Left);
        }
        public override ColumnHeader Add(string key, string text)
        {
            return Add(key, text, -1, HorizontalAlignment.Left);
        }
        public override ColumnHeader Add(string text, int width)
        {
            return Add(text, text, width, HorizontalAlignment.Left);
        }
        public override ColumnHeader Add(string key, string text, int width)
        {
            return Add(key, text, width, HorizontalAlignment.Left);
        }
        public override ColumnHeader Add(string text, int width, HorizontalAlignment textAlign)
        {
            return Add(text, text, width, textAlign);
        }
        /// <summary>
        /// The image index and image key are dropped; the column is built from key, text, width and
        /// alignment only.
        /// </summary>
        public override ColumnHeader Add(string key, string text, int width, HorizontalAlignment textAlign, int imageIndex)
        {
            return Add(key, text, width, textAlign);
        }
        public override ColumnHeader Add(string key, string text, int width, HorizontalAlignment textAlign, string imageKey)
        {
            return Add(key, text, width, textAlign);
        }
        public override int Add(ColumnHeader value)
        {
            // A plain ColumnHeader is copied into a new ColumnHeaderEx, so the caller's instance
            // is not the one stored.
            ColumnHeaderEx extended = value as ColumnHeaderEx;
            return Add(extended != null ? extended : new ColumnHeaderEx(value));
        }
        public override void AddRange(ColumnHeader[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                Add(values[i]);    
            }
        }


        /// <summary>
        /// A new overloaded method to allow an extended column
        /// to be added to the collection. Uses the documented Text property
        /// of the ColumnHeaderEx as the key.
        /// </summary>
        /// <param name="value">A ColumnHeaderEx to add to the collection</param>
        /// <returns>The index of the inserted column</returns>
        public int Add(ColumnHeaderEx value)
        {
            // The text becomes the key, so two columns with the same text make the
            // OrderedDictionary throw on the second add.
            return Add(value.Text , value);
        }

        /// <summary>
        /// Custom implementation of the Add method that takes an extended
        /// ColumnHeaderEx to add to the collection
        /// </summary>
        /// <param name="key">The string value to use as a key for the collection</param>
        /// <param name="value">The new ColumnHeaderEx to add</param>
        /// <returns>The index of the inserted column.</returns>
        public int Add(string key, ColumnHeaderEx value)
        {
            // This runs before base.Add, so a duplicate key throws before the column reaches
            // the list view.
            _columns.Add(key, value);
            int index = base.Add(value);
            _columnList.Add(value);
            ColumnContextMenu.Items.Add(value.ColumnMenuItem);
            
            // With a single column, its menu item is disabled so that the user cannot hide the
            // only column.
            if(ColumnContextMenu.Items.Count == 1)
            {
                ColumnContextMenu.Items[0].Enabled = false;
            }

            // Visibility changes from the menu reach the collection through this handler, which
            // rebuilds the shown columns.
            value.VisibleChanged += new EventHandler(ColumnVisibleChanged);            
            return index;
        }

        /// <summary>
        /// Custom implementation of the Add method that takes the basic 
        /// parameters, similar to the base ColumnHeader constructor.
        /// </summary>
        /// <param name="key">The string value to use as a key for the collection</param>
        /// <param name="text">The text to use for the new column</param>
        /// <param name="width">The width in pixels for the new column</param>
        /// <param name="textAlign">The alignment of the text in the column</param>
        /// <returns>The index of the inserted column.</returns>
        private ColumnHeader Add(string key, string text, int width, HorizontalAlignment textAlign)
        {   
            ColumnHeaderEx newColumn = new ColumnHeaderEx(text, width, textAlign);
            newColumn.Name = key;
            // Add the key and column to the collection
            Add(key, newColumn);
            // Only this overload notifies the owner; Add(ColumnHeaderEx) and Add(key, value) do
            // not call ColumnsUpdated.
            _owner.ColumnsUpdated();
            // And return the column we created
            return newColumn;

        }

        /// <summary>
        /// Removes a column from the collection. Overloaded to update indexes
        /// </summary>
        /// <param name="value">the ColumnHeaderEx to remove from the collection</param>
        public override void Remove(ColumnHeader value)
        {
            base.Remove(value);
            // The position is read before the list removal because _columns is removed by that
            // same position, which relies on both lists keeping the same order.
            int listIndex = _columnList.IndexOf((ColumnHeaderEx)value);
            _columnList.Remove((ColumnHeaderEx)value);
            if (listIndex >= 0)
            {
                _columns.RemoveAt(listIndex);
            }
            ColumnContextMenu.Items.Remove(((ColumnHeaderEx)value).ColumnMenuItem);
            _owner.ColumnsUpdated();
            
        }

        /// <summary>
        /// Overloaded clear method to clear our column collection as well.
        /// </summary>
        public override void Clear()
        {
            // Clear them all.
            base.Clear();
            _columns.Clear();
            _columnList.Clear();
            ColumnContextMenu.Items.Clear();
            _owner.ColumnsUpdated();
        }
        #endregion

        #region Columns Collection Event Handlers

        /// <summary>
        /// Finds the visible column to the left of the passed column based off of
        /// the index of the passed column
        /// </summary>
        /// <param name="column">column to search to left of</param>
        /// <returns>Previous visible column</returns>
        private ColumnHeaderEx FindPreviousVisibleColumn(ColumnHeaderEx column)
        {
            int index = _columnList.IndexOf(column);

            // Walks left from the column's home position in the complete list; returns null when
            // every column before it is hidden or the column is first.
            for (int i = index - 1; i >= 0; i--)
                if (_columnList[i].Visible)
                    return _columnList[i];

            return null;
        }

        /// <summary>
        /// Event handler for when the columns visibilty changes
        /// 
        /// When a column is added the list view will always
        /// append it to the end of the column set.  Therefore when a column
        /// is made visible it will be added to the end.
        /// 
        /// This event handler will rebuild all of the columns from the
        /// previous visible column to the column that is being made visible
        /// saving any current hidden columns.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ColumnVisibleChanged(object sender, EventArgs e)
        {
            ColumnHeaderEx column = (ColumnHeaderEx)sender;

            if (column.Visible)
            {
                ColumnHeaderEx previous = FindPreviousVisibleColumn(column);

                // No Previous Columns are visible.
                // In this case we want to insert this column in the left
                // most position.
                if (previous == null)
                {
                    // No visible column lies to its left, so the column goes to position 0 of the
                    // shown columns.
                    this.Insert(0, column); 
                    return;                    
                }

                // Updating is suspended while several inserts reshuffle the columns, and resumed
                // at the end.
                _owner.StopUpdating();

                List<ColumnHeaderEx> hiddenColumnData = new List<ColumnHeaderEx>();

                foreach (ColumnHeaderEx ch in _columnList)
                {
                   
                    // The cast to object compares references, so only this exact header instance
                    // matches.
                    if ((object)ch == (object)column)
                    {
                        this.Insert(_columnList.IndexOf(ch), ch);
                    }
                    else if (!ch.Visible)
                    {
                        hiddenColumnData.Add(ch);
                        // Hidden columns are also reinserted for now so each column lands at its
                        // home index; they are then hidden again below.
                        this.Insert(_columnList.IndexOf(ch), ch);
                    }
                        
                }

                foreach (ColumnHeaderEx ch in hiddenColumnData)
                {
                    // Calling the handler with each hidden column, whose Visible is false, removes
                    // it from the base collection again.
                    ColumnVisibleChanged(ch, null);
                }        
                
                _owner.StartUpdating();
            }
            else
            {
                // Hiding removes the column only from the list view; it stays in _columns,
                // _columnList and the menu so it can be shown again.
                base.Remove(column);
            }
        }

        #endregion

        #region Column Collection Properties

        public int ColumnCount
        {
            // Counts all columns, hidden ones included, unlike the base Count.
            get { return _columns.Count; }
        }

        public ContextMenuStrip ColumnContextMenu
        {
            get { return _contextmenustrip; }
        }

        public List<ColumnHeaderEx> CompleteColumnList
        {
            get { return _columnList; }
        }

        #endregion
    
    }

    class ColumnHeaderEx : ColumnHeader
    {
        #region Private Members
        private ToolStripMenuItem _tsiContextMenuItem;
        private int _columnID;
        private int _autoColumnID;
        private bool _visible = true;
        /// <summary>
        /// Remembers the width while the column is hidden, because a column taken out of the list
        /// view keeps no width of its own.
        /// </summary>
        private int _width = 50;                

        #endregion
        
        #region Public Methods
        public ColumnHeaderEx()
        {
            Initialize(String.Empty , String.Empty, 0, HorizontalAlignment.Left);
        }
        
        public ColumnHeaderEx(String Text, int Width, HorizontalAlignment TextAlign)
        {
            Initialize(String.Empty, Text, Width, TextAlign);
        }
        public ColumnHeaderEx(String Key, String Text, int Width, HorizontalAlignment TextAlign)
        {
            Initialize(Key, Text, Width, TextAlign);
        }
        public ColumnHeaderEx(ColumnHeader Column)
        {
            Initialize(Column.Name, Column.Text, Column.Width, Column.TextAlign);
        }

        

        #endregion

        #region Private Methods
        private void Initialize(string Key, string Text, int Width, HorizontalAlignment TextAlign)
        {

            this.Name = Key;
            base.Text = Text;
            this.Width = Width;
            this.TextAlign = TextAlign;
            // _autoColumnID is an instance field that starts at 0 in every new object, so every
            // column gets ColumnID 0.
            this._columnID = _autoColumnID++;      
            // The menu item starts checked because new columns start visible; clicking it toggles
            // the column.
            _tsiContextMenuItem = new ToolStripMenuItem(this.Text, null, new EventHandler(MenuItemClick));
            _tsiContextMenuItem.Checked = true;
        }

        private void ShowColumn(bool Visible)
        {
            if (_visible != Visible)
            {
                _visible = Visible;
                _tsiContextMenuItem.Checked = Visible;

                if (_visible)
                {
                    // Showing restores the width saved when the column was hidden, or 50 if it was
                    // never hidden.
                    this.Width = _width;
                }
                else
                {
                    _width = this.Width;
                }

                // The event fires only on an actual change, so repeated sets to the same value do
                // nothing.
                if (VisibleChanged != null)
                {
                    VisibleChanged(this, EventArgs.Empty);
                }
            }
        }
 
        #endregion

        #region Public Properties

        public int ColumnID
        {
            get { return _columnID; }

        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (this.Visible != value)
                {
                    ShowColumn(value);
                }
            }
        }

        public ToolStripMenuItem ColumnMenuItem
        {
            get { return _tsiContextMenuItem; }
        }

        public new String Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                // Keeps the menu caption in step with the header; setting the text through a plain
                // ColumnHeader reference skips this line.
                _tsiContextMenuItem.Text = value;
            }

        }
        
        public new ListViewWithColumnContextMenu ListView
        {
            get { return (ListViewWithColumnContextMenu)base.ListView; }
        }

       

        internal event EventHandler VisibleChanged;

        #endregion

        #region Private Event Handlers

        /// <summary>
        /// Event Handler for when the column visibilty selection changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemClick(object sender, System.EventArgs e)
        {
            ToolStripMenuItem tsi = (ToolStripMenuItem)sender;
            // Inverts the current checked state, so each click flips the column's visibility.
            ShowColumn(!_tsiContextMenuItem.Checked);
        }

        #endregion

    }

}
