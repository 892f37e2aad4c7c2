/*
 * Defines what a grid exposes to the cells it hosts so they can draw and place themselves. It
 * covers the font, images for opened/closed tree nodes and sort direction, hatch styles for
 * read-only and uninitialized cells, row and column geometry, and queries about visibility, focus,
 * sorting and how null is shown. Cells read these from their parent instead of keeping their own
 * copies, so changing one grid setting changes how all of its cells render.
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
    /// The grid that owns the cells: their drawing settings and layout.
    /// </summary>
    public interface IGridViewCellParent
    {
        AFGridViewColumns Columns { get; }
        Font Font { get; }
        Image OpenedImage { get; }
        Image ClosedImage { get; }
        Image AscendingImage { get; }
        Image DescendingImage { get; }
        System.Drawing.Drawing2D.HatchStyle ReadOnlyHatchStyle { get; }
        System.Drawing.Drawing2D.HatchStyle UninitializedCellHatchStyle { get; }
        int RowHeaderWidth { get; }
        int RowHeight { get; }
        int ShiftWidth { get; }
        int OpenedClosedLeftMargin { get; }
        bool ShiftOverForRowHeader { get; }
        bool ShowReadOnlyBackground { get; }
        bool ShowWordEllipsis { get; }
        bool UseLikeATree { get; }
        bool ContainsChildren { get; }
        bool FilterActive { get; }
        bool HasFocus { get; }
        bool ActiveControlCellEqual(AFGridViewCell cell);
        int ColumnStart(int index, int rowIndex);
        int RowStart(int index);
        AFGridViewRow FindPreviousVisibleRow(int rowIndex);
        Image GetNullImage();
        string GetNullString();
        object GetSortValue(object tag, int sortColumn);
        bool IsFixedSizeCell(IGridCellBase cell);
        bool IsVisible(IGridCellBase cell);
        bool StyleFontChanged(DataGridViewCellStyle style);
    }
}
