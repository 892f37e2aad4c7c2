using System.Runtime.InteropServices;

namespace OSIsoft.PISDK.Controls
{
    /// <summary>
    /// Hanbder for the row selected event.
    /// </summary>
    /// <param name="sender">The sender of the message</param>
    /// <param name="e">Event arguments</param>
    [ComVisible(true)]
    public delegate void RowSelectedEventHandler(object sender, RowSelectedEventArgs e);

    /// <summary>
    /// Event arguments for hte RowSElected event
    /// </summary>
    [ComVisible(true)]
    public struct RowSelectedEventArgs
    {
        /// <summary>
        /// row index in the grid
        /// </summary>
        public int rowIndex;
        /// <summary>
        /// The Pi-Value for the selected row.
        /// </summary>
        public global::PISDK.PIValue piValue;
    }
}
