/*
 * Holds one element with its bounds, priority and visibility; a new item has no element,
 * PriorityLowest, Visible, and an empty rectangle at the origin.
 */
namespace OSIsoft.PISymbols.Symbols
{
    using System.Windows;

    public class ChildAvoidanceItem
    {
        public FrameworkElement Element { get; set; }

        public Rect Bounds { get; set; }

        public Priorities Priority { get; set; }

        public Visibility Visibility { get; set; }

        public ChildAvoidanceItem()
        {
            this.Element = null;
            this.Priority = Priorities.PriorityLowest;
            this.Visibility = Visibility.Visible;
            this.Bounds = new Rect(0, 0, 0, 0);
        }
    }
}
