/*
 * Hosts palette plug-ins in one panel and lets the user pick which one is shown. Drop-down items
 * whose Tag is an AFPalettePlugIn act as the selector: picking one hides every other plug-in's
 * control, moves the check marks in both the palette and main menus, records the choice and calls
 * the plug-in's OnSelected. The header label and info box then take the chosen plug-in's text and
 * image. When the panel becomes visible again, the checked plug-in is told to reload. The close
 * button asks the hosting explorer form to hide the palette.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.UI.AFExplorer;

namespace AFExplorer
{
    internal partial class DragPanel : UserControl
    {
        #region Construction

        public DragPanel()
        {
            InitializeComponent();
        }
        #endregion



        public bool ShowInfoBox
        {
            get { return txtInfo.Visible; }
            set
            {
                txtInfo.Visible = value;
                // Runs layout at once so the remaining child controls take up or give back the
                // info box's space.
                this.PerformLayout();
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Only reacts to becoming visible; hiding the panel does not notify any plug-in.
            if (this.Visible)
            {
                foreach (ToolStripItem item in dropdownPalette.DropDownItems)
                {
                    ToolStripMenuItem ddItem = item as ToolStripMenuItem;
                    AFPalettePlugIn plugIn = item.Tag as AFPalettePlugIn;

                    //If this plugin window was selected, get it to reload
                    if (plugIn != null && ddItem != null && ddItem.Checked)
                    {
                        // Every checked plug-in item gets OnSelected. Normally the click handler
                        // leaves just one checked.
                        plugIn.OnSelected(this.FindForm(), EventArgs.Empty);
                    }
                }
            }
        }

        private void dropdownPalette_DropDownOpening(object sender, EventArgs e)
        {
            // Resyncs the check mark with the real visibility, since ShowInfoBox can also be set
            // from code without touching the menu item.
            toolStripItemShowInfo.Checked = txtInfo.Visible;
        }

        private void toolStripItemShowInfo_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already flipped Checked before Click fires, so this reads the new
            // state.
            ShowInfoBox = ((ToolStripMenuItem)sender).Checked;
        }

        private void btnClosePalette_Click(object sender, EventArgs e)
        {
            frmAFExplorer afExplorer = this.FindForm() as frmAFExplorer;
            // If the panel is not inside a frmAFExplorer, the click does nothing.
            if (afExplorer != null)
                afExplorer.ShowPaletteAndChangeSetting(false);
        }

        internal AFPalettePlugIn LastPalettePluginLoaded
        {
            get { return mLastPalettePluginLoaded; }
            set { mLastPalettePluginLoaded = value; }
        }
        private AFPalettePlugIn mLastPalettePluginLoaded;
        /// <summary>
        /// Clicks on separators or on items without a plug-in Tag are ignored.
        /// </summary>
        private void dropdownPalette_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripMenuItem clickedItem = e.ClickedItem as ToolStripMenuItem;
            if (clickedItem != null)
            {
                AFPalettePlugIn plugIn = clickedItem.Tag as AFPalettePlugIn;
                if (plugIn != null)
                {
                    //Hide the all items
                    foreach (ToolStripItem ddi in dropdownPalette.DropDownItems)
                    {
                        AFPalettePlugIn itemPlugIn = ddi.Tag as AFPalettePlugIn;
                        if (itemPlugIn != null)
                        {
                            // A plug-in's control is hidden only when it reports itself visible.
                            if (itemPlugIn.IsPaletteControlVisible)
                                itemPlugIn.PaletteControl.Visible = false;

                            ToolStripMenuItem itemPalette = itemPlugIn.PaletteItem as ToolStripMenuItem;
                            if (itemPalette != null)
                                itemPalette.Checked = false;

                            ToolStripMenuItem itemMainMenu = itemPlugIn.MainMenuItem as ToolStripMenuItem;
                            if (itemMainMenu != null)
                                itemMainMenu.Checked = false;
                        }
                    }

                    // The same plug-in as above; the check marks are set only after the loop has
                    // cleared them all.
                    AFPalettePlugIn _plugIn = clickedItem.Tag as AFPalettePlugIn;
                    ToolStripMenuItem itemclickedItemPalette = _plugIn.PaletteItem as ToolStripMenuItem;
                    if (itemclickedItemPalette != null)
                        itemclickedItemPalette.Checked = true;
                    ToolStripMenuItem itemclickedItemMainMenu = _plugIn.MainMenuItem as ToolStripMenuItem;
                    if (itemclickedItemMainMenu != null)
                        itemclickedItemMainMenu.Checked = true;

                    LastPalettePluginLoaded = _plugIn;
                    // The plug-in is recorded and notified before its control is shown.
                    _plugIn.OnSelected(this.FindForm(), EventArgs.Empty);

                    //Also update the panel title
                    if (labelPalette != null)
                    {
                        labelPalette.Text = clickedItem.Text;
                        labelPalette.Image = clickedItem.Image;
                        txtInfo.Text = _plugIn.InfoText;

                        // Raising the control's z-order keeps it on top of sibling controls in the
                        // same parent.
                        _plugIn.PaletteControl.BringToFront();
                        _plugIn.PaletteControl.Visible = true;
                    }
                }
            }
        }

     
    }
}
