namespace PBSymLib {
    /// <summary>
    /// Specifies the type of a button
    /// </summary>
    public enum pbButType
    {
        /// <summary>
        /// Linked to a PDM drawing
        /// </summary>
        pbButLinkedPDI = 1,
        /// <summary>
        /// Linked to a PI Interface Configuration window
        /// </summary>
        pbButLinkedPIW,
        /// <summary>
        /// Executes an OS command
        /// </summary>
        pbButOS = 4,
        /// <summary>
        /// Executes a macro
        /// </summary>
        pbButMacro,
        /// <summary>
        /// Unknown type (possibly a vba button)
        /// </summary>
        pbButUnknown
    }
}
