using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Raised by an AF menu before it carries out a clicked item, so the owner can carry it out instead.
    /// </summary>
    public class MenuItemClickedEventArgs : EventArgs
    {
        public MenuItemClickedEventArgs(ToolStripMenuItem clickedItem, bool handled)
        {
            ClickedItem = clickedItem;
            Handled = handled;
        }

        /// <summary>The menu item the user clicked.</summary>
        public ToolStripMenuItem ClickedItem { get; private set; }

        /// <summary>Set by the handler that carried out the item's action, so the menu does not run its own.</summary>
        public bool Handled { get; set; }
    }
}
