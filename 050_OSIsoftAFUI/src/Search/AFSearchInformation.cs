using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Holds the menu items and identity tied to one search.
    /// </summary>
    public class AFSearchInformation
    {
        protected AFIdentity mSearchIdentity;
        protected List<ToolStripItem> mToolStripMenuItems;

        public AFSearchInformation()
            : base()
        {
        }

        /// <summary>
        /// Get the associated AFIdentity or set it temporarily.
        /// </summary>
        public AFIdentity SearchIdentity
        {
            get { return mSearchIdentity; }
            set { mSearchIdentity = value; }
        }

        /// <summary>
        /// Return the Menu Items Count.
        /// </summary>
        public int ToolStripMenuItemsCount
        {
            get
            {
                if (mToolStripMenuItems != null)
                    return mToolStripMenuItems.Count;

                return 0;
            }
        }

        /// <summary>
        /// Get the tool strip menu items.
        /// </summary>
        public List<ToolStripItem> ToolStripMenuItems
        {
            // Null until the first Add, so callers must check for null or use
            // ToolStripMenuItemsCount, which returns 0 in that case.
            get { return mToolStripMenuItems; }
        }

        /// <summary>
        /// Add the toolstrip item.
        /// </summary>
        public void Add(ToolStripItem item)
        {
            if (mToolStripMenuItems == null)
                mToolStripMenuItems = new List<ToolStripItem>();

            // Duplicates are ignored, so adding the same item twice keeps one entry.
            if (!mToolStripMenuItems.Contains(item))
                mToolStripMenuItems.Add(item);
        }
    }
}
