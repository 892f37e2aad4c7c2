using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
    /// <summary>
    /// Represents some of the methods and properties an object exposes for managing change.
    /// </summary>
    public interface IAFTransactable : IAFChangedEvent
    {
        /// <summary>
        /// Gets whether the current object has been assigned a system-generated unique id.
        /// </summary>
        bool IsSystemDefined { get; }

        /// <summary>
        /// Gets whether the current object is new since the last time ApplyChanges was called.
        /// </summary>
        bool IsNew { get; }

        /// <summary>
        /// Gets whether the current object had its fields modified since the last time ApplyChanges was called.
        /// </summary>
        bool IsDirty { get; }


        /// <summary>
        /// Gets the creation date of the object.
        /// </summary>
        AFTime CreationDate { get; }

        /// <summary>
        /// Gets the date when the object was lasted modified. This date does not change until ApplyChanges is called.
        /// </summary>
        AFTime ModifyDate { get; }

        /// <summary>
        /// Gets the revision number of the object. This number does not change until ApplyChanges is called.
        /// </summary>
        int RevisionNumber { get; }

        /// <summary>
        /// Gets the check out information which includes who checked out the item and when it was checked out.
        /// </summary>
        AFCheckOutInfo CheckOutInfo { get; }

        /// <summary>
        /// Commits any pending changes in the current instance of the object.
        /// </summary>
        /// <remarks>
        /// This method is called by properties that make changes to the object instance, and need to be committed.
        /// </remarks>
        void ApplyChanges();

        /// <summary>
        /// Applies the changes to the caller instance, and the corresponding object in the data source.
        /// </summary>
        /// <remarks>
        /// This method is called by properties that make changes to the object instance, and those changes need to be committed.
        /// </remarks>
        void CheckIn();

        /// <summary>
        /// Checks out the object. Returns false if object is already checked out and true if checkout is completed successfully.
        /// </summary>
        bool CheckOut();

        /// <summary>
        /// Reverts the current instance to the version in the data source and releases the lock.
        /// </summary>
        /// <param name="force">Force the check-in when checked out by another user.</param>
        void UndoCheckOut(bool force);

        /// <summary>
        /// Reverts the current instance to the version in the data source, any changes that have been made will be lost.
        /// </summary>
        /// <remarks>
        /// This method can be called by user code to get the latest version of the item from the data source,
        /// or in a catch clause to rollback the changes when a problem occurs.
        /// </remarks>
        void Refresh();
    }
}
