/*
 * Declares the members a grid cell exposes to the grid and its rows: position, tags, size and
 * bounds, display and selection state, tree image, owning column and row, and accessibility
 * object. Most members are read-only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A cell of an AF grid, as the grid and its rows use it.
    /// </summary>
    public interface IGridCellBase
    {
        int RowIndex { get; }
        int ColumnIndex { get; }
        /// <summary>
        /// CurrentColumnIndex is the only index that callers may change.
        /// </summary>
        int CurrentColumnIndex { get; set; }
        object Tag { get; }
        object BaseTag { get; }
        object AssociatedProperty { get; }
        string ToolTip { get; }
        /// <summary>
        /// ErrorString is write-only: the cell takes an error text but does not expose it.
        /// </summary>
        string ErrorString { set; }
        Rectangle Bounds { get; }
        Rectangle InvalidateBounds { get; }
        int Width { get; }
        int Height { get; }
        bool Visible { get; }
        bool Hidden { get; }
        bool Highlighted { get; }
        bool Selected { get; set; }
        bool Selectable { get; }
        bool ReadOnly { get; }
        bool IsGroupRow { get; }
        bool ShowTreeImage { get; }
        Image TreeImage { get; }
        AFGridViewColumn OwningColumn { get; }
        AFGridViewRow OwningRow { get; }
        AccessibleObject AccessibilityObject { get; }
    }
}
