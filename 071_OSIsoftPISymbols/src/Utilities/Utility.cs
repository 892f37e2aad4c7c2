using System;
using System.Globalization;
using System.Windows;

namespace OSIsoft.PISymbols.Utilities
{
    /// <summary>
    /// Helpers shared by the symbols.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Keeps a dependency property read-only: called from the property's change callback, it
        /// puts back the value of the CLR property (set only through its private setter) when the
        /// property was set any other way, and throws.
        /// </summary>
        /// <typeparam name="T">The type that owns the property.</typeparam>
        /// <exception cref="InvalidOperationException">The property was set from outside.</exception>
        public static void ReadOnlyPropertyChangedHandler<T>(DependencyObject obj, DependencyProperty dependencyProperty, Func<object> getClrProperty, string propertyName)
            where T : class
        {
            if (!(obj is T) || dependencyProperty == null || getClrProperty == null)
            {
                return;
            }

            object clrValue = getClrProperty();
            if (!Equals(obj.GetValue(dependencyProperty), clrValue))
            {
                obj.SetValue(dependencyProperty, clrValue);
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "{0} is a read-only property.", propertyName));
            }
        }
    }
}
