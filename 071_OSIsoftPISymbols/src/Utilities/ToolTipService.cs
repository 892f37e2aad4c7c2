/*
 * Mirrors the attached value into the element's own tool tip; when the value is this library's
 * ToolTip, the element becomes its owner and gets its InitialDelay, so later InitialDelay changes
 * are reapplied there.
 */
using System;
using System.Windows;

namespace OSIsoft.PISymbols.Utilities
{
    /// <summary>
    /// Sets an element's tool tip; a <see cref="ToolTip"/>'s InitialDelay becomes the element's
    /// delay before the tip opens on its own.
    /// </summary>
    public static class ToolTipService
    {
        public static readonly DependencyProperty ToolTipProperty = DependencyProperty.RegisterAttached(
            "ToolTip", typeof(object), typeof(ToolTipService), new PropertyMetadata(null, OnToolTipChanged));

        public static object GetToolTip(DependencyObject element)
        {
            return element.GetValue(ToolTipProperty);
        }

        public static void SetToolTip(DependencyObject element, object value)
        {
            element.SetValue(ToolTipProperty, value);
        }

        private static void OnToolTipChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a FrameworkElement has a ToolTip property; any other object still gets the
            // owner and delay below.
            FrameworkElement element = d as FrameworkElement;
            if (element != null)
            {
                element.ToolTip = e.NewValue;
            }

            ToolTip toolTip = e.NewValue as ToolTip;
            if (toolTip != null)
            {
                toolTip.Owner = d;
                ApplyInitialDelay(d, toolTip);
            }
        }

        internal static void ApplyInitialDelay(DependencyObject owner, ToolTip toolTip)
        {
            // Automatic and Forever have no TimeSpan, so the element's current delay stays.
            if (toolTip.InitialDelay.HasTimeSpan)
            {
                // Clamped so the int cast cannot overflow; the default 400 ms passes as 400.
                double milliseconds = Math.Min(int.MaxValue, toolTip.InitialDelay.TimeSpan.TotalMilliseconds);
                System.Windows.Controls.ToolTipService.SetInitialShowDelay(owner, (int)milliseconds);
            }
        }
    }
}
