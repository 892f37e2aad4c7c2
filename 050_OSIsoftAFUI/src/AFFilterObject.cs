using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Carries the rows a grid or list view shows while its text filter is active, so that menu
    /// commands acting on "all" items (for example Delete All) act only on the visible ones.
    /// The grid and the list view put one in AFMenu.AFFilter when the menu opens;
    /// AFOperations.DeleteAllInternal reads <see cref="FilteredObjects"/> when
    /// <see cref="UseFilterObject"/> is set.
    /// </summary>
    public class AFFilterObject
    {
        private readonly IList mFilteredObjects;
        private bool mUseFilterObject;

        /// <summary>
        /// Creates an empty filter object, which does not replace the shown list.
        /// </summary>
        public AFFilterObject()
        {
            mFilteredObjects = new List<object>();
            mUseFilterObject = false;
        }

        /// <summary>
        /// Creates a filter object for the rows that passed the filter. The list is used as it is
        /// given (the callers build a new list on every filter pass), so an empty list means
        /// "nothing is shown" and makes a delete-all a no-op.
        /// </summary>
        /// <param name="filteredObjects">The objects (row tags) that are visible.</param>
        public AFFilterObject(IList filteredObjects)
        {
            mFilteredObjects = filteredObjects ?? new List<object>();
            mUseFilterObject = filteredObjects != null;
        }

        /// <summary>
        /// The objects that are visible under the filter.
        /// </summary>
        public IList FilteredObjects
        {
            get { return mFilteredObjects; }
        }

        /// <summary>
        /// True when <see cref="FilteredObjects"/> should replace the full collection.
        /// </summary>
        public bool UseFilterObject
        {
            get { return mUseFilterObject; }
            set { mUseFilterObject = value; }
        }

        /// <summary>
        /// Number of visible objects.
        /// </summary>
        public int Count
        {
            get { return mFilteredObjects.Count; }
        }

        /// <summary>
        /// True when the object is one of the visible ones.
        /// </summary>
        public bool Contains(object obj)
        {
            return obj != null && mFilteredObjects.Contains(obj);
        }
    }
}
