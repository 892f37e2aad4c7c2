using System;
using System.Windows.Forms;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    ///     A event argument class for the ApplyButtonChange event
    /// </summary>
    /// <remarks><see cref="System.EventArgs" /> is the base class of all event argument classes.</remarks>
    public class ApplyButtonChangeEventArgs : EventArgs
    {
        protected object mObject;

        /// <summary>
        /// Defaults to false; a handler sets it to true to cancel the apply-button change.
        /// </summary>
        protected bool mbCancel;

        /// <summary>
        /// ApplyObject can later replace the object passed here.
        /// </summary>
        public ApplyButtonChangeEventArgs(object inObj)
        {
            mObject = inObj;
        }

        public object ApplyObject
        {
            get { return mObject; }
            set { mObject = value; }
        }

        public bool Cancel
        {
            get { return mbCancel; }
            set { mbCancel = value; }
        }
    }
}
