using System;

namespace OSIsoft.PISymbols.Utilities
{
    /// <summary>
    /// The old and new value of a binding a <see cref="BindingListener"/> follows.
    /// </summary>
    public class BindingChangedEventArgs : EventArgs
    {
        public BindingChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }
}
