using OSIsoft.AF.Search;
using OSIsoft.AN.UI;
using OSIsoft.AN.WCF;
using OSIsoft.AF;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.Management.Searching.Notification
{
    /// <summary>
    /// Loads, reads, and manages Notification searches.
    /// </summary>
    internal class ANNotificationSearches : ANSearches
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ANNotificationSearches()
            : base(ANSearchItemType.Notification)
        {
        }

        #endregion
    }
}
