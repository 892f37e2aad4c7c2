/*
 * Chooses which boolean value hides an element, and whether as Hidden or Collapsed.
 */
using System.Windows;

namespace OSIsoft.AF.UI
{
    public enum BooleanToVisibilityBehavior
    {
        HiddenWhenTrue,

        HiddenWhenFalse,

        CollapsedWhenTrue,

        CollapsedWhenFalse
    }
}
