using OSIsoft.AF;
using System;
using System.Windows.Controls;

namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// Base Class for AN componnets
    /// </summary>
    public class ANFormatUIBase : UserControl
    {
        public ANFormatUIBase() : base()
        {
        }

        /// <summary>
        /// Set true to disable any modification.
        /// </summary>
        public virtual bool IsReadOnly
        {
            // Read-only is the same as disabled, so children stop responding too. Derived classes
            // that override this lose that link.
            get { return !this.IsEnabled; }
            set { this.IsEnabled = !value; }
        }

        /// <summary>
        /// Update doesn't mean to refresh old information.
        /// Update means this object is linked to one or a couple of other objects.
        /// This object is informed by the framework when those related information gets changed.
        /// </summary>
        /// <param name="contentID">ID of ContentData</param>
        /// <param name="oldContentID">old ID of ContentData</param>
        /// <param name="changeAction">which action is performed on the ContextData</param>
        /// <remarks>
        /// oldContentID has value if content is modified by clipboard, checking in/checking out document.
        /// oldContentID doesn't have value if JSON configuration object gets populated.
        /// </remarks>
        protected virtual void ContentUpdated(Guid contentID, Guid oldContentID, AFChangeAction changeAction)
        {
        }

    }
}
