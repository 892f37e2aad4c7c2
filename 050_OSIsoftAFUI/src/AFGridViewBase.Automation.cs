/*
 * Implements the UI Automation provider interfaces for the grid so accessibility clients can walk
 * and query it. The grid is its own fragment root and answers the selection, table and grid
 * pattern requests itself. Its children are its visible rows, and cells are looked up through
 * GetCell, which takes the column before the row. Calls that touch the window, such as focusing
 * and hit testing, are marshalled to the UI thread with Invoke when they arrive on another thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The grid as a UI Automation provider: a fragment root whose children are its rows, with the
    /// selection, table and grid patterns over its cells.
    /// </summary>
    public partial class AFGridViewBase
    {
        #region IRawElementProviderSimple

        /// <summary>
        /// Server side: the grid itself supplies its automation data.
        /// </summary>
        public ProviderOptions ProviderOptions
        {
            get { return ProviderOptions.ServerSideProvider; }
        }

        /// <summary>The window provider of the grid; null until the grid has a window.</summary>
        public IRawElementProviderSimple HostRawElementProvider
        {
            get
            {
                // A zero handle means the window does not exist yet; with no window to host the
                // provider, null is returned.
                IntPtr hwnd = SafeWindowHandle();
                return hwnd != IntPtr.Zero ? AutomationInteropProvider.HostProviderFromHandle(hwnd) : null;
            }
        }

        public object GetPatternProvider(int patternId)
        {
            // The grid object implements all three patterns, so it is returned for each of them;
            // any other pattern id gets null, which marks the pattern as unsupported.
            if (patternId == SelectionPatternIdentifiers.Pattern.Id
                || patternId == TablePatternIdentifiers.Pattern.Id
                || patternId == GridPatternIdentifiers.Pattern.Id)
            {
                return this;
            }
            return null;
        }

        #endregion

        #region IRawElementProviderFragment and IRawElementProviderFragmentRoot

        IRawElementProviderFragmentRoot IRawElementProviderFragment.FragmentRoot
        {
            // The grid is the root of its own fragment tree.
            get { return this; }
        }

        System.Windows.Rect IRawElementProviderFragment.BoundingRectangle
        {
            get
            {
                // The screen rectangle is copied field by field into the Rect type the automation
                // API uses; an empty rectangle is reported as Rect.Empty.
                Rectangle rect = GetThisScreenCoordinates();
                if (rect.IsEmpty)
                    return System.Windows.Rect.Empty;
                return new System.Windows.Rect(rect.X, rect.Y, rect.Width, rect.Height);
            }
        }

        IRawElementProviderSimple[] IRawElementProviderFragment.GetEmbeddedFragmentRoots()
        {
            // No other fragment roots are embedded in the grid.
            return null;
        }

        int[] IRawElementProviderFragment.GetRuntimeId()
        {
            // No runtime id is given for the root; its identity comes from the host window
            // provider.
            return null;
        }

        /// <summary>The grid's children are its visible rows.</summary>
        IRawElementProviderFragment IRawElementProviderFragment.Navigate(NavigateDirection direction)
        {
            // Only FirstChild and LastChild are answered; every other direction returns null. Null
            // and hidden rows are skipped from either end. For example, with rows 0 and 1 hidden
            // and rows 2 to 4 visible, FirstChild gives row 2 and LastChild gives row 4.
            AFGridViewRows rows = Rows;
            if (rows == null || rows.Count == 0)
                return null;
            if (direction == NavigateDirection.FirstChild)
            {
                for (int i = 0; i < rows.Count; i++)
                    if (rows[i] != null && IsVisible(rows[i]))
                        return rows[i];
            }
            else if (direction == NavigateDirection.LastChild)
            {
                for (int i = rows.Count - 1; i >= 0; i--)
                    if (rows[i] != null && IsVisible(rows[i]))
                        return rows[i];
            }
            return null;
        }

        void IRawElementProviderFragment.SetFocus()
        {
            // Focus must run on the thread that owns the window, and Invoke waits until it has
            // run.
            if (InvokeRequired)
                Invoke(new MethodInvoker(() => Focus()));
            else
                Focus();
        }

        IRawElementProviderFragment IRawElementProviderFragmentRoot.ElementProviderFromPoint(double x, double y)
        {
            // Screen coordinates are cut to whole pixels, so (10.7, 20.2) is tested as (10, 20).
            Point point = new Point((int)x, (int)y);
            AFHitTestInfo hitInfo = null;
            // PointToClient and HitTest touch the window, so they run on the UI thread; hitInfo is
            // captured by the lambda and read only after Invoke has returned.
            MethodInvoker hitTest = () =>
            {
                Point client = PointToClient(point);
                hitInfo = HitTest(client.X, client.Y);
            };
            if (InvokeRequired)
                Invoke(hitTest);
            else
                hitTest();
            if (hitInfo == null)
                return null;
            // A hit inside a column returns that cell's provider. A hit on a row outside any
            // column (ColumnIndex below 0), or a cell GetCell cannot find, falls back to the row
            // itself, which is null for a point off the rows.
            if (hitInfo.Row != null && hitInfo.ColumnIndex >= 0)
            {
                IRawElementProviderFragment cell = GetCell(hitInfo.ColumnIndex, hitInfo.RowIndex);
                if (cell != null)
                    return cell;
            }
            return hitInfo.Row;
        }

        IRawElementProviderFragment IRawElementProviderFragmentRoot.GetFocus()
        {
            // The focused element is the current selection when that is a fragment; anything else
            // gives null.
            return AutomationCurrentSelection() as IRawElementProviderFragment;
        }

        #endregion

        #region ISelectionProvider, ITableProvider, IGridProvider

        bool ISelectionProvider.CanSelectMultiple
        {
            // Follows the grid's own MultiSelect setting.
            get { return MultiSelect; }
        }

        bool ISelectionProvider.IsSelectionRequired
        {
            // Clients are told that an empty selection is valid.
            get { return false; }
        }

        IRawElementProviderSimple[] ISelectionProvider.GetSelection()
        {
            // Highlighted rows are reported first. Only when none are highlighted does the current
            // selection (a cell or a row) stand in, so a focused cell still shows as selected.
            List<IRawElementProviderSimple> selection = new List<IRawElementProviderSimple>();
            foreach (AFGridViewRow row in AllHighlightedRows())
                selection.Add(row);
            if (selection.Count == 0)
            {
                IRawElementProviderSimple current = AutomationCurrentSelection() as IRawElementProviderSimple;
                if (current != null)
                    selection.Add(current);
            }
            return selection.ToArray();
        }

        RowOrColumnMajor ITableProvider.RowOrColumnMajor
        {
            // Rows are the main axis: each row's cells are walked before the next row.
            get { return RowOrColumnMajor.RowMajor; }
        }

        IRawElementProviderSimple[] ITableProvider.GetColumnHeaders()
        {
            List<IRawElementProviderSimple> headers = new List<IRawElementProviderSimple>();
            // Only visible columns that are themselves providers are reported, in column order, so
            // a hidden column leaves no gap.
            for (int i = 0; i < Columns.Count; i++)
            {
                IRawElementProviderSimple header = Columns[i] as IRawElementProviderSimple;
                if (header != null && Columns[i].Visible)
                    headers.Add(header);
            }
            return headers.ToArray();
        }

        IRawElementProviderSimple[] ITableProvider.GetRowHeaders()
        {
            // No row headers are reported.
            return null;
        }

        /// <summary>The provider of the cell at the row and column.</summary>
        IRawElementProviderSimple IGridProvider.GetItem(int row, int column)
        {
            // Automation passes the row first while GetCell takes the column first, so the
            // arguments are swapped.
            return GetCell(column, row);
        }

        #endregion
    }
}
