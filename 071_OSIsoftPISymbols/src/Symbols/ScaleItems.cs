using System.Collections ;
using System.Collections.Generic ;
using System.Linq ;
using System.Windows ;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Collection of ScaleItems
    /// </summary>
    public class ScaleItems : IList<ScaleItem>
    {
        public ScaleItems()
        {
            VisibleItemCheck = false;
        }
        #region - Custom methods...
        /// <summary>
        /// Single items reject null; adding a null collection is instead ignored.
        /// </summary>
        public void Add(ScaleItem item)
        {
            if (item == null)
            {
                throw new System.ArgumentNullException(nameof(item));
            }
            _scaleItems.Add(item);
        }
        public void Add(ScaleItems items)
        {
            if (items != null)
            {
                foreach (ScaleItem si in items)
                {
                    _scaleItems.Add(si);
                }
            }
        }
        /// <summary>
        /// Gets the last ScaleItem.
        /// </summary>
        /// <value>
        /// The last ScaleItem.
        /// </value>
        public ScaleItem Last
        {
            get
            {
                int c = Count;
                // Returns null for an empty collection rather than throwing.
                if (c == 0)
                {
                    return null;
                }
                return _scaleItems[c - 1];
            }
        }
        #endregion

        #region - IList<ScaleItem> Members
        
        public int IndexOf(ScaleItem item)
        {
            return _scaleItems.IndexOf(item);
        }

        public void Insert(int index, ScaleItem item)
        {
            _scaleItems.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _scaleItems.RemoveAt(index);
        }

        public ScaleItem this[int index]
        {
            get => _scaleItems[index];
            set => _scaleItems[index] = value;
        }
        #endregion

        #region - ICollection<ScaleItem> Members

        public void Clear()
        {
            _scaleItems.Clear();
        }

        public bool Contains(ScaleItem item)
        {
            return _scaleItems.Contains(item);
        }

        public void CopyTo(ScaleItem[] array, int arrayIndex)
        {
            _scaleItems.CopyTo(array, arrayIndex);
        }

        public int Count => _scaleItems.Count;
        public bool IsReadOnly => false;
        public bool Remove(ScaleItem item)
        {
            return _scaleItems.Remove(item);
        }
        #endregion

        #region - IEnumerable<ScaleItem> Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<ScaleItem> GetEnumerator()
        {
            return _scaleItems.GetEnumerator();
        }

        #endregion

        #region - IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _scaleItems.GetEnumerator();
        }

        #endregion
        #region - LabelCheck members...
        /// <summary>
        /// Gets or sets a value indicating whether [visibile item check].
        /// </summary>
        /// <value>
        /// <c>true</c> if [visibile item check]; otherwise, <c>false</c>.
        /// </value>
        internal bool VisibleItemCheck { get; set; }

        /// <summary>
        /// Gets the number of empty items.
        /// </summary>
        /// <returns></returns>
        internal int NumberofEmptyItems()
        {
            // Counts items that are both collapsed and have no label text.
            return _scaleItems.Where(o => o.Visibility == Visibility.Collapsed && string.IsNullOrEmpty(o.ScaleLabel)).Count();
        }
        private readonly List<ScaleItem> _scaleItems = new List<ScaleItem>();
        #endregion

    }
}
