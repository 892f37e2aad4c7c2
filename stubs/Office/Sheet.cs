// Stand-in for Microsoft Excel, the host of the spreadsheet add-in 076: an in-memory workbook with one
// worksheet that implements the Excel interop interfaces of Interop/Excel.vb. Ranges follow their cells
// when columns or rows are inserted or deleted, as Excel's do. Members are public so that the add-in's
// late-bound (dynamic) calls find them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;
using XL = Microsoft.Office.Interop.Excel;

namespace OfficeStandIn
{
    public class SheetApplication : XL.Application, XL.Window, XL.WorksheetFunction, LanguageSettings
    {
        public SheetApplication()
        {
            ActiveWorkbook = new SheetWorkbook(this);
        }

        public XL.Workbook ActiveWorkbook { get; }
        public object ActiveSheet => ((SheetWorkbook)ActiveWorkbook).Sheet;
        public XL.Window ActiveWindow => this;
        public object Selection { get; internal set; }
        public XL.XlCalculation Calculation { get; set; } = XL.XlCalculation.xlCalculationAutomatic;
        public XL.XlMousePointer Cursor { get; set; } = XL.XlMousePointer.xlDefault;
        public XL.XlCutCopyMode CutCopyMode { get; set; }
        public bool ScreenUpdating { get; set; } = true;
        public bool Interactive { get; set; } = true;
        /// <summary>
        /// Version is fixed in this stub; Excel reports the version of the running application.
        /// </summary>
        public string Version => "16.0";
        public XL.WorksheetFunction WorksheetFunction => this;
        public LanguageSettings LanguageSettings => this;
        public bool DisplayRightToLeft { get; set; }

        /// <summary>The range last copied, pasted by PasteSpecial.</summary>
        internal SheetRange Clipboard;

        /// <summary>
        /// The Id argument is ignored, and the current UI culture's LCID is always returned. Excel
        /// gives a separate language for each kind of ID asked for.
        /// </summary>
        public int get_LanguageID(MsoAppLanguageID Id) => CultureInfo.CurrentUICulture.LCID;

        /// <summary>
        /// Only plain cell references such as A1:B2 are converted, and always to absolute ones; any
        /// other formula text throws. Excel converts whole formulas and honours ToAbsolute and
        /// RelativeTo.
        /// </summary>
        public object ConvertFormula(object Formula, XL.XlReferenceStyle FromReferenceStyle, object ToReferenceStyle, object ToAbsolute, object RelativeTo)
        {
            string text = Convert.ToString(Formula, CultureInfo.InvariantCulture);
            XL.XlReferenceStyle to = SheetRange.IsMissing(ToReferenceStyle) ? FromReferenceStyle : (XL.XlReferenceStyle)Convert.ToInt32(ToReferenceStyle);
            return string.Join(":", text.Split(':').Select(part =>
            {
                int[] cell = SheetRange.ParseCell(part, FromReferenceStyle);
                return SheetRange.FormatCell(cell[0], cell[1], true, true, to);
            }));
        }

        public XL.Range Union(XL.Range Arg1, XL.Range Arg2, object Arg3, object Arg4, object Arg5, object Arg6, object Arg7, object Arg8, object Arg9, object Arg10, object Arg11, object Arg12, object Arg13, object Arg14, object Arg15, object Arg16, object Arg17, object Arg18, object Arg19, object Arg20, object Arg21, object Arg22, object Arg23, object Arg24, object Arg25, object Arg26, object Arg27, object Arg28, object Arg29, object Arg30)
        {
            SheetRange first = (SheetRange)Arg1;
            List<int[]> areas = new List<int[]>(first.Areas);
            foreach (object arg in new object[] { Arg2, Arg3, Arg4, Arg5, Arg6, Arg7, Arg8, Arg9, Arg10, Arg11, Arg12, Arg13, Arg14, Arg15, Arg16, Arg17, Arg18, Arg19, Arg20, Arg21, Arg22, Arg23, Arg24, Arg25, Arg26, Arg27, Arg28, Arg29, Arg30 })
                if (arg is SheetRange range)
                    areas.AddRange(range.Areas);
            return new SheetRange(first.Sheet, areas, SheetRange.Kind.Cells);
        }

        /// <summary>The cells both ranges hold, or null.</summary>
        public XL.Range Intersect(XL.Range Arg1, XL.Range Arg2)
        {
            SheetRange one = (SheetRange)Arg1, two = (SheetRange)Arg2;
            List<int[]> areas = new List<int[]>();
            foreach (int[] a in one.Areas)
                foreach (int[] b in two.Areas)
                {
                    int[] both = { Math.Max(a[0], b[0]), Math.Max(a[1], b[1]), Math.Min(a[2], b[2]), Math.Min(a[3], b[3]) };
                    if (both[0] <= both[2] && both[1] <= both[3])
                        areas.Add(both);
                }
            return areas.Count == 0 ? null : new SheetRange(one.Sheet, areas, SheetRange.Kind.Cells);
        }

        public double CountA(object Arg1, object Arg2, object Arg3)
        {
            double count = 0;
            foreach (object arg in new[] { Arg1, Arg2, Arg3 })
            {
                if (arg is SheetRange range)
                    count += range.CellsWithin().Count(cell => !string.IsNullOrEmpty(Convert.ToString(cell.Value.Value, CultureInfo.InvariantCulture)));
                else if (!SheetRange.IsMissing(arg))
                    count++;
            }
            return count;
        }
    }

    public class SheetWorkbook : XL.Workbook
    {
        internal SheetWorkbook(SheetApplication application)
        {
            Sheet = new SheetWorksheet(application, "Sheet1");
        }

        internal SheetWorksheet Sheet { get; }
        public string Name => "Book1";
        public object ActiveSheet => Sheet;
    }

    public class Cell
    {
        public object Value;
        public object Pattern;
        public object Color;
        public object Bold;
        public object NumberFormat;
        public object VerticalAlignment;
    }

    public class SheetWorksheet : XL.Worksheet
    {
        public const int MaxRow = 1048576;
        public const int MaxCol = 16384;
        internal readonly SheetApplication App;
        internal Dictionary<(int Row, int Col), Cell> Cells_ = new Dictionary<(int, int), Cell>();
        internal Dictionary<int, double> ColumnWidths = new Dictionary<int, double>();
        internal Dictionary<int, double> RowHeights = new Dictionary<int, double>();
        private readonly List<WeakReference<SheetRange>> liveRanges = new List<WeakReference<SheetRange>>();

        internal SheetWorksheet(SheetApplication application, string name)
        {
            App = application;
            Name = name;
        }

        public XL.Application Application => App;
        public string Name { get; set; }
        public XL.Range Cells => Whole(SheetRange.Kind.Cells);
        public XL.Range Columns => Whole(SheetRange.Kind.Columns);
        public XL.Range Rows => Whole(SheetRange.Kind.Rows);

        /// <summary>From the first to the last filled cell.</summary>
        public XL.Range UsedRange
        {
            get
            {
                if (Cells_.Count == 0)
                    return new SheetRange(this, 1, 1, 1, 1);
                return new SheetRange(this, Cells_.Keys.Min(k => k.Row), Cells_.Keys.Min(k => k.Col), Cells_.Keys.Max(k => k.Row), Cells_.Keys.Max(k => k.Col));
            }
        }

        public XL.Range get_Range(object Cell1, object Cell2) => ((SheetRange)Cells).get_Range(Cell1, Cell2);

        /// <summary>The value of one cell (1-based), for a host or test that reads the sheet.</summary>
        public object this[int row, int col]
        {
            get => Cells_.TryGetValue((row, col), out Cell cell) ? cell.Value : null;
            set => ((SheetRange)Cells).set__Default(row, col, value);
        }

        private SheetRange Whole(SheetRange.Kind kind) => new SheetRange(this, new List<int[]> { new[] { 1, 1, MaxRow, MaxCol } }, kind);

        internal void Track(SheetRange range) => liveRanges.Add(new WeakReference<SheetRange>(range));

        internal int UsedMaxRow => Cells_.Count == 0 ? 0 : Cells_.Keys.Max(k => k.Row);
        internal int UsedMaxCol => Cells_.Count == 0 ? 0 : Cells_.Keys.Max(k => k.Col);

        /// <summary>
        /// Moves the cells at or beyond (row, col) within the band by the given count (negative: deleted),
        /// and every live range with them.
        /// </summary>
        internal void Shift(bool columns, int from, int count, int bandFirst, int bandLast)
        {
            Dictionary<(int, int), Cell> moved = new Dictionary<(int, int), Cell>();
            foreach (var entry in Cells_)
            {
                int along = columns ? entry.Key.Col : entry.Key.Row;
                int across = columns ? entry.Key.Row : entry.Key.Col;
                if (across < bandFirst || across > bandLast || along < from)
                    moved[entry.Key] = entry.Value;
                else if (count > 0 || along >= from - count)
                    moved[columns ? (entry.Key.Row, along + count) : (along + count, entry.Key.Col)] = entry.Value;
            }
            Cells_ = moved;
            foreach (var reference in liveRanges)
            {
                if (!reference.TryGetTarget(out SheetRange range))
                    continue;
                foreach (int[] area in range.Areas)
                {
                    int along = columns ? 1 : 0, across = columns ? 0 : 1;
                    if (area[along] >= from && area[across] >= bandFirst && area[across + 2] <= bandLast)
                    {
                        area[along] = Math.Max(from, area[along] + count);
                        area[along + 2] = Math.Max(area[along], area[along + 2] + count);
                    }
                }
            }
        }
    }

    public class SheetRange : XL.Range
    {
        public enum Kind { Cells, Columns, Rows }

        internal readonly SheetWorksheet Sheet;
        internal readonly List<int[]> Areas;
        private readonly Kind kind;

        internal SheetRange(SheetWorksheet sheet, List<int[]> areas, Kind kind)
        {
            Sheet = sheet;
            Areas = areas.Select(a => (int[])a.Clone()).ToList();
            this.kind = kind;
            sheet.Track(this);
        }

        internal SheetRange(SheetWorksheet sheet, int r1, int c1, int r2, int c2)
            : this(sheet, new List<int[]> { new[] { Math.Min(r1, r2), Math.Min(c1, c2), Math.Max(r1, r2), Math.Max(c1, c2) } }, Kind.Cells)
        {
        }

        private int[] A => Areas[0];
        private int Width => A[3] - A[1] + 1;
        private int Height_ => A[2] - A[0] + 1;

        internal static bool IsMissing(object value) => value == null || value == Type.Missing || value is System.Reflection.Missing;

        private static int ToIndex(object value)
        {
            if (value is string text && Regex.IsMatch(text, "^[A-Za-z]+$"))
                return ParseCell(text + "1", XL.XlReferenceStyle.xlA1)[1];
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        // ---- addresses

        internal static int[] ParseCell(string text, XL.XlReferenceStyle style)
        {
            text = text.Trim().Replace("$", "").ToUpperInvariant();
            Match r1c1 = Regex.Match(text, @"^R(\d+)C(\d+)$");
            if (style == XL.XlReferenceStyle.xlR1C1 && r1c1.Success)
                return new[] { int.Parse(r1c1.Groups[1].Value, CultureInfo.InvariantCulture), int.Parse(r1c1.Groups[2].Value, CultureInfo.InvariantCulture) };
            Match a1 = Regex.Match(text, @"^([A-Z]+)(\d+)$");
            if (!a1.Success)
                throw new ArgumentException("Not a cell reference: " + text);
            int col = 0;
            foreach (char letter in a1.Groups[1].Value)
                col = col * 26 + (letter - 'A' + 1);
            return new[] { int.Parse(a1.Groups[2].Value, CultureInfo.InvariantCulture), col };
        }

        internal static string FormatCell(int row, int col, bool rowAbsolute, bool colAbsolute, XL.XlReferenceStyle style)
        {
            if (style == XL.XlReferenceStyle.xlR1C1)
                return "R" + row.ToString(CultureInfo.InvariantCulture) + "C" + col.ToString(CultureInfo.InvariantCulture);
            StringBuilder letters = new StringBuilder();
            for (int c = col; c > 0; c = (c - 1) / 26)
                letters.Insert(0, (char)('A' + (c - 1) % 26));
            return (colAbsolute ? "$" : "") + letters + (rowAbsolute ? "$" : "") + row.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// External and RelativeTo are ignored. R1C1 output is always absolute, whereas Excel
        /// writes relative R[n]C[n] parts when RowAbsolute or ColumnAbsolute is false.
        /// </summary>
        public string get_Address(object RowAbsolute, object ColumnAbsolute, XL.XlReferenceStyle ReferenceStyle, object External, object RelativeTo)
        {
            bool rowAbs = IsMissing(RowAbsolute) || Convert.ToBoolean(RowAbsolute, CultureInfo.InvariantCulture);
            bool colAbs = IsMissing(ColumnAbsolute) || Convert.ToBoolean(ColumnAbsolute, CultureInfo.InvariantCulture);
            return string.Join(",", Areas.Select(a =>
            {
                string first = FormatCell(a[0], a[1], rowAbs, colAbs, ReferenceStyle);
                return a[0] == a[2] && a[1] == a[3] ? first : first + ":" + FormatCell(a[2], a[3], rowAbs, colAbs, ReferenceStyle);
            }));
        }

        /// <summary>
        /// This stub returns the same text as Address, while Excel writes AddressLocal in the
        /// user's language.
        /// </summary>
        public string get_AddressLocal(object RowAbsolute, object ColumnAbsolute, XL.XlReferenceStyle ReferenceStyle, object External, object RelativeTo)
            => get_Address(RowAbsolute, ColumnAbsolute, ReferenceStyle, External, RelativeTo);

        // ---- sub-ranges

        private SheetRange Rect(int r1, int c1, int r2, int c2, Kind k = Kind.Cells)
            => new SheetRange(Sheet, new List<int[]> { new[] { r1, c1, r2, c2 } }, k);

        public object get__Default(object RowIndex, object ColumnIndex)
        {
            int index = ToIndex(RowIndex);
            if (kind == Kind.Columns)
                return Rect(A[0], A[1] + index - 1, A[2], A[1] + index - 1);
            if (kind == Kind.Rows)
                return Rect(A[0] + index - 1, A[1], A[0] + index - 1, A[3]);
            if (IsMissing(ColumnIndex))
                return Rect(A[0] + (index - 1) / Width, A[1] + (index - 1) % Width, A[0] + (index - 1) / Width, A[1] + (index - 1) % Width);
            int col = ToIndex(ColumnIndex);
            return Rect(A[0] + index - 1, A[1] + col - 1, A[0] + index - 1, A[1] + col - 1);
        }

        public void set__Default(object RowIndex, object ColumnIndex, object value)
        {
            object cellValue = value is SheetRange range ? range.get_Value(null) : value;
            ((SheetRange)get__Default(RowIndex, ColumnIndex)).set_Value(null, cellValue);
        }

        public XL.Range get_Range(object Cell1, object Cell2)
        {
            List<int[]> corners = new List<int[]>();
            foreach (object cell in new[] { Cell1, Cell2 })
            {
                if (cell is SheetRange range)
                {
                    corners.Add(new[] { range.A[0], range.A[1] });
                    corners.Add(new[] { range.A[2], range.A[3] });
                }
                else if (!IsMissing(cell))
                {
                    foreach (string part in Convert.ToString(cell, CultureInfo.InvariantCulture).Split(':'))
                    {
                        int[] rc = ParseCell(part, XL.XlReferenceStyle.xlA1);
                        corners.Add(new[] { A[0] + rc[0] - 1, A[1] + rc[1] - 1 });
                    }
                }
            }
            return Rect(corners.Min(c => c[0]), corners.Min(c => c[1]), corners.Max(c => c[0]), corners.Max(c => c[1]));
        }

        /// <summary>
        /// This stub never checks bounds, so an offset past the sheet edge gives a range outside
        /// it. Excel raises an error instead.
        /// </summary>
        public XL.Range get_Offset(object RowOffset, object ColumnOffset)
        {
            int rows = IsMissing(RowOffset) ? 0 : ToIndex(RowOffset), cols = IsMissing(ColumnOffset) ? 0 : ToIndex(ColumnOffset);
            return new SheetRange(Sheet, Areas.Select(a => new[] { a[0] + rows, a[1] + cols, a[2] + rows, a[3] + cols }).ToList(), kind);
        }

        public XL.Range Cells => new SheetRange(Sheet, Areas, Kind.Cells);
        public XL.Range Columns => new SheetRange(Sheet, Areas, Kind.Columns);
        public XL.Range Rows => new SheetRange(Sheet, Areas, Kind.Rows);
        public XL.Range EntireColumn => Rect(1, A[1], SheetWorksheet.MaxRow, A[3]);
        public XL.Range EntireRow => Rect(A[0], 1, A[2], SheetWorksheet.MaxCol);
        public int Row => A[0];
        public int Column => A[1];
        /// <summary>
        /// This stub counts only the first area and caps huge counts at int.MaxValue, where Excel's
        /// Count overflows on a whole sheet.
        /// </summary>
        public int Count => kind == Kind.Columns ? Width : kind == Kind.Rows ? Height_ : (int)Math.Min(int.MaxValue, (long)Width * Height_);
        public XL.Worksheet Worksheet => Sheet;
        public XL.Interior Interior => new SheetFormat(this);
        public XL.Font Font => new SheetFormat(this);

        // ---- cells and values

        /// <summary>The stored cells of the range; huge ranges are cut at the last used row and column.</summary>
        internal IEnumerable<KeyValuePair<(int Row, int Col), Cell>> CellsWithin()
            => Sheet.Cells_.Where(e => Areas.Any(a => e.Key.Row >= a[0] && e.Key.Row <= a[2] && e.Key.Col >= a[1] && e.Key.Col <= a[3])).ToList();

        internal IEnumerable<(int Row, int Col)> Positions()
        {
            int lastRow = Math.Min(A[2], Math.Max(A[0], Sheet.UsedMaxRow)), lastCol = Math.Min(A[3], Math.Max(A[1], Sheet.UsedMaxCol));
            for (int r = A[0]; r <= lastRow; r++)
                for (int c = A[1]; c <= lastCol; c++)
                    yield return (r, c);
        }

        internal Cell At(int row, int col)
        {
            if (!Sheet.Cells_.TryGetValue((row, col), out Cell cell))
                Sheet.Cells_[(row, col)] = cell = new Cell();
            return cell;
        }

        internal object First(Func<Cell, object> read)
            => Sheet.Cells_.TryGetValue((A[0], A[1]), out Cell cell) ? read(cell) : null;

        internal void SetEach(Action<Cell> write)
        {
            foreach (var (row, col) in Positions().ToList())
                write(At(row, col));
        }

        /// <summary>
        /// A multi-cell array is cut at the last used row and column, and only the first area is
        /// read. Excel returns an array the full size of the range.
        /// </summary>
        public object get_Value(object RangeValueDataType)
        {
            if (Width == 1 && Height_ == 1)
                return First(c => c.Value);
            int lastRow = Math.Min(A[2], Math.Max(A[0], Sheet.UsedMaxRow)), lastCol = Math.Min(A[3], Math.Max(A[1], Sheet.UsedMaxCol));
            Array values = Array.CreateInstance(typeof(object), new[] { lastRow - A[0] + 1, lastCol - A[1] + 1 }, new[] { 1, 1 });
            foreach (var entry in CellsWithin())
                if (entry.Key.Row <= lastRow && entry.Key.Col <= lastCol)
                    values.SetValue(entry.Value.Value, entry.Key.Row - A[0] + 1, entry.Key.Col - A[1] + 1);
            return values;
        }

        /// <summary>
        /// Cells beyond a smaller array are left untouched, whereas Excel fills them with #N/A.
        /// </summary>
        public void set_Value(object RangeValueDataType, object value)
        {
            if (value is Array array && array.Rank == 2)
            {
                int rowBase = array.GetLowerBound(0), colBase = array.GetLowerBound(1);
                for (int r = 0; r < Math.Min(array.GetLength(0), Height_); r++)
                    for (int c = 0; c < Math.Min(array.GetLength(1), Width); c++)
                        SetCellValue(A[0] + r, A[1] + c, array.GetValue(rowBase + r, colBase + c));
                return;
            }
            if (value is Array row && row.Rank == 1)
            {
                // A one-dimensional array lies across the columns of every row of the range.
                for (int r = A[0]; r <= A[2]; r++)
                    for (int c = 0; c < Math.Min(row.Length, Width); c++)
                        SetCellValue(r, A[1] + c, row.GetValue(row.GetLowerBound(0) + c));
                return;
            }
            for (int r = A[0]; r <= A[2]; r++)
                for (int c = A[1]; c <= A[3]; c++)
                    SetCellValue(r, c, value);
        }

        private void SetCellValue(int row, int col, object value)
        {
            if (value == null || (value is string text && text.Length == 0))
            {
                if (Sheet.Cells_.TryGetValue((row, col), out Cell cell))
                    cell.Value = null;
            }
            else
            {
                At(row, col).Value = value;
            }
        }

        /// <summary>For late-bound callers (range.Value = x): the value without a data type.</summary>
        public object Value
        {
            get => get_Value(null);
            set => set_Value(null, value);
        }

        /// <summary>
        /// Value2 equals Value in this stub; Excel's Value2 gives dates and currency as plain
        /// doubles.
        /// </summary>
        public object Value2
        {
            get => get_Value(null);
            set => set_Value(null, value);
        }

        public object VerticalAlignment { get => First(c => c.VerticalAlignment); set => SetEach(c => c.VerticalAlignment = value); }
        /// <summary>
        /// The first cell's format stands for the whole range, where Excel returns null when the
        /// formats differ.
        /// </summary>
        public object NumberFormat { get => First(c => c.NumberFormat) ?? "General"; set => SetEach(c => c.NumberFormat = value); }
        public object NumberFormatLocal { get => NumberFormat; set => NumberFormat = value; }

        /// <summary>
        /// The getter reads the first column only, and the setter stops at the last used column.
        /// Excel returns null for mixed widths and sets every column.
        /// </summary>
        public object ColumnWidth
        {
            get => Sheet.ColumnWidths.TryGetValue(A[1], out double width) ? width : 8.43;
            set
            {
                for (int c = A[1]; c <= Math.Min(A[3], Math.Max(A[1], Sheet.UsedMaxCol)); c++)
                    Sheet.ColumnWidths[c] = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
        }

        public object RowHeight
        {
            get => Sheet.RowHeights.TryGetValue(A[0], out double height) ? height : 15.0;
            set
            {
                for (int r = A[0]; r <= Math.Min(A[2], Math.Max(A[0], Sheet.UsedMaxRow)); r++)
                    Sheet.RowHeights[r] = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
        }

        public object Height
        {
            get
            {
                double height = 0;
                for (int r = A[0]; r <= A[2]; r++)
                    height += Sheet.RowHeights.TryGetValue(r, out double h) ? h : 15.0;
                return height;
            }
        }

        /// <summary>Each column as wide as its longest text (in characters), at least the standard width.</summary>
        public object AutoFit()
        {
            for (int c = A[1]; c <= Math.Min(A[3], Math.Max(A[1], Sheet.UsedMaxCol)); c++)
            {
                int col = c;
                int longest = CellsWithin().Where(e => e.Key.Col == col).Select(e => Convert.ToString(e.Value.Value, CultureInfo.CurrentCulture)?.Length ?? 0).DefaultIfEmpty(0).Max();
                Sheet.ColumnWidths[c] = Math.Max(8.43, longest + 1);
            }
            return true;
        }

        // ---- editing

        public object Clear()
        {
            foreach (var entry in CellsWithin())
                Sheet.Cells_.Remove(entry.Key);
            return true;
        }

        public object ClearContents()
        {
            foreach (var entry in CellsWithin())
                entry.Value.Value = null;
            return true;
        }

        public object Select()
        {
            Sheet.App.Selection = this;
            return true;
        }

        public object Copy(object Destination)
        {
            if (Destination is SheetRange target)
            {
                Paste(this, target);
            }
            else
            {
                Sheet.App.Clipboard = new SheetRange(Sheet, Areas, kind);
                Sheet.App.CutCopyMode = XL.XlCutCopyMode.xlCopy;
            }
            return true;
        }

        /// <summary>
        /// The paste type, operation, SkipBlanks and Transpose arguments are ignored, and every
        /// stored cell is pasted.
        /// </summary>
        public object PasteSpecial(XL.XlPasteType Paste, XL.XlPasteSpecialOperation Operation, object SkipBlanks, object Transpose)
        {
            SheetRange source = Sheet.App.Clipboard;
            if (source != null)
                SheetRange.Paste(source, this);
            return true;
        }

        /// <summary>
        /// Target cells whose source is blank keep their contents, whereas an Excel paste
        /// overwrites them.
        /// </summary>
        private static void Paste(SheetRange source, SheetRange target)
        {
            int rows = target.A[0] - source.A[0], cols = target.A[1] - source.A[1];
            List<KeyValuePair<(int Row, int Col), Cell>> copied = source.CellsWithin().ToList();
            foreach (var entry in copied)
            {
                Cell from = entry.Value;
                target.Sheet.Cells_[(entry.Key.Row + rows, entry.Key.Col + cols)] = new Cell
                {
                    Value = from.Value, Pattern = from.Pattern, Color = from.Color, Bold = from.Bold,
                    NumberFormat = from.NumberFormat, VerticalAlignment = from.VerticalAlignment,
                };
            }
        }

        private bool IsEntireColumns => A[0] == 1 && A[2] == SheetWorksheet.MaxRow;
        private bool IsEntireRows => A[1] == 1 && A[3] == SheetWorksheet.MaxCol;

        /// <summary>Inserts blank cells in place of the range, moving the cells there right or down.</summary>
        public object Insert(object Shift, object CopyOrigin)
        {
            // A missing Shift always moves cells down unless whole columns are selected. Excel
            // instead chooses the direction from the shape of the range.
            bool right = IsEntireColumns || (!IsEntireRows && !IsMissing(Shift) && Convert.ToInt32(Shift, CultureInfo.InvariantCulture) == (int)XL.XlInsertShiftDirection.xlShiftToRight);
            if (right)
                Sheet.Shift(true, A[1], Width, A[0], A[2]);
            else
                Sheet.Shift(false, A[0], Height_, A[1], A[3]);
            return true;
        }

        /// <summary>Removes the range's cells, moving the cells beyond them left or up.</summary>
        public object Delete(object Shift)
        {
            bool left = IsEntireColumns || (!IsEntireRows && (IsMissing(Shift) ? Width <= Height_ : Convert.ToInt32(Shift, CultureInfo.InvariantCulture) == -4159));
            if (left)
                Sheet.Shift(true, A[1], -Width, A[0], A[2]);
            else
                Sheet.Shift(false, A[0], -Height_, A[1], A[3]);
            return true;
        }
    }

    /// <summary>The fill and font of a range, kept per cell.</summary>
    public class SheetFormat : XL.Interior, XL.Font
    {
        private readonly SheetRange range;

        internal SheetFormat(SheetRange range) { this.range = range; }

        public object Pattern { get => range.First(c => c.Pattern) ?? (int)XL.XlPattern.xlPatternNone; set => range.SetEach(c => c.Pattern = value); }
        /// <summary>
        /// An unfilled cell gives null here, whereas Excel reports white.
        /// </summary>
        public object Color { get => range.First(c => c.Color); set => range.SetEach(c => c.Color = value); }
        public object Bold { get => range.First(c => c.Bold) ?? false; set => range.SetEach(c => c.Bold = value); }
    }
}
