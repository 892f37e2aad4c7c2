using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF.UI.AFExplorer;

namespace AFPlugInAssets
{
    /// <summary>
    /// The explorer's assets plug-in: on <see cref="Initialize"/> it creates the Elements, Event Frames,
    /// Library and Modeling navigators and the element template, data reference and tag search palettes
    /// (each unless the explorer hides its type), and keeps the palettes for the navigators to show.
    /// </summary>
    [Description("Assets")]
    public class AssetsExplorerPlugIn : AFExplorerPlugIn
    {
        public AssetsExplorerPlugIn() : base() { }

        /// <summary>The element template palette (null when hidden).</summary>
        internal ElementTemplatePalettePlugIn ElementTemplatePalette { get; private set; }

        /// <summary>The data reference palette (null when hidden).</summary>
        internal DataReferencePalettePlugIn DataReferencePalette { get; private set; }

        /// <summary>The tag search palette (null when hidden).</summary>
        internal TagSearchPalettePlugIn TagSearchPalette { get; private set; }

        public override void Initialize(Form owner)
        {
            base.Initialize(owner);

            // The navigators attach themselves to this plug-in in their base constructor.
            if (!IsTypeHidden(typeof(ElementNavigatorPlugIn)))
                new ElementNavigatorPlugIn(this);
            if (!IsTypeHidden(typeof(TransfersNavigatorPlugIn)))
                new TransfersNavigatorPlugIn(this);
            if (!IsTypeHidden(typeof(LibraryNavigatorPlugIn)))
                new LibraryNavigatorPlugIn(this);
            if (!IsTypeHidden(typeof(ModelingNavigatorPlugIn)))
                new ModelingNavigatorPlugIn(this);

            if (!IsTypeHidden(typeof(ElementTemplatePalettePlugIn)))
                ElementTemplatePalette = new ElementTemplatePalettePlugIn(this);
            if (!IsTypeHidden(typeof(DataReferencePalettePlugIn)))
                DataReferencePalette = new DataReferencePalettePlugIn(this);
            if (!IsTypeHidden(typeof(TagSearchPalettePlugIn)))
                TagSearchPalette = new TagSearchPalettePlugIn(this);
        }
    }
}
