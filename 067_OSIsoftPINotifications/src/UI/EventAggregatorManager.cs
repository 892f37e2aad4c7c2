using System.Windows;

namespace OSIsoft.PINotifications.UI
{
    public class EventAggregatorManager
    {

        /// <summary>
        /// EventAggregator is a attached property that allows
        /// for a message manager to be passed through
        /// a window.
        /// </summary>

        public static readonly DependencyProperty EventAggregatorProperty =
        DependencyProperty.RegisterAttached("EventAggregator",
            typeof(IEventAggregator),
            typeof(EventAggregatorManager),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits)
            );

        public static IEventAggregator GetEventAggregator(DependencyObject obj)
        {
            // Gives null when nothing is set on the element or any ancestor.
            return obj.GetValue(EventAggregatorProperty) as IEventAggregator;
        }
        /// <summary>
        /// value is typed object, so a non-aggregator can be stored, and the getter then returns
        /// null for it.
        /// </summary>
        public static void SetEventAggregator(DependencyObject obj, object value)
        {
            obj.SetValue(EventAggregatorProperty, value);
        }
    }
}
