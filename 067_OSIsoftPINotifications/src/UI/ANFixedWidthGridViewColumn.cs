/*
 * Gives a GridView column a width that neither user resizing nor ordinary Width assignments can
 * change. Width is coerced to FixedWidth on every evaluation, and changing FixedWidth forces that
 * coercion to run again.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.PINotifications.UI
{
    internal class ANFixedWidthGridViewColumn : GridViewColumn
    {
        /// <summary>
        /// Defaults to NaN, so until FixedWidth is set the coerced Width is NaN, which
        /// GridViewColumn treats as auto-size.
        /// </summary>
        public static readonly DependencyProperty FixedWidthProperty =
            DependencyProperty.Register("FixedWidth", typeof(double), typeof(ANFixedWidthGridViewColumn),
                new FrameworkPropertyMetadata(double.NaN, OnFixedWidthChanged));

        static ANFixedWidthGridViewColumn()
        {
            var overridenMetadata = new FrameworkPropertyMetadata(null, OnCoerceWidth);
            WidthProperty.OverrideMetadata(typeof(ANFixedWidthGridViewColumn), overridenMetadata);
        }

        public double FixedWidth
        {
            get { return (double)GetValue(FixedWidthProperty); }
            set { SetValue(FixedWidthProperty, value); }
        }

        private static object OnCoerceWidth(DependencyObject obj, object baseValue)
        {
            var col = obj as ANFixedWidthGridViewColumn;
            // Any requested Width is discarded; for example, dragging the column to 200 with
            // FixedWidth 80 leaves the width at 80.
            return col != null ? col.FixedWidth : 0d;
        }

        private static void OnFixedWidthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var col = obj as ANFixedWidthGridViewColumn;
            if (col != null)
                col.CoerceValue(GridViewColumn.WidthProperty);
        }
    }
}
