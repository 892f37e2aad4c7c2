using System;

namespace OSIsoft.AF.UI
{
    // EventArgs indicating if searching is being performed
    public class SearchChangeEventArgs : EventArgs
    {
        /// <summary>
        /// The flag is fixed at construction, but the public setter lets any listener change it
        /// afterwards.
        /// </summary>
        public SearchChangeEventArgs(bool bSearching)
        {
            Searching = bSearching;
        }
        // Data passed to this event
        protected bool mbSearching;
        /// <summary>
        /// Subclasses may write mbSearching directly, bypassing this property.
        /// </summary>
        public bool Searching
        {
            get { return mbSearching; }
            set { mbSearching = value; }
        }
    }

}
