namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Factory with a method to create editor/configuration form for delivery channel.
    /// The returned object should be some object that can be displayed directly(or should be casted to an object that can be displayed)
    /// For example, it can return any object directly derived from System.Window.Forms.Control that can be added to AFShell as a guest control,
    /// or any object that can be added as content to some standard window object, such as output of an object derived from System.Window.Controls.UIElement,
    /// or some object of type System.Window.Window directly.
    /// </summary>
    public interface IEditorFactory
    {
        /// <summary>
        /// Method to create a editor control
        /// </summary>
        /// <returns>Editor control for the delivery channel that can be displayed directly</returns>
        object GetEditor();
    }
}
