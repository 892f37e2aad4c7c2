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
        // Actions callers (the UI and the plug-ins) tell apart that this library never raises (new values, never aliases).
        Add = 12,
        AddAttribute = 13,
        AddChild = 14,
        AddFilter = 15,
        AddSub = 16,
        Added = 17,
        Cancel = 18,
        Check = 19,
        CheckIn = 20,
        CheckInSubObject = 21,
        CheckOutSubObject = 22,
        CheckedIn = 23,
        Connect = 24,
        ConnectionChanged = 25,
        Create = 26,
        DeleteChild = 27,
        DescendantSaved = 28,
        Description = 29,
        Edit = 30,
        Exclude = 31,
        Include = 32,
        Invalid = 33,
        Merge = 34,
        ModifiedChildRefresh = 35,
        Move = 36,
        Name = 37,
        ReferenceResolved = 38,
        RefreshAll = 39,
        Reload = 40,
        Remove = 41,
        RemoveAttribute = 42,
        Removed = 43,
        RemovedChild = 44,
        RemovedFilter = 45,
        Rename = 46,
        Renamed = 47,
        Replace = 48,
        Save = 49,
        Saved = 50,
        Saving = 51,
        Security = 52,
        Set = 53,
        SetDefault = 54,
        Undo = 55,
        UndoCheckOutSubObject = 56,
        Update = 57,
        UpdateName = 58,
        UpdateValue = 59,
        ValueUpdate = 60,
        Write = 61,
    }
}
