/*
 * Declares two enumerations: one with a large and a small header style, the other listing five
 * states a movable item can be in.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.Search;

namespace AFExplorer
{
    enum AreaHeaderStyle
    {
        Large,
        Small,
    }

    enum MovableItemState
    {
        InNavigator,
        UserAddedThroughDialog,
        UserAddedDueToSplitterSizing,
        AddedDueToControlSizing,
        FirmlyPlacedInNavigator,
    }

} // end of namespace AFExplorer
