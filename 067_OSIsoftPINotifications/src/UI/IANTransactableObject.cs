using OSIsoft.AF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interface for UI AFRuntimeObjects
    /// </summary>
    public interface IANTransactableObject : IAFNamedObject
    {
        /// <summary>
        /// Gets a value indicating whether the object is checked out to my name
        /// </summary>
        bool IsCheckedOutToMe { get; }

        /// <summary>
        /// Check In the AFTransactableObject
        /// </summary>
        void CheckIn();
    }
}
