using System.Drawing;
using OSIsoft.AF.UI;

namespace AFExplorer
{
    /// <summary>
    /// Scales pixel sizes to the display's DPI, as the AF user interface library does for its own controls.
    /// </summary>
    internal static class ScaleExtensions
    {
        internal static int ScaleInt(this int value)
        {
            return AFOperations.ScaleInt(value);
        }

        internal static Size ScaleSize(this Size size)
        {
            return AFOperations.ScaleSize(size);
        }
    }
}
