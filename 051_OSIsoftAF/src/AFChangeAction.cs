using System;

namespace OSIsoft.AF
{
    /// <summary>
    /// Action clasification within the AFChangeInfo structure.
    /// </summary>
    public enum AFChangeAction : int
    {
        /// <summary>
        /// The object was checked out by the user.
        /// </summary>
        CheckOut  = 0,
        /// <summary>
        /// The object dirty flag was cleared by the user.
        /// </summary>
        DirtyCleared = 1,
        /// <summary>
        /// The object internal values were changed by the user.
        /// </summary>
        Change   = 2,
        /// <summary>
        /// The object was converted from AFObject to a inherited member.
        /// </summary>
        Convert  = 3,
        /// <summary>
        /// The object was deleted by the user.
        /// </summary>
        Delete  = 4,
        /// <summary>
        /// The ChangeInfo is for a sub-object and the sub-object also has a sub-collection. The subCollectionType of the 
        /// parent AFChangeInfo will be accurate.
        /// </summary>
        SubObjectChange = 5,
        /// <summary>
        /// The ChangeInfo is for a sub-object and the subobject also has a sub-collection the subCollectionType of the 
        /// parent AFChangeInfo will be accurate.
        /// </summary>
        SubObjectValueChange = 6,
        /// <summary>
        /// The object has a sub-collection and a sub-item was added.
        /// </summary>
        SubObjectAdd = 7,
        /// <summary>
        /// The object has a sub-collection and a sub-item was removed.
        /// </summary>
        SubObjectRemove = 8,
        /// <summary>
        /// The object has a sub-collection and the entire sub-collection may have been modified.
        /// </summary>
        SubObjectRefresh = 9,
        /// <summary>
        /// The end revision number portion of the object identity has changed.
        /// </summary>
        VersionChange = 10,
        /// <summary>
        /// The object has not be updated since ChangeInfo is for only the current revision and the current revision has been updated.
        /// </summary>
        Refresh = 11,
    }
}
