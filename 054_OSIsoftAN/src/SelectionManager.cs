/*
 * SelectionManager keeps a hash set of selected IANSelectable items and reports changes to it.
 * Select and Deselect change one item; SelectMany and DeselectMany change a batch. Every item
 * actually added or removed gets its OnSelectionChanged call, and each call that changes anything
 * raises PropertyChanged for Count once. IsSelected first checks a record of the most recent
 * change and then the set. Clear empties everything, and UpdateSelections sets this manager as the
 * SelectionTracker of the given items and puts those instances back into the set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace OSIsoft.AN
{
    internal class SelectionManager : IEnumerable<IANSelectable>, INotifyPropertyChanged, IANSelectionTracker
    {
        #region Member Variables
        // Hash set provides for fast member lookup
        private readonly HashSet<IANSelectable> _selectedItems = new HashSet<IANSelectable>();
        /// <summary>
        /// The item whose selection changed most recently, with its new state. IsSelected answers
        /// from these two fields before it looks at the set.
        /// </summary>
        private IANSelectable _lastChangedSelectable;
        private bool _lastChangeIsSelected;
        #endregion

        #region Properties
        public int Count => _selectedItems.Count;
        #endregion

        #region Public Methods
        public bool IsSelected(IANSelectable selectable)
        {
            // Compares references rather than set equality. Clear sets the cached item to null, so
            // a null argument returns false here without a set lookup.
            if (ReferenceEquals(_lastChangedSelectable, selectable))
                return _lastChangeIsSelected;
            return _selectedItems.Contains(selectable);
        }

        /// <summary>
        /// Returns true only if the item's membership actually changed, for example selecting an
        /// item that is already selected returns false.
        /// </summary>
        public bool SetSelection(IANSelectable selectable, bool isSelected)
        {
            if (isSelected)
            {
                return Select(selectable);
            }
            else
            {
                return Deselect(selectable);
            }
        }

        public bool SetSelection(IEnumerable<IANSelectable> selectables, bool isSelected)
        {
            if (isSelected)
            {
                return SelectMany(selectables);
            }
            else
            {
                return DeselectMany(selectables);
            }
        }

        /// <summary>
        /// The old members are copied before the set is emptied. Their OnSelectionChanged calls
        /// then run after Clear, so IsSelected already returns false for them. Resetting the cache
        /// stops it from still reporting the last item as selected.
        /// </summary>
        public void Clear(bool notifyCurrentSelection = true)
        {
            IANSelectable[] oldSelection = null;
            if (notifyCurrentSelection)
                oldSelection = _selectedItems.ToArray();
            _lastChangedSelectable = null;
            _lastChangeIsSelected = false;
            _selectedItems.Clear();
            CountChanged();
            if (notifyCurrentSelection)
            {
                foreach (var item in oldSelection)
                {
                    item.OnSelectionChanged();
                }
            }
        }
        /// <summary>
        /// Update selections (on the script selector) to actual selections (maintained in the selection manager) 
        /// </summary>
        public void UpdateSelections(IEnumerable<IANSelectable> items)
        {
            // Does nothing when no items are given or nothing is selected yet.
            if (items == null ||
                !items.Any() ||
                !_selectedItems.Any())
            {
                return;
            }

            IList<IANSelectable> temp = new List<IANSelectable>();

            foreach (var selectable in items)
            {
                // Every item passed in gets this manager as its SelectionTracker, whether or not
                // it is selected.
                selectable.SelectionTracker = this;
                // HashSet.Add keeps an existing equal element, so the old entry is removed first
                // and the passed instance is added afterwards. Membership stays the same, but the
                // set then holds these instances.
                if (_selectedItems.Contains(selectable))
                {
                    //refresh
                    _selectedItems.Remove(selectable);
                    temp.Add(selectable);
                }
            }
            foreach (var item in temp)
            {
                _selectedItems.Add(item);
            }
        }
        #endregion

        #region IEnumerable implementation
        public IEnumerator<IANSelectable> GetEnumerator()
        {
            return _selectedItems.GetEnumerator();
        }
        #endregion

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Public Events
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Select, Deselect and Clear never raise SelectionChanged, so callers must call this
        /// themselves.
        /// </summary>
        public void RaiseSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region IEnumerable implementation
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region Private methods
        internal bool Select(IANSelectable selectable)
        {
            if (selectable == null)
                throw new ArgumentNullException(nameof(selectable));
            // Add returns false for a duplicate. In that case there is no notification and the
            // method returns false.
            var changed = _selectedItems.Add(selectable);
            if (changed)
            {
                _lastChangedSelectable = selectable;
                _lastChangeIsSelected = true;
                selectable.OnSelectionChanged();
                CountChanged();
            }
            return changed;
        }

        internal bool SelectMany(IEnumerable<IANSelectable> selectables)
        {
            if (selectables == null)
                throw new ArgumentNullException(nameof(selectables));
            // All adds finish before any notification, so each item's handler sees the final set.
            // Example: SelectMany({A, B}) with A already selected notifies only B, raises Count
            // once and returns true.
            List<IANSelectable> changedItems = null;
            foreach (var selectable in selectables)
            {
                if (_selectedItems.Add(selectable))
                {
                    if (changedItems == null)
                        changedItems = new List<IANSelectable>();
                    changedItems.Add(selectable);
                }
            }
            if (changedItems != null)
            {
                foreach (var selectable in changedItems)
                {
                    // The cache is overwritten for each item, so it ends on the last changed item
                    // in the input order.
                    _lastChangedSelectable = selectable;
                    _lastChangeIsSelected = true;
                    selectable.OnSelectionChanged();
                }
                CountChanged();
                return true;
            }
            return false;
        }

        internal bool Deselect(IANSelectable selectable)
        {
            if (selectable == null)
                throw new ArgumentNullException(nameof(selectable));
            // Remove returns false when the item was not selected. In that case nothing is
            // notified and the method returns false.
            var removed = _selectedItems.Remove(selectable);
            if (removed)
            {
                _lastChangedSelectable = selectable;
                _lastChangeIsSelected = false;
                selectable.OnSelectionChanged();
                CountChanged();
            }
            return removed;
        }

        internal bool DeselectMany(IEnumerable<IANSelectable> selectables)
        {
            if (selectables == null)
                throw new ArgumentNullException(nameof(selectables));
            // This works like SelectMany: every removal happens before any handler runs. The
            // method returns false when no given item was selected.
            List<IANSelectable> changedItems = null;
            foreach (var selectable in selectables)
            {
                if (_selectedItems.Remove(selectable))
                {
                    if (changedItems == null)
                        changedItems = new List<IANSelectable>();
                    changedItems.Add(selectable);
                }
            }
            if (changedItems != null)
            {
                foreach (var selectable in changedItems)
                {
                    _lastChangedSelectable = selectable;
                    _lastChangeIsSelected = false;
                    selectable.OnSelectionChanged();
                }
                CountChanged();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Raised after every real change, and also by Clear even when the set was already empty.
        /// </summary>
        private void CountChanged()
        {
            ANEventHelper.Raise(PropertyChanged, this, nameof(Count));
        }
        #endregion
    }
}
