using System;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A form with view tabs of plug-ins (the explorer's main form): the tab shown can be switched and
    /// read, and the menu of its viewer is announced before it opens so add-ins can change it.
    /// </summary>
    public interface ITabNavigation
    {
        /// <summary>Shows the view tab of that name.</summary>
        void SetCurrentPlugInTab(string tabName);

        /// <summary>The control of the view tab now shown (null when none).</summary>
        object GetCurrentPlugInTabControl();

        /// <summary>The viewer's context menu is about to open or an item of it was clicked.</summary>
        event EventHandler<MenuEventEventArgs> ViewerMenuActive;
    }
}
