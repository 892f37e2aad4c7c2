namespace OSIsoft.AF.UI.AFExplorer
{
    /// <summary>
    /// Access to the last palette plug-in loaded in AF Explorer.
    /// </summary>
    public interface IPaletteInfo
    {
        /// <summary>
        /// Last palette plug-in loaded in AF Explorer.
        /// </summary>
        AFPalettePlugIn LastPalettePlugInLoaded { get; }
    }
}
