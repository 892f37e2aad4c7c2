/*
 * Selection state for one item, plus the IANSelectionTracker it can be attached to.
 */
namespace OSIsoft.AN
{
    internal interface IANSelectable
    {
        bool IsSelected { get; set; }

        bool IsSuspended { get; set; }

        IANSelectionTracker SelectionTracker { get; set; }

        void OnSelectionChanged();
    }
}
