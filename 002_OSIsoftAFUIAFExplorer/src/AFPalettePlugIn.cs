using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;

namespace OSIsoft.AF.UI.AFExplorer
{
    /// <summary>
    /// Provide plug-in for adding AF Palettes (PI Point, Element Template, Element, Data Reference, etc...) to AF Explorer.
    /// </summary>
    public abstract class AFPalettePlugIn : IDisposable
    {
        #region Members
        /// <summary>
        /// Merge Index for PI Point Palette.
        /// </summary>
        public const int PIPointPaletteIndex = 0;
        /// <summary>
        /// Merge Index for Element Template Palette.
        /// </summary>
        public const int ElementTemplatePaletteIndex = PIPointPaletteIndex + 100;
        /// <summary>
        /// Merge Index for Element Palette.
        /// </summary>
        public const int ElementPaletteIndex = ElementTemplatePaletteIndex + 100;
        /// <summary>
        /// Merge Index for Data Reference Palette.
        /// </summary>
        public const int DataReferencePaletteIndex = ElementPaletteIndex + 100;
        /// <summary>
        /// Merge Index for Analysis Rule Palette.
        /// </summary>
        public const int AnalysisRulePaletteIndex = DataReferencePaletteIndex + 100;
        /// <summary>
        /// Merge index for Time Rule Palette.
        /// </summary>
        public const int TimeRulePaletteIndex = AnalysisRulePaletteIndex + 100;
        /// <summary>
        /// Merge index for Analysis Palette.
        /// </summary>
        public const int AnalysisPaletteIndex = TimeRulePaletteIndex + 100;
        /// <summary>
        /// Merge Index for Contact Palette.
        /// </summary>
        public const int ContactPaletteIndex = AnalysisPaletteIndex + 100;
        /// <summary>
        /// Merge Index for Tags List Palette.
        /// </summary>
        public const int TagSearchPaletteIndex = ContactPaletteIndex + 100;
        private AFExplorerPlugIn hostPlugIn = null;
        private ToolStripMenuItem paletteItem = null;
        private ToolStripMenuItem mainMenuItem = null;
        private Control paletteControl = null;
        private bool disposed = false;
        private string infoText = "";
        #endregion

        #region Construction
        /// <summary>
        /// Constructor specifying the localized name.
        /// </summary>
        /// <param name="hostPlugIn">The PlugIn that hosts this Palette PlugIn</param>
        /// <param name="name">Palette PlugIn name</param>
        /// <param name="text">Palette PlugIn title</param>
        /// <param name="image">Palette PlugIn display image.</param>
        /// <param name="mergeIndex">Menu ordering for Palette PlugIn display images.</param>
        /// <param name="infoText">Palette PlugIn information text.</param>
        protected AFPalettePlugIn(AFExplorerPlugIn hostPlugIn, string name, string text, Image image, int mergeIndex, string infoText)
        {
            // With a null host nothing is built: the menu items and info text stay unset.
            if (hostPlugIn != null)
            {
                // Hidden plug-in types are rejected before any menu item is created or inserted.
                if (hostPlugIn.IsTypeHidden(this.GetType()))
                {
                    throw new ArgumentException("This plugin type is hidden.");
                }

                this.hostPlugIn = hostPlugIn;
                this.infoText = infoText;

                this.paletteItem = new ToolStripMenuItem(text);
                paletteItem.Name = name;
                paletteItem.ImageAlign = ContentAlignment.MiddleLeft;
                paletteItem.ImageTransparentColor = Color.Magenta;
                paletteItem.Image = image;
                // Only the palette strip item gets the resized image; the main menu item below
                // keeps the original image.
                paletteItem.Image = (Image)(AFOperations.ResizeImage(paletteItem.Image, 0.0, 0.0, false));
                paletteItem.MergeIndex = mergeIndex;
                // Tag points back to this plug-in, so code holding only the menu item can find the
                // palette.
                paletteItem.Tag = this;

                // Items stay sorted by ascending MergeIndex. For example, with indexes 0 and 200
                // present, a new 100 is inserted at position 1.
                ToolStripItemCollection items = hostPlugIn.PaletteItems;
                if (items != null)
                {
                    bool added = false;
                    for (int i = 0; i < items.Count; ++i)
                    {
                        // avoid duplicate items
                        if (mergeIndex == items[i].MergeIndex)
                        {
                            // A second palette with the same merge index is not inserted, and the
                            // constructor ends here, so no main menu item is created and
                            // MainMenuItem stays null.
                            return; // bail if already added.
                        }

                        // insert item based on merge index
                        if (mergeIndex < items[i].MergeIndex)
                        {
                            items.Insert(i, paletteItem);
                            added = true;
                            break;
                        }
                    }

                    // give it a maximum slot if not added
                    if (!added)
                    {
                        // The new index is greater than all existing ones, or the collection is
                        // empty, so it goes last.
                        items.Add(paletteItem);
                    }
                }

                // PaletteMenuItem reads the hostPlugIn field, so it must come after the assignment
                // above.
                ToolStripMenuItem mainItem = this.PaletteMenuItem;
                if (mainItem != null)
                {
                    this.mainMenuItem = new ToolStripMenuItem(text);
                    this.mainMenuItem.Name = name;
                    this.mainMenuItem.Image = image;
                    this.mainMenuItem.MergeIndex = mergeIndex;
                    // Tag holds the palette item so ViewPaletteItemClicked can forward the click
                    // to it.
                    this.mainMenuItem.Tag = this.paletteItem;
                    this.mainMenuItem.Click += new EventHandler(this.ViewPaletteItemClicked);
                    // Keys flags combine into Ctrl+Shift plus a digit key. ShiftKey (0x10) | Space
                    // (0x20) is 0x30, the D0 code. Adding LButton (1) gives D1, RButton (2) gives
                    // D2, MButton (4) gives D4, and Back (8) gives D8. So the shortcuts run from
                    // Ctrl+Shift+1 for element templates to Ctrl+Shift+9 for the index after tag
                    // search. The PI Point palette, index 0, gets no shortcut.
                    switch (mergeIndex)
                    {
                        case ElementTemplatePaletteIndex:
                            this.mainMenuItem.ShortcutKeys = (Keys)(Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control | Keys.LButton);
                            break;
                        case ElementPaletteIndex:
                            this.mainMenuItem.ShortcutKeys = (Keys)(Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control | Keys.RButton);
                            break;
                        case DataReferencePaletteIndex:
                            this.mainMenuItem.ShortcutKeys = (Keys)(Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control | Keys.LButton | Keys.RButton);
                            break;
                        case AnalysisRulePaletteIndex:
                            this.mainMenuItem.ShortcutKeys = (Keys)(Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control | Keys.MButton);
                            break;
                        case TimeRulePaletteIndex:
                            this.mainMenuItem.ShortcutKeys = (Keys)(Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control | Keys.LButton | Keys.MButton);
                            break;
                        case AnalysisPaletteIndex:
                            this.mainMenuItem.ShortcutKeys = (Keys)(Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control | Keys.RButton | Keys.MButton);
                            break;
                        case ContactPaletteIndex:
                            this.mainMenuItem.ShortcutKeys = (Keys)(Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control | Keys.LButton | Keys.RButton | Keys.MButton);
                            break;
                        case TagSearchPaletteIndex:
                            this.mainMenuItem.ShortcutKeys = (Keys)(Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control | Keys.Back);
                            break;
                        case TagSearchPaletteIndex + 100:
                            this.mainMenuItem.ShortcutKeys = (Keys)(Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control | Keys.LButton | Keys.Back);
                            break;
                    }

                    // insert item based on merge index
                    bool added = false;
                    ToolStripItemCollection subItems = mainItem.DropDownItems;
                    for (int j = 0; j < subItems.Count; ++j)
                    {
                        // On a duplicate index the new item is still inserted, but without a
                        // shortcut, so the shortcut stays with the item already there.
                        if (mergeIndex == subItems[j].MergeIndex)
                        {
                            this.mainMenuItem.ShortcutKeys = Keys.None;
                        }

                        // Same ascending MergeIndex ordering as the palette strip; a duplicate
                        // lands after the existing entry.
                        if (mergeIndex < subItems[j].MergeIndex)
                        {
                            subItems.Insert(j, this.mainMenuItem);
                            added = true;
                            break;
                        }
                    }

                    // give it a maximum slot if not added
                    if (!added)
                    {
                        subItems.Add(this.mainMenuItem);
                    }
                }
            }
        }

        /// <summary>
        /// Constructor without a localized name. 
        /// </summary>
        /// <param name="hostPlugIn">The PlugIn that hosts this Palette PlugIn</param>
        /// <param name="name">Palette PlugIn name</param>
        /// <param name="image">Palette PlugIn display image.</param>
        /// <param name="mergeIndex">Menu ordering for Palette PlugIn display images.</param>
        /// <param name="infoText">Palette PlugIn information text.</param>
        [Obsolete("Replace with calling the constructor which takes both non-localized name, as well as a localized title.", false)]
        protected AFPalettePlugIn(AFExplorerPlugIn hostPlugIn, string name, Image image, int mergeIndex, string infoText) 
            : this(hostPlugIn, name, name, image, mergeIndex, infoText) { }

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~AFPalettePlugIn()
        {
            // Only the disposed flag is set on this path; the menu items are not touched.
            this.Dispose(false);
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // After explicit disposal the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            get { return this.paletteItem.Text; }
        }

        /// <summary>
        /// AF Database.
        /// </summary>
        public virtual AFDatabase Database
        {
            // Assigned values are ignored; the database always comes from the host, unless a
            // derived class overrides this.
            set { }
            get { return hostPlugIn.Database; }
        }

        /// <summary>
        /// Determine if an AF Palette is shown.
        /// </summary>
        public bool IsActive
        {
            get
            {
                // Both must hold: the palette item is checked and the host's panel is showing.
                return this.paletteItem.Checked && this.HostPlugIn.PalettePanel.Visible;
            }
        }

        /// <summary>
        /// Activate an AF Palette.
        /// </summary>
        public void Activate()
        {
            // Without a host there is no panel or menu to act on.
            if (this.HostPlugIn == null) return;

            this.HostPlugIn.ActivatePalette();
            // The host is prepared first, then the palette item's click handlers run as if the
            // user had picked it.
            this.paletteItem.PerformClick();
        }

        /// <summary>
        /// Show or Hide the Palette in AF Explorer.
        /// </summary>
        /// <param name="show">Show or hide the Palette</param>
        public void ShowPalette(bool show)
        {
            if (this.HostPlugIn != null)
            {
                this.HostPlugIn.ShowPalette(show);
            }
        }

        /// <summary>
        /// PlugIn information text.
        /// </summary>
        public string InfoText
        {
            get { return this.infoText; }
        }
        #endregion

        #region Variables
        /// <summary>
        /// PlugIn host.
        /// </summary>
        public AFExplorerPlugIn HostPlugIn
        {
            get { return this.hostPlugIn; }
        }

        /// <summary>
        /// Palette PlugIn item.
        /// </summary>
        public ToolStripItem PaletteItem
        {
            get { return this.paletteItem; }
        }

        /// <summary>
        /// Main menu item.
        /// </summary>
        public ToolStripItem MainMenuItem
        {
            get { return this.mainMenuItem; }
        }

        /// <summary>
        /// Determine if Palette PlugIn control is visible.
        /// </summary>
        public virtual bool IsPaletteControlVisible 
        {
	        get 
	        { 
    		    return (this.paletteControl != null && this.PaletteControl.Visible);
	        }
        }

        /// <summary>
        /// Palette PlugIn control.
        /// </summary>
        public virtual Control PaletteControl
        {
            get { return this.paletteControl; }
            set 
            { 
                // The control starts hidden and fills the host's palette panel. OnSelected makes
                // it visible, so a host must be set before assigning.
                this.paletteControl = value;
                if (paletteControl != null)
                {
                    this.paletteControl.Visible = false;
                    this.hostPlugIn.PalettePanel.Controls.Add(this.paletteControl);
                    this.paletteControl.Dock = DockStyle.Fill;
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing">Dispose flag.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls are no-ops. Only an explicit Dispose releases the menu items; the
            // finalizer path just marks the object disposed.
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.mainMenuItem != null)
                    {
                        this.mainMenuItem.Dispose();
                    }

                    if (this.paletteItem != null)
                    {
                        this.paletteItem.Dispose();
                    }
                }
            }
            this.disposed = true;
        }

        /// <summary>
        /// Selection event handling.
        /// </summary>
        public virtual void OnSelected(object sender, EventArgs e)
        {
            // If no control has been assigned, selecting the palette shows nothing.
            if (this.PaletteControl != null)
            {
                this.PaletteControl.Visible = true;
            } 
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// View menu item palette selection.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void ViewPaletteItemClicked(object sender, EventArgs e)
        {
            // The palette panel is shown before the palette item is clicked, so the selected
            // control appears inside a visible panel.
            this.HostPlugIn.ShowPalette(true);

            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item != null)
            {
                // The Tag here is the palette strip item set in the constructor.
                ToolStripMenuItem tagItem = item.Tag as ToolStripMenuItem;
                if (tagItem != null)
                {
                    tagItem.PerformClick();
                }
            }
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Palette main menu item.
        /// </summary>
        private ToolStripMenuItem PaletteMenuItem
        {
            get
            {
                ToolStripMenuItem standardView = this.hostPlugIn.StandardViewMenuItem;
                if (standardView != null)
                {
                    foreach (ToolStripItem item in standardView.DropDownItems)
                    {
                        // The submenu is found by MergeIndex 315. If no item has it, or there is
                        // no standard View menu, null is returned and no main menu item is
                        // created.
                        if (item.MergeIndex == 315)
                        {
                            return item as ToolStripMenuItem;
                        }
                    }
                }
                return null;
            }
        }
        #endregion
    }
}
