/*
 * Provides a tag search palette window for the explorer host, built on first use as a read-only,
 * multi-select PIPointTagSearchPage. The system field holds the PISystem of the current database.
 * The Database setter (only while the palette is active) and OnSelected compare the incoming
 * system with it and call UpdateControl only when it differs. UpdateControl then loads that
 * system's DataReferencePlugIns collection into the palette control, provided the control is an
 * AFListPage.
 */
using System;
using OSIsoft.AF;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.PropertyPage;
using System.Drawing;
using System.Windows.Forms;
using AFPlugInAssets.Properties;

namespace AFPlugInAssets
{
    /// <summary>
    /// TagSearchPalettePlugIn class defines a top-level palette window component for AFExplorer
    /// </summary>
    [AFDisplaysType("OSIsoft.AF.AFPlugIn")]
    class TagSearchPalettePlugIn : AFPalettePlugIn
    {
        /// <summary>
        /// PISystem whose collection was last loaded; null until the first load, and compared by
        /// reference so that the same system is not reloaded.
        /// </summary>
        private PISystem system = null;
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="parent">Main AFExplorer window</param>
        public TagSearchPalettePlugIn(AFExplorerPlugIn parent)
                : base(
                    parent,                                 // HostPlugIn
                    "TagSearch",                            // Name
                    Resources.TITLE_TagSearchPalette,       // Text/Title
                    (Image)Resources.IMAGE_find,        // Image
                    800,                                    // MergeIndex
                    Resources.LABEL_TagSeachPaletteInfo)    // Palette Info Text
        {
        }

        /// <summary>
        /// AFDatabase to be passed in when AFExplorer.Database is set.
        /// </summary>
        /// <remarks>
        /// https://techsupport.osisoft.com/Documentation/PI-AF-SDK/html/Overload_OSIsoft_AF_UI_AFExplorer_AFPlugIn_Database.htm
        /// </remarks>
        public override AFDatabase Database
        {
            set
            {
                // An inactive palette ignores database changes; OnSelected catches up with the
                // host's database the next time the palette is selected.
                if (IsActive)
                {
                    PISystem newSystem = null;

                    // A null database gives a null system, which still counts as a change after a
                    // system was loaded, though UpdateControl then loads nothing.
                    if (value != null)
                        newSystem = value.PISystem;

                    if (newSystem != this.system)
                    {
                        system = newSystem;

                        // Get the new system points
                        UpdateControl();
                    }
                }
            }
        }

        /// <summary>
        /// Extended PIPointTagSearchPage for TagSearchPalettePlugIn class
        /// </summary>
        public override Control PaletteControl
        {
            get
            {
                PIPointTagSearchPage searchPage = base.PaletteControl as PIPointTagSearchPage;

                // The page is created on first access and stored in the base property, so later
                // reads return the same instance.
                if (searchPage == null)
                {
                    searchPage = new PIPointTagSearchPage();
                    searchPage.Name = "tagSearchPalette";
                    searchPage.BackColor = System.Drawing.SystemColors.ControlLight;
                    searchPage.BorderStyle = BorderStyle.None;
                    searchPage.ReadOnly = true;
                    searchPage.DisplayPathLabel = false;
                    searchPage.MultiSelect = true;
                    searchPage.AllowDrop = false;

                    base.PaletteControl = searchPage;
                }

                return searchPage;
            }
            set { base.PaletteControl = value; }
        }

        public override void OnSelected(object sender, EventArgs e)
        {
            // The host's database is read here because the Database setter skipped any changes
            // made while the palette was inactive.
            if (HostPlugIn != null && HostPlugIn.Database != null)
            {
                PISystem newSystem = HostPlugIn.Database.PISystem;

                if (system != newSystem)
                {
                    system = newSystem;
                    UpdateControl();
                }
            }
            // The base handler runs after the palette has been refreshed for the current system.
            base.OnSelected(sender, e);
        }

        private void UpdateControl()
        {
            // Any exception from the cast or the load is caught and dropped, so a failed refresh
            // leaves the palette's contents as they were.
            try
            {
                AFListPage page = PaletteControl as AFListPage;

                // With no system or a control of another type, nothing is loaded and the previous
                // contents remain.
                if (page != null && system != null)
                {
                    page.SetAFCollection(system.DataReferencePlugIns, null, null, null);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
