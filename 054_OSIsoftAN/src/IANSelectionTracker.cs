/*
 * Tracks which IANSelectable items are selected; SetSelection takes either one item or a sequence
 * and returns a bool.
 */
using System.Collections.Generic;

namespace OSIsoft.AN
{
    internal interface IANSelectionTracker
    {
        bool IsSelected(IANSelectable selectable);

        bool SetSelection(IANSelectable selectable, bool isSelected);

        bool SetSelection(IEnumerable<IANSelectable> selectables, bool isSelected);
    }
}
