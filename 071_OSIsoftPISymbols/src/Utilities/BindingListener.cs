using System;
using System.Windows;
using System.Windows.Data;

namespace OSIsoft.PISymbols.Utilities
{
    /// <summary>
    /// Follows the value of a binding outside the visual tree: the binding is set on a private
    /// element (with the data context of the element given to SetElement), and every change of
    /// its value is reported through changedHandler.
    /// </summary>
    public class BindingListener
    {
        private readonly ListenerTarget _target;
        private Binding _binding;

        /// <summary>Raised with the old and new value whenever the bound value changes.</summary>
        public EventHandler<BindingChangedEventArgs> changedHandler;

        public BindingListener()
        {
            _target = new ListenerTarget(this);
        }

        /// <summary>Setting a binding starts following it; null stops.</summary>
        public Binding Binding
        {
            get { return _binding; }
            set
            {
                _binding = value;
                if (value == null)
                {
                    BindingOperations.ClearBinding(_target, ListenerTarget.ValueProperty);
                }
                else
                {
                    BindingOperations.SetBinding(_target, ListenerTarget.ValueProperty, value);
                }
            }
        }

        /// <summary>
        /// Resolves the binding against this element's data context (null: no data context).
        /// </summary>
        public void SetElement(FrameworkElement element)
        {
            if (element == null)
            {
                BindingOperations.ClearBinding(_target, FrameworkElement.DataContextProperty);
            }
            else
            {
                BindingOperations.SetBinding(_target, FrameworkElement.DataContextProperty, new Binding("DataContext") { Source = element });
            }
        }

        /// <summary>The bound value now.</summary>
        public object Value
        {
            get { return _target.GetValue(ListenerTarget.ValueProperty); }
        }

        private void OnValueChanged(object oldValue, object newValue)
        {
            changedHandler?.Invoke(this, new BindingChangedEventArgs(oldValue, newValue));
        }

        private class ListenerTarget : FrameworkElement
        {
            public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
                "Value", typeof(object), typeof(ListenerTarget), new PropertyMetadata(null, OnValuePropertyChanged));

            private readonly BindingListener _owner;

            public ListenerTarget(BindingListener owner)
            {
                _owner = owner;
            }

            private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                ((ListenerTarget)d)._owner.OnValueChanged(e.OldValue, e.NewValue);
            }
        }
    }
}
