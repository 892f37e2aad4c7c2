/*
 * A CheckBox that flips between checked and unchecked on each toggle and then raises a bubbling
 * Toggled routed event, so parent elements can react to user toggles with one handler.
 */
namespace OSIsoft.AN.UI
{
    class ANCheckBox : System.Windows.Controls.CheckBox
    {
        /// <summary>
        /// Identifies the Toggled event.
        /// </summary>
        public static readonly System.Windows.RoutedEvent ToggledEvent = System.Windows.EventManager.RegisterRoutedEvent("Toggled", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(ANCheckBox));

        /// <summary>
        /// Occurs when the button is toggled.
        /// </summary>
        public event System.Windows.RoutedEventHandler Toggled
        {
            add { AddHandler(ToggledEvent, value); }
            remove { RemoveHandler(ToggledEvent, value); }
        }

        protected override void OnToggle()
        {
            // Indeterminate (null) counts as not checked, so null moves to true and this toggle
            // never produces null.
            if (IsChecked != true)
                IsChecked = true;
            else
                IsChecked = false;

            // Raise a new event
            RaiseEvent(new System.Windows.RoutedEventArgs(ToggledEvent, this));
        }
    }
}
