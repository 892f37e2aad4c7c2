namespace OSIsoft.PISDK.Controls
{
    /// <summary>
    /// The display style used with the control
    /// </summary>
    public enum PIArchEditDisplayStyle
    {
        /// <summary>
        /// Enables full toolbar, menu, etc.  This Ctrl will be able to insert and update data to the PI-SDK.
        /// </summary>
        DispStyleAdmin = 0,
        /// <summary>
        /// Display the Control in a read only fashion.
        /// </summary>
        DispStyleReadOnly = 1,
        /// <summary>
        /// The toolbar on the top of the dialog is turned off.
        /// </summary>
        DispStyleSimpleView = 2
    }
}
