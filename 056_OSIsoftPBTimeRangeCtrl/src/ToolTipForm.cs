namespace OSIsoft.PB.TimeRangeCtrl
{
    /// <summary>
    /// The tool tip that shows the display range's start and end while it is pointed at or dragged,
    /// beside the floating tip that shows single times; a tip of its own so the control can show and
    /// hide the two apart.
    /// </summary>
    public class ToolTipForm : ToolTipFloat
    {
    }
}
