using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// A control that gives its commands as a menu for its host's menu bar.
    /// </summary>
    public interface IMenuItemProvider
    {
        ToolStripMenuItem GetMenuItems();
    }
}
