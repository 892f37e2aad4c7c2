/*
 * Extends a WPF routed command with a ToolTip string and raises PropertyChanged whenever that
 * string is assigned, so bindings to the command's ToolTip update.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace OSIsoft.AN
{
    public class ANRoutedCommand : RoutedCommand, INotifyPropertyChanged
    {
        public ANRoutedCommand() { }
        public ANRoutedCommand(string name, Type ownerType) : base(name, ownerType) { }
        public ANRoutedCommand(string name, Type ownerType, InputGestureCollection inputGestures) : base(name, ownerType, inputGestures) { }

        public event PropertyChangedEventHandler PropertyChanged;

        private string _toolTip;

        public string ToolTip {
            get
            {
                return _toolTip;
            }
            set
            {
                _toolTip = value;
                // Raised on every assignment, even when the value is unchanged; the string must
                // match the property name for listeners that filter by name.
                OnPropertyChanged("ToolTip");
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // When nothing has subscribed, the event is null and the call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
