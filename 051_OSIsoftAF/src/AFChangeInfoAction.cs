namespace OSIsoft.AF
{
    /// <summary>
    /// Subcollection-specific change clasification within the AFChangeInfo structure.
    /// </summary>
    public enum AFChangeInfoAction : int
    {
        /// <summary>
        /// The object was not changed.
        /// </summary>
        Unchanged = 255,
        /// <summary>
        /// The object was added by the user.
        /// </summary>
        Added = 1,
        /// <summary>
        /// The object was removed by the user.
        /// </summary>
        Removed = 0,
        /// <summary>
        /// The object was updated and the sub-sub-objects may have also been changed by the user.
        /// </summary>
        Updated = 2,

        /// <summary>The item was renamed.</summary>
        Rename = 3,
        /// <summary>Same as <see cref="Added"/>.</summary>
        Add = Added,
        /// <summary>Same as <see cref="Removed"/>.</summary>
        Remove = Removed,
    }
}