// Stand-in for the display program's utility library (OSIsoft.PB.Utilities): the time actions that the
// time range control (056) tells its host about.
namespace OSIsoft.PB.Utilities
{
    public static class General
    {
        /// <summary>
        /// What changed the display range. The control reports DragTimeRangeInside as UTC times,
        /// ManualEnter as the typed time strings and Scroll as seconds moved; SETTIMEATTRIBUTE (the host
        /// set the times itself) is not reported back. A finished mouse drag reports like a drag, times
        /// typed in the range dialog like a manual entry.
        /// </summary>
        public enum TimeAction
        {
            DragTimeRangeInside,
            ManualEnter,
            Scroll,
            SETTIMEATTRIBUTE,
            MOUSEDRAG = DragTimeRangeInside,
            DRTOOLTIP = ManualEnter,
        }
    }
}
