/*
 * Event arguments holding one object, given at construction, as Source; null is stored as given.
 */
using System;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// SearchUpdatedEventArg.
    /// </summary>
    public class SearchUpdatedEventArgs : EventArgs
    {
        // Keep an instance of the sender
        private object mSource;

        // Constructor
        public SearchUpdatedEventArgs(Object source)
        {
            Source = source;
        }

        public object Source
        {
            get
            {
                return mSource;
            }
            // A public setter lets handlers replace Source after construction.
            set
            {
                mSource = value;
            }
        }
    }
}
