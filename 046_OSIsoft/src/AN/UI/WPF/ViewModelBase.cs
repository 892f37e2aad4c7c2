namespace OSIsoft.AN.UI.WPF
{
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The base class for all application view models
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// The event to handle property changed events.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // Use CallerMemberName to prevent requiring a property name string
        protected bool SetAndRaise<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // EqualityComparer<T>.Default uses Equals, which for reference types without an
            // override compares references.
            return SetAndRaise(ref field, value, EqualityComparer<T>.Default, propertyName);
        }

        protected bool SetAndRaise<T>(ref T field, T value, IEqualityComparer<T> equalityComparer, [CallerMemberName] string propertyName = null)
        {
            // Equal values leave the field untouched and raise nothing; the return value tells the
            // caller whether a change happened.
            if (equalityComparer.Equals(field, value))
                return false;

            // Assigned before raising the event so handlers read the new value.
            field = value;
            OnPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// Raise the property changed event.
        /// </summary>
        /// <param name="propertyName">The name of the property that has changed.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copied to a local so an unsubscribe between the null check and the call cannot leave
            // a null delegate.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
