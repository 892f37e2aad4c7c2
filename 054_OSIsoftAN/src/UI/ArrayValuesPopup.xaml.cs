/*
 * Shows a list of array values, with an optional timestamp column, inside a popup that stays open
 * while the mouse is over the relevant areas and closes shortly after it leaves. Mouse-leave
 * records a close time, and a background timer ticking every 100 ms closes the popup once more
 * than 300 ms have passed without a mouse-enter clearing that time. An open nested popup or the
 * open copy menu stops the close from being scheduled. A copy command puts the selected rows on
 * the clipboard as separator-delimited lines. Column widths are stretched in proportion to fill
 * the list view, once per list view until its columns measure zero total width.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Interaction logic for ArrayValuesPopup.xaml
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Reviewed")]
    internal partial class ArrayValuesPopup : UserControl
    {
        private DispatcherTimer _popupCloseTimer;
        /// <summary>
        /// Time of the last mouse leave that should close the popup; null means no close is
        /// pending.
        /// </summary>
        private DateTime? _closeSince;
        /// <summary>
        /// List views whose columns were already stretched, so later size changes don't stretch
        /// them again; an entry is removed when the columns measure zero total width, which allows
        /// a fresh adjustment.
        /// </summary>
        private HashSet<ListView> _skipColumnAdjustment = new HashSet<ListView>();

        public ArrayValuesPopup()
        {
            InitializeComponent();

            this._popupCloseTimer = new DispatcherTimer(
                TimeSpan.FromMilliseconds(100),
                DispatcherPriority.Background,
                new EventHandler(this.ParseEquationTimer_Ticked),
                this.Dispatcher);
        }

        /// <summary>
        /// Depth-first walk of the visual tree that yields descendants of type T, filtered by name
        /// when childName is non-empty. The subtree under a T is never searched, so a T whose name
        /// doesn't match hides any matches beneath it.
        /// </summary>
        private static IEnumerable<T> FindChildren<T>(DependencyObject parent, string childName)
            where T : DependencyObject
        {
            if (parent is null)
            {
                yield break;
            }

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (!(child is T))
                {
                    foreach (T childOfChild in FindChildren<T>(child, childName))
                    {
                        yield return childOfChild;
                    }
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    if (child is FrameworkElement frameworkElement && frameworkElement.Name == childName)
                    {
                        yield return (T)child;
                    }
                }
                else
                {
                    yield return (T)child;
                }
            }
        }

        private void ParseEquationTimer_Ticked(object sender, EventArgs e)
        {
            // Example: after a leave at t=0, a tick near 200 ms does nothing and the first tick
            // past 300 ms closes the popup, so the close lands between roughly 300 and 400 ms
            // after leaving.
            if (this._closeSince != null
                && (DateTime.Now - this._closeSince)
                    > TimeSpan.FromMilliseconds(300))
            {
                this.ValueInformationPopup.IsOpen = false;
                this._closeSince = null;
            }
        }

        private void RelevantArea_MouseLeave(object sender, MouseEventArgs e)
        {
            // A nested popup that is open or laid out keeps the main popup open; StaysOpen false
            // lets the main popup close on an outside click, and the Closed handler restores
            // StaysOpen when the nested popup closes.
            var popups = FindChildren<Popup>(this.ValueTimeView, this.ValueInformationPopup.Name);
            foreach (var popup in popups)
            {
                if (popup.IsOpen || (popup.ActualWidth != 0 && popup.ActualHeight != 0))
                {
                    this.ValueInformationPopup.StaysOpen = false;
                    popup.Closed += this.ChildPopup_Closed;
                    return;
                }
            }

            // Leaving the area to use the copy menu schedules no close.
            if (this.CopyMenu.IsOpen)
            {
                return;
            }
            this._closeSince = DateTime.Now;
        }

        private void ChildPopup_Closed(object sender, EventArgs e)
        {
            // Unsubscribing keeps handlers from piling up, because each mouse leave subscribes
            // again.
            this.ValueInformationPopup.StaysOpen = true;
            (sender as Popup).Closed -= this.ChildPopup_Closed;
        }

        private void RelevantArea_MouseEnter(object sender, MouseEventArgs e)
        {
            this._closeSince = null;
            this.ValueInformationPopup.IsOpen = true;
        }

        private void CopyCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var list = this.ValueTimeView;
            var sb = new StringBuilder();
            try
            {
                var listSeparator = DisplayValueBuilder.ListSeparator;

                // Quotes a value that holds the list separator or a line break so it pastes as one
                // cell; embedded quotes are not doubled. Null passes through and becomes an empty
                // string below.
                var escape = new Func<string, string, string>((val, ls) =>
                {
                    if (val is null)
                    {
                        return val;
                    }
                    if (val.Contains(ls) || val.Contains('\r') || val.Contains('\n'))
                    {
                        val = string.Format("\"{0}\"", val);
                    }
                    return val;
                });

                // Members are resolved at runtime through dynamic; any failure drops into the
                // empty catch, and the lines appended so far are still copied.
                bool hasTimestamps = ((dynamic)list.DataContext).HasItemsTimestamps;
                foreach (dynamic item in list.SelectedItems)
                {
                    var value = (string)escape((string)item.Value?.ToString(), listSeparator) ?? string.Empty;
                    if (hasTimestamps)
                    {
                        var tstamp = (string)escape((string)item.Timestamp?.ToString(), listSeparator) ?? string.Empty;
                        sb.Append(string.Format("{0}{1}{2}{3}", tstamp, listSeparator, value, Environment.NewLine));
                    }
                    else
                    {
                        sb.Append(string.Format("{0}{1}", value, Environment.NewLine));
                    }
                }
            }
            catch
            {
            }
            Clipboard.SetText(sb.ToString());
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.ValueTimeView.SelectedItems.Count > 0;
        }

        private void ListView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateColumnsWidth(sender as ListView);
        }

        private void ListView_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateColumnsWidth(sender as ListView);
        }

        private void UpdateColumnsWidth(ListView listView)
        {
            try
            {
                if (double.IsNaN(listView.ActualWidth))
                {
                    listView.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                }
                double width = listView.ActualWidth;
                // Columns before the last with an empty header get zero width and are left out of
                // the leftover space; the last column always counts.
                double[] columnsWidth = new double[(listView.View as GridView).Columns.Count];
                var columns = (listView.View as GridView).Columns;
                for (var i = 0; i < columns.Count; i++)
                {
                    if (i < columns.Count - 1)
                    {
                        if (string.IsNullOrEmpty(columns[i].Header?.ToString()))
                        {
                            columnsWidth[i] = 0;
                            continue;
                        }
                    }
                    columnsWidth[i] = columns[i].ActualWidth;
                    width -= columnsWidth[i];
                }
                // At this point width holds the list width minus the counted column widths, the
                // space left to share out.
                var total = columnsWidth.Sum();

                if (total == 0)
                {
                    this._skipColumnAdjustment.Remove(listView);
                    return;
                }

                if (this._skipColumnAdjustment.Contains(listView))
                {
                    return;
                }
                this._skipColumnAdjustment.Add(listView);

                for (var i = 0; i < columns.Count; i++)
                {
                    // Leftover space is shared in proportion to current widths. Example: list
                    // width 300 and columns of 100 and 50 leave 150, giving new widths 200 and
                    // 100. Zero-width columns stay zero, and a negative leftover shrinks the
                    // columns.
                    columns[i].Width = columnsWidth[i] + (columnsWidth[i] / total) * width;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clearing the selection on each visibility change means a reopened popup starts with
        /// nothing selected, which also disables copying through CanCopy.
        /// </summary>
        private void ValueTimeView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ListView).SelectedItems.Clear();
        }
    }
}
