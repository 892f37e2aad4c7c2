/*
 * Attached properties that let a GridViewColumn be hidden or shown from XAML or bindings.
 * IsColumnVisible and PreferredWidth share UpdateColumn as their change callback, which recomputes
 * the column's Width from both values: zero when hidden, the preferred width when visible. WPF
 * calls the callback only when a value actually changes, so this class does not touch a column
 * left at the defaults (visible, NaN).
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.PINotifications.UI
{
    internal static class ANGridViewAttachedProperties
    {
        public static readonly DependencyProperty IsColumnVisibleProperty =
            DependencyProperty.RegisterAttached(
                "IsColumnVisible",
                typeof(bool),
                typeof(ANGridViewAttachedProperties),
                new PropertyMetadata(true, UpdateColumn));

        public static bool GetIsColumnVisible(DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
            {
                throw new ArgumentNullException("dependencyObject");
            }
            return (bool)dependencyObject.GetValue(IsColumnVisibleProperty);
        }

        public static void SetIsColumnVisible(DependencyObject dependencyObject, bool value)
        {
            if (dependencyObject == null)
            {
                throw new ArgumentNullException("dependencyObject");
            }
            dependencyObject.SetValue(IsColumnVisibleProperty, value);
        }

        /// <summary>
        /// Defaults to NaN, which restores auto-sizing when a hidden column is shown again.
        /// </summary>
        public static readonly DependencyProperty PreferredWidthProperty =
            DependencyProperty.RegisterAttached(
                "PreferredWidth",
                typeof(double),
                typeof(ANGridViewAttachedProperties),
                new PropertyMetadata(double.NaN, UpdateColumn));

        public static double GetPreferredWidth(DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
            {
                throw new ArgumentNullException("dependencyObject");
            }
            return (double)dependencyObject.GetValue(PreferredWidthProperty);
        }

        public static void SetPreferredWidth(DependencyObject dependencyObject, double value)
        {
            if (dependencyObject == null)
            {
                throw new ArgumentNullException("dependencyObject");
            }
            dependencyObject.SetValue(PreferredWidthProperty, value);
        }

        /// <summary>
        /// Reads both attached values on every call, so the order in which they are set does not
        /// matter. For example, hiding a column and then setting PreferredWidth to 120 keeps Width
        /// at 0, and showing it afterwards gives 120. Objects that are not GridViewColumns are
        /// ignored.
        /// </summary>
        public static void UpdateColumn(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var column = dependencyObject as GridViewColumn;
            if (column == null)
            {
                return;
            }
            // On an ANFixedWidthGridViewColumn, both assignments below are coerced back to its
            // FixedWidth, so hiding has no effect there.
            if (GetIsColumnVisible(column))
            {
                column.Width = GetPreferredWidth(column);
            }
            else
            {
                column.Width = 0;
            }
        }
    }
}
