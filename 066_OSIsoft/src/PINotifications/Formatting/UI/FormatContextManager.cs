/*
 * Declares an inheritable WPF attached property that holds the message format context. Because
 * Inherits is true, a value set on a parent element is read back by GetFormatContext on its
 * descendants. A stored value that is not an IMessageFormatContext reads as null.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.PINotifications.Formatting.UI
{
    public static class FormatContextManager
    {
        public static readonly DependencyProperty FormatContextProperty = DependencyProperty.RegisterAttached("FormatContext", typeof(IMessageFormatContext), typeof(FormatContextManager), new FrameworkPropertyMetadata(null) { Inherits = true });

        public static IMessageFormatContext GetFormatContext(DependencyObject obj)
        {
            return obj.GetValue(FormatContextProperty) as IMessageFormatContext;
        }

        public static void SetFormatContext(DependencyObject obj, object value)
        {
            obj.SetValue(FormatContextProperty, value);
        }
    }
}
