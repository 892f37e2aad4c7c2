/*
 * Defines the control for one operation status, whose dismiss button raises a bubbling Remove
 * routed event so an ancestor can drop the operation without this control knowing its container.
 * The static Add and Remove handler methods follow the WPF attached-event naming pattern, which
 * lets XAML attach Remove handlers on any UIElement.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// Interaction logic for ANOperationStatusView.xaml
    /// </summary>
    internal partial class ANOperationStatusView : UserControl
    {
        public ANOperationStatusView()
        {
            InitializeComponent();
        }

        public ANOperationStatusViewModel ViewModel => DataContext as ANOperationStatusViewModel;

        public static readonly RoutedEvent RemoveEvent = EventManager.RegisterRoutedEvent(
            "Remove",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(ANOperationStatusView));

        public static void AddRemoveHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement uie)
            {
                uie.AddHandler(RemoveEvent, handler);
            }
        }

        public static void RemoveRemoveHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement uie)
            {
                uie.RemoveHandler(RemoveEvent, handler);
            }
        }

        private void OnDismissClicked(object sender, RoutedEventArgs e)
        {
            // The control itself is the event source, so a handler can read its DataContext to
            // learn which operation to remove.
            RaiseEvent(new RoutedEventArgs(RemoveEvent, this));
        }
    }
}
