namespace OSIsoft.AF.Time
{
    using System.Collections.ObjectModel;
    using OSIsoft.AF;

    /// <summary>
    /// Strongly typed collection of <see cref="AFTimeRuleEvent"/> objects.
    /// </summary>
    [System.Serializable]
    public sealed class AFTimeRuleEvents : Collection<AFTimeRuleEvent>
    {
        private bool allowDuplicates;
        private bool sorted = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="AFTimeRuleEvents"/> class.
        /// </summary>
        public AFTimeRuleEvents()
            : base()
        {
        }

        /// <summary>
        /// Add a <see cref="AFTimeRuleEvent"/> array to the current collection.
        /// </summary>
        /// <param name="triggerEvent">The trigger event.</param>
        public void Add(AFTimeRuleEvent[] triggerEvent)
        {
            // A null array adds nothing. Each element goes through InsertItem, so null elements
            // are skipped as well.
            if (triggerEvent != null)
            {
                foreach (AFTimeRuleEvent item in triggerEvent)
                {
                    this.Add(item);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="AFTimeRuleEvents"/> is sorted.
        /// </summary>
        public bool IsSorted
        {
            get { return sorted; }
            set { sorted = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="AFTimeRuleEvents"/> allows the duplicated
        /// items if they are added this collection.
        /// </summary>
        public bool AllowDuplicatedItems
        {
            get { return allowDuplicates; }
            set { allowDuplicates = value; }
        }

        /// <summary>
        /// Inserts an element into the <see cref="AFTimeRuleEvents"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <paramref name="item"/> should be inserted.</param>
        /// <param name="item">The object to insert.</param>
        protected override void InsertItem(int index, AFTimeRuleEvent item)
        {
            // Add and Insert both end up here. Nulls are dropped without an error, so Count can be
            // smaller than the number of items passed in, and no index is kept for a skipped null.
            if (item != null)
            {
                base.InsertItem(index, item);
            }
        }
    }
}
