/*
 * Event data that hands handlers a caller-supplied ArrayList of added objects through a read-only
 * property.
 */
using System;
using System.Collections;

namespace OSIsoft.AF.UI
{
    internal class MenuItemsAddedArgs : EventArgs
    {
        #region "Variable"

            protected ArrayList mAddedObjects;

        #endregion "Variable"

        #region PropertyES

            public ArrayList AddedObjects
            {
                get { return mAddedObjects; }
            }

        #endregion PropertyES

        #region "Constructors"

            public MenuItemsAddedArgs(ArrayList addedObjects)
            {
                // The list reference is kept as is, so later changes to it show through
                // AddedObjects, and null is accepted.
                mAddedObjects = addedObjects;
            }

        #endregion "Constructors"
    }
}
