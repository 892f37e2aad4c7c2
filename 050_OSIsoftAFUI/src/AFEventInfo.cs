/*
 * Pairs one event handler, either a plain EventHandler or an EventHandler<AFChangedEventArgs>,
 * with an integer count. Each constructor fills only one of the two handler slots and leaves the
 * other null, so a reader has to check which one is set.
 */
using System;

namespace OSIsoft.AF.UI
{
    internal class AFEventInfo
    {
        #region Instance Members

        protected int mCount;
        protected EventHandler mEventHandler;
        protected EventHandler<AFChangedEventArgs> mChangedEventHandler;

        /// <summary>
        /// The count is stored as given, with no range check, so zero or negative values are kept.
        /// </summary>
        public AFEventInfo(EventHandler<AFChangedEventArgs> changedEventHandler, int count)
        {
            ChangedEventHandler = changedEventHandler;
            Count = count;
        }

        public AFEventInfo(EventHandler eventHandler, int count)
        {
            EventHandler = eventHandler;
            Count = count;
        }
        #endregion

        #region Instance Properties

        public int Count
        {
            get { return mCount; }
            set { mCount = value; }
        }

        public EventHandler<AFChangedEventArgs> ChangedEventHandler
        {
            get { return mChangedEventHandler; }
            set { mChangedEventHandler = value; }
        }

        public EventHandler EventHandler
        {
            get { return mEventHandler; }
            set { mEventHandler = value; }
        }

        #endregion
    }
}
