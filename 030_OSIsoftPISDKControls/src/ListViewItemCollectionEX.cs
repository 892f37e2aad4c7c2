/*
 * Wraps a list view's item collection so that every add or insert happens inside a counted update
 * bracket. The outermost BeginUpdate saves each column's visibility and shows all columns, and the
 * matching EndUpdate restores the saved values. The owner calls UpdateColumnStatusList when its
 * columns change during an update.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
    internal class ListViewItemCollectionEX : ListView.ListViewItemCollection
    {
        ListViewWithColumnContextMenu _owner;
        /// <summary>
        /// Visibility of each owner column, stored by column index and saved at the outermost
        /// BeginUpdate; null outside an update.
        /// </summary>
        List<bool> _columnState;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; column visibility is only touched when it goes up
        /// from 0 and when it comes back down to 0.
        /// </summary>
        int _updateCount;

        public ListViewItemCollectionEX(ListViewWithColumnContextMenu Owner) 
            : base(Owner)
        {
            _owner = Owner;
        }

        /// <summary>
        /// Each Add, AddRange and Insert override wraps the base call in BeginUpdate/EndUpdate, so
        /// items go in while every column is shown and the saved visibility is put back afterwards.
        /// </summary>
        public override ListViewItem Add(ListViewItem value)
        {
            this.BeginUpdate();
            ListViewItem item = base.Add(value);
            this.EndUpdate();
            return item;
        }

        public override ListViewItem Add(string key, string text, int imageIndex)
        {
            this.BeginUpdate();
            ListViewItem item = base.Add(key,text,imageIndex);
            this.EndUpdate();
            return item;
        }

        public override ListViewItem Add(string key, string text, string imageKey)
        {
            this.BeginUpdate();
            ListViewItem item = base.Add(key,text,imageKey);
            this.EndUpdate();
            return item;
        }

        public override ListViewItem Add(string text)
        {
            this.BeginUpdate();
            ListViewItem item = base.Add(text);
            this.EndUpdate();
            return item;
        }

        public override ListViewItem Add(string text, int imageIndex)
        {
            BeginUpdate();
            ListViewItem item = base.Add(text, imageIndex);
            EndUpdate();
            return item;
        }

        public override ListViewItem Add(string text, string imageKey)
        {
            BeginUpdate();
            ListViewItem item = base.Add(text, imageKey);
            EndUpdate();
            return item;
        }

        public void AddRange(ListView.ListViewItemCollection Items)
        {
            this.BeginUpdate();
            base.AddRange(Items);
            this.EndUpdate();
        }

        public void AddRange(ListViewItem[] Items)
        {
            this.BeginUpdate();
            base.AddRange(Items);
            this.EndUpdate();
        }

        public override ListViewItem Insert(int index, string key, string text, int imageIndex)
        {
            this.BeginUpdate();
            ListViewItem item = base.Insert(index,key, text,imageIndex);
            this.EndUpdate();
            return item;
        }

        public override ListViewItem Insert(int index, string key, string text, string imageKey)
        {
            this.BeginUpdate();
            ListViewItem item = base.Insert(index,key, text,imageKey);
            this.EndUpdate();
            return item;
        }

        /// <summary>
        /// Only the first call of a nested series saves and overrides visibility; later calls just
        /// raise the count.
        /// </summary>
        internal void BeginUpdate()
        {
            if (_updateCount == 0)
            {
                //First save the current column collection states and show all items for updatetime
                _columnState = new List<bool>(_owner.Columns.ColumnCount);
                for (int i = 0; i < _owner.Columns.ColumnCount; i++)
                {
                    _columnState.Add(_owner.Columns[i].Visible);
                    _owner.Columns[i].Visible = true;
                }
            }
            // During a nested call, columns added since the save are missing from the list, so
            // their visibility is appended and they are shown as well.
            if (_owner.Columns.ColumnCount != _columnState.Count)
                this.UpdateColumnStatusList();

            _updateCount++;
        }

        internal void EndUpdate()
        {
            _updateCount--;
            // Example: two BeginUpdate calls and one EndUpdate leave the count at 1, so columns
            // stay shown until the second EndUpdate; a negative count is reset to 0.
            if (_updateCount <= 0)
            {
                //Restore the current column collection states
                _updateCount = 0;
                for (int i = 0; i < _owner.Columns.ColumnCount; i++)
                {
                    // Index i lines up with the saved list because that list was filled by column
                    // index.
                    _owner.Columns[i].Visible = (bool)_columnState[i];
                }
                _columnState = null;
            }
        }

        /// <summary>
        /// Does nothing outside an update; during one it records and shows only the columns at
        /// indices past those already saved.
        /// </summary>
        internal void UpdateColumnStatusList()
        {
            if (_columnState != null)
            {
                for (int i = _columnState.Count; i < _owner.Columns.ColumnCount; i++)
                {
                    _columnState.Add(_owner.Columns[i].Visible);
                    _owner.Columns[i].Visible = true;
                }
            }
        }
    }
}
