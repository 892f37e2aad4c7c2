using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;	
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;

using System.Resources;
using Excel = Microsoft.Office.Interop.Excel;
using System.Security.Permissions;

namespace PIAFBuilder
{
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObject(0)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public sealed class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        private bool localizationInitializationWasLost = true;
        private const int kMaxCol = 16384;
        private const int kMaxRow = 1048576;

        private const int kColumnsToClear = 2;
        private const int kRowsToClear = 2;
        private const int kNumberOfEmptyColumnsNeeded = 4;
        private const int kExportRowPageSize = 25000;

        internal const string kAttributePathDelimiter = "|";

        private const int kRetrieveRangeRetryMax = 100;
        private const int kRangeRetrieveWaitPeriod = 10;
        private const char wildCard = '*';

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            PISystems pisystems = new PISystems();
            if (pisystems != null)
            {
                pisystems.SetApplicationIdentity(@"YOUR-APPLICATION-ID");
            }

            LoadOptions();
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
            if (exportOpts != null)
            {
                exportOpts = null;
            }
            if (importOpts != null)
            {
                if(importOpts.IsDirty)
                {
                    importOpts.Save();
                }
                importOpts = null;
            }
        }

        private ExportSettings exportOpts;
        private ImportSettings importOpts;
        internal static int MaxCol
        {
            get
            {
                return kMaxCol;
            }
        }
        internal static int MaxRow
        {
            get
            {
                return kMaxRow;
            }
        }
        internal static int ColumnsToClear
        {
            get
            {
                return ThisAddIn.kColumnsToClear;
            }
        }
        internal static int RowsToClear
        {
            get
            {
                return ThisAddIn.kRowsToClear;
            }
        }
        internal static int NumberOfEmptyColumnsNeeded
        {
            get
            {
                return ThisAddIn.kNumberOfEmptyColumnsNeeded;
            }
        }
        internal static int ExportRowPageSize
        {
            get
            {
                return ThisAddIn.kExportRowPageSize;
            }
        }

        internal static bool CellIsEmpty(Excel.Range cell)
        {
            bool isEmpty = true;
            if (cell != null)
            {
                object val = cell.Value;
                if (val != null && String.IsNullOrEmpty(val.ToString()) == false)
                {
                    isEmpty = false;
                }
            }
            return isEmpty;
        }

        internal static bool HeaderIsTransposedAttribute(string headerStr)
        {
            return (headerStr != null 
                        && headerStr.Length > 1 
                        && headerStr.StartsWith(ThisAddIn.kAttributePathDelimiter.ToString(), 
                                                StringComparison.OrdinalIgnoreCase));
        }

        internal static bool WorksheetIsLegacyPITagFormat(Excel._Worksheet currentWorksheet)
        {
            bool isLegacyFormat = false;

            if (currentWorksheet != null)
            {
                int numColumns = ThisAddIn.GetUsedColumnCount(currentWorksheet);
                if (numColumns > 0)
                {
                    IList<string> cellValues = new List<string>();
                    ThisAddIn.GetCellValues(currentWorksheet, 
                                            1, 
                                            numColumns, 
                                            cellValues);
                    if (cellValues.Count > 0 
                            && cellValues.Contains(PIAFBuilder.Properties.NonTranslatable.COL_HDG_Tag,
                                            StringComparer.OrdinalIgnoreCase)
                            && cellValues.Contains(PIAFBuilder.Properties.NonTranslatable.COL_HDG_Name,
                                            StringComparer.OrdinalIgnoreCase) == false
                            && cellValues.Contains(PIAFBuilder.Properties.NonTranslatable.COL_HDG_Identity,
                                            StringComparer.OrdinalIgnoreCase) == false)
                    {
                        isLegacyFormat = true;
                    }
                }
            }
            return isLegacyFormat;
        }

        internal static int GetColumnIndex(Excel._Worksheet currentWorksheet, string colHeader)
        {
            int colIdx = -1;
            if (currentWorksheet != null && 
                String.IsNullOrEmpty(colHeader) == false)
            {
                int numCols = ThisAddIn.GetUsedColumnCount(currentWorksheet);
                if (numCols > 0)
                {
                    List<string> cellValues = new List<string>();
                    ThisAddIn.GetCellValues(currentWorksheet, 1, numCols, cellValues);
                    colIdx = cellValues.FindIndex(s => String.Equals(s, colHeader, StringComparison.OrdinalIgnoreCase));
                    if (colIdx >= 0)
                    {
                        ++colIdx;
                    }
                }
            }
            return colIdx;
        }

        internal static System.Windows.Forms.DialogResult ShowMessageBox(string mbPrompt,
                                                                         string mbLabel,
                                                                         System.Windows.Forms.MessageBoxButtons mbBtns,
                                                                         System.Windows.Forms.MessageBoxIcon mbIcon,
                                                                         System.Windows.Forms.MessageBoxDefaultButton mbDfltBtn)
        {
            System.Windows.Forms.MessageBoxOptions lOpt = (System.Windows.Forms.MessageBoxOptions)0;

            if (Globals.ThisAddIn.Application.ActiveWindow.DisplayRightToLeft)
            {
                lOpt = System.Windows.Forms.MessageBoxOptions.RightAlign 
                        | System.Windows.Forms.MessageBoxOptions.RtlReading;
            }
            
            return System.Windows.Forms.MessageBox.Show(mbPrompt,
                                                        mbLabel,
                                                        mbBtns,
                                                        mbIcon,
                                                        mbDfltBtn,
                                                        lOpt);
        }

#region CellRange_Utilities
        
        internal static string GetCellRangeAddress(int startRow, 
                                                   int startColumn, 
                                                   int endRow, 
                                                   int endColumn,
                                                   Excel.XlReferenceStyle refStyle)
        {
            string xlL1C1RangeAddress = string.Empty;
            string xlRangeAddress = string.Concat("R", 
                                    startRow.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                    "C",
                                    startColumn.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                    ":R",
                                    endRow.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                    "C",
                                    endColumn.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (String.IsNullOrEmpty(xlRangeAddress) == false)
            {
                if (refStyle == Excel.XlReferenceStyle.xlR1C1)
                {
                    xlL1C1RangeAddress = xlRangeAddress;
                }
                else if (refStyle == Excel.XlReferenceStyle.xlA1)
                {
                    object convertObj = Globals.ThisAddIn.Application.ConvertFormula(xlRangeAddress,
                                                                                     Excel.XlReferenceStyle.xlR1C1,
                                                                                     Excel.XlReferenceStyle.xlA1);
                    if (convertObj != null)
                    {
                        xlL1C1RangeAddress = convertObj.ToString();
                    }
                }
            }
            return xlL1C1RangeAddress;
        }

        internal static Excel.Range GetCellRange(Excel._Worksheet currentWorksheet,
                                                 int startRow, 
                                                 int startCol, 
                                                 int endRow, 
                                                 int endCol)
        {
            Excel.Range cellRange = null;
            if (currentWorksheet != null)
            {
                string xlA1Range = ThisAddIn.GetCellRangeAddress(startRow,
                                                                 startCol,
                                                                 endRow,
                                                                 endCol,
                                                                 Excel.XlReferenceStyle.xlA1);
                if (String.IsNullOrEmpty(xlA1Range) == false)
                {
                    if (startRow == endRow && startCol == endCol)
                    {
                        cellRange = currentWorksheet.Cells.Range[xlA1Range];
                    }
                    else
                    {
                        for (int tries = 0; tries < ThisAddIn.kRetrieveRangeRetryMax; tries +=1 )
                        {
                            cellRange = currentWorksheet.Cells.Range[xlA1Range];
                            if (cellRange != null)
                            {
                                System.Diagnostics.Debug.WriteLine("cellRange = " + 
                                                                    cellRange.get_Address());

                                string rangeAddr = cellRange.get_Address(ReferenceStyle:Excel.XlReferenceStyle.xlA1);
                                if (String.Equals(xlA1Range, rangeAddr, StringComparison.OrdinalIgnoreCase))
                                {
                                    break;
                                }
                            }
                            if (tries + 1 < ThisAddIn.kRetrieveRangeRetryMax)
                            {
                                System.Threading.Thread.Sleep(ThisAddIn.kRangeRetrieveWaitPeriod);
                            }
                        }
                    }
                }
            }
            return cellRange;
        }
        internal static void GetCellValues(Excel._Worksheet activeWorksheet,
                                           int rowNumber, 
                                           int columnCount, 
                                           IList<string> cellValues)
        {
            Excel.Range cells = null;
            try
            {
                if (activeWorksheet == null)
                {
                    activeWorksheet = Globals.ThisAddIn.ActiveWorksheet;
                }
                if (activeWorksheet != null)
                {
                    cells = activeWorksheet.Cells;
                    if (cells != null)
                    {
                        if (rowNumber > 0 && columnCount > 0 && cellValues != null)
                        {
                            // The corner cells are passed as object: Mono's dynamic binder cannot call the named
                            // indexed property Range with dynamic arguments.
                            Excel.Range selectedRange = 
                                    activeWorksheet.Cells.Range[(object)cells[rowNumber, 1], 
                                                                (object)cells[rowNumber, columnCount]];
                            if (selectedRange != null)
                            {
                                object excelValue =
                                            selectedRange.Cells.Value[Excel.XlRangeValueDataType.xlRangeValueDefault];
                                if (excelValue != null)
                                {
                                    Array valueArray = excelValue as Array;
                                    if (valueArray != null)
                                    {
                                        if (valueArray.Length > 0)
                                        {
                                            for (int colIdx = 1; colIdx <= columnCount; colIdx += 1)
                                            {
                                                if (colIdx <= valueArray.Length)
                                                {
                                                    object cellValueObj = valueArray.GetValue(1, colIdx);
                                                    if (cellValueObj != null)
                                                    {
                                                        cellValues.Add(cellValueObj.ToString());
                                                    }
                                                    else
                                                    {
                                                        cellValues.Add(String.Empty);
                                                    }
                                                }
                                                else
                                                {
                                                    cellValues.Add(String.Empty);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        cellValues.Add(excelValue.ToString());
                                    }
                                }
                                else if (columnCount == 1)
                                {
                                    cellValues.Add(String.Empty);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }
        internal static Excel.Range FindUsedColumnRange(Excel._Worksheet activeWorksheet, 
                                                        string searchStr, 
                                                        StringSearchType searchType)
        {
            Excel.Range colRange = null;
            if (activeWorksheet != null)
            {
                int lastRow = 0;
                Excel.Range usedXlRange = activeWorksheet.UsedRange;
                if (usedXlRange != null)
                {
                    int rangeSpan = usedXlRange.Rows.Count;
                    if (rangeSpan > 0)
                    {
                        lastRow = ThisAddIn.GetUsedRowCount(activeWorksheet,
                                                            1,
                                                            rangeSpan, 
                                                            ThisAddIn.NumberOfEmptyColumnsNeeded);
                        if (lastRow > 1)
                        {
                            // Determine the last column to check.
                            //
                            int lastColToCheck = ThisAddIn.GetLastColumnBeforeBorder(activeWorksheet,
                                                                                     1,
                                                                                     1,
                                                                                     1);
                            if (lastColToCheck > 0)
                            {
                                List<string> headerValues = new List<string>();
                                if (headerValues != null)
                                {
                                    ThisAddIn.GetCellValues(activeWorksheet,
                                                            1,
                                                            lastColToCheck,
                                                            headerValues);
                                    bool searchingValues = false;
                                    StringComparison valueComparison = StringComparison.Ordinal;
                                    StringBuilder valueFormat = new StringBuilder();
                                    RegexOptions regexOptions = RegexOptions.IgnoreCase | RegexOptions.Singleline;

                                    switch (searchType)
                                    {
                                        case StringSearchType.Contains:
                                            {
                                                valueFormat.AppendFormat(CultureInfo.CurrentCulture,
                                                                         ".{0}{1}.{2}", 
                                                                         ThisAddIn.wildCard, 
                                                                         searchStr, 
                                                                         ThisAddIn.wildCard);
                                            }
                                            break;
                                        case StringSearchType.StartsWith:
                                            {
                                                valueFormat.AppendFormat(CultureInfo.CurrentCulture,
                                                                            "\\A{0}",
                                                                            searchStr);
                                            }
                                            break;
                                        case StringSearchType.EndsWith:
                                            {
                                                valueFormat.AppendFormat(CultureInfo.CurrentCulture,
                                                                            "{0}$", 
                                                                            searchStr);
                                            }
                                            break;
                                        case StringSearchType.ExactMatch:
                                            {
                                                valueFormat.Append(searchStr);
                                                regexOptions &= ~RegexOptions.IgnoreCase;
                                                searchingValues = true;
                                                valueComparison = StringComparison.Ordinal;
                                            }
                                            break;
                                        case StringSearchType.Matches:
                                        default:
                                            {
                                                searchingValues = true;
                                                valueComparison = StringComparison.OrdinalIgnoreCase;
                                                valueFormat.Append(searchStr);
                                            }
                                            break;
                                    }

                                    int colIdx = 1;
                                    string valuePattern = valueFormat.ToString();
                                    foreach (string valueStr in headerValues)
                                    {
                                        bool foundMatch = false;
                                        if (searchingValues)
                                        {
                                            foundMatch = String.Equals(valueStr, valuePattern, valueComparison);
                                        }
                                        else
                                        {
                                            foundMatch = Regex.IsMatch(valueStr, valuePattern, regexOptions);
                                        }
                                        if (foundMatch)
                                        {
                                            if (colRange == null)
                                            {
                                                colRange = ThisAddIn.GetCellRange(activeWorksheet,
                                                                                  2,
                                                                                  colIdx,
                                                                                  lastRow,
                                                                                  colIdx);
                                            }
                                            else
                                            {
                                                Excel.Range tempRange = 
                                                    ThisAddIn.GetCellRange(activeWorksheet,
                                                                           2,
                                                                           colIdx,
                                                                           lastRow,
                                                                           colIdx);
                                                if (tempRange != null)
                                                {
                                                    colRange = activeWorksheet.Application.Union(colRange, tempRange);
                                                }
                                            }
                                        }
                                        colIdx += 1;
                                    } // column loop
                                } 
                            }
                        }
                    }
                } 
            }
            return colRange;
        }
        internal static int GetUsedColumnCount(Excel._Worksheet activeWorksheet)
        {
            int numColumns = 0;
            try
            {
                if (activeWorksheet != null)
                {
                    Excel.Range usedXlRange = activeWorksheet.UsedRange;
                    if (usedXlRange != null)
                    {
                        int colCntr = usedXlRange.Columns.Count;
                        int emptyCount = 0;
                        numColumns = 1;
                        for (; numColumns <= colCntr; numColumns += 1)
                        {
                            Excel.Range cell = usedXlRange.Cells[1, numColumns] as Excel.Range;
                            if (ThisAddIn.CellIsEmpty(cell))
                            {
                                emptyCount += 1;
                            }
                            else
                            {
                                emptyCount = 0;
                            }
                            if (emptyCount >= ThisAddIn.ColumnsToClear)
                            {
                                numColumns -= ThisAddIn.ColumnsToClear;
                                if (numColumns >= 0)
                                {
                                    break;
                                }
                                else
                                {
                                    numColumns = 0;
                                    break;
                                }
                            }
                            else if (emptyCount == colCntr)
                            {
                                numColumns = 0;
                                break;
                            }
                        }
                        if (numColumns > colCntr)
                        {
                            numColumns = colCntr;
                        }
                    }
                }
            }
            catch (Exception)
            {
                numColumns = 0;
            }
            return numColumns;
        }
        internal static int GetUsedRowCount(Excel._Worksheet activeWorksheet,
                                            int startRow,
                                            int numberOfRowsToCheck, 
                                            int numberOfColumnsToCheck)
        {
            int numRows = 0;

            if (activeWorksheet != null && startRow > 0)
            {
                int rowCntr = 0;
                if (numberOfColumnsToCheck > ThisAddIn.MaxCol)
                {
                    numberOfColumnsToCheck = ThisAddIn.MaxCol;
                }

                if (startRow + numberOfRowsToCheck - 1 > ThisAddIn.MaxRow)
                {
                    numberOfRowsToCheck = ThisAddIn.MaxRow - startRow + 1;
                }

                int lastRowToCheck = startRow + numberOfRowsToCheck - 1;
                int endRow = numberOfRowsToCheck > ThisAddIn.ExportRowPageSize
                                ? startRow + ThisAddIn.ExportRowPageSize - 1
                                : lastRowToCheck;
                while (startRow <= lastRowToCheck)
                {
                    bool breakIt = false;

                    Excel.Range xlRange = ThisAddIn.GetCellRange(activeWorksheet,
                                                                 startRow,
                                                                 1,
                                                                 endRow,
                                                                 numberOfColumnsToCheck);
                    if (xlRange != null)
                    {
                        Array rows =
                                xlRange.Cells.Value[Excel.XlRangeValueDataType.xlRangeValueDefault] as Array;
                        if (rows != null && rows.Length > 0)
                        {
                            bool isEmpty = true;
                            bool hadSomeEmpties = false;
                            int rowsInPage = xlRange.Rows.Count;
                            int consecutiveBlanks = 0;
                            for (rowCntr = 1; rowCntr <= rowsInPage; rowCntr += 1)
                            {
                                isEmpty = true;
                                hadSomeEmpties = false;
                                for (int colCntr = 1; colCntr <= numberOfColumnsToCheck; colCntr += 1)
                                {
                                    object cellObj = rows.GetValue(rowCntr, colCntr);
                                    if (cellObj != null && String.IsNullOrEmpty(cellObj.ToString()) == false)
                                    {
                                        isEmpty = false;
                                        break;
                                    }
                                }
                                if (isEmpty)
                                {
                                    consecutiveBlanks += 1;
                                    hadSomeEmpties = true;
                                }
                                else
                                {
                                    consecutiveBlanks = 0;
                                }
                                if (consecutiveBlanks >= ThisAddIn.RowsToClear)
                                {
                                    rowCntr -= ThisAddIn.RowsToClear;
                                    if (rowCntr < 0)
                                    {
                                        rowCntr = 0;
                                    }
                                    breakIt = true;
                                    break;
                                }
                            }
                            if (breakIt == false && hadSomeEmpties)
                            {
                                if (rowCntr > numberOfRowsToCheck)
                                {
                                    rowCntr = numberOfRowsToCheck;
                                }
                                rowCntr -= 1;
                                if (rowCntr < 0)
                                {
                                    rowCntr = 0;
                                }
                            }
                            if (numberOfRowsToCheck > 1
                                || (numberOfRowsToCheck == 1 && !isEmpty))
                            {
                                numRows += rowCntr;
                            }
                            if (breakIt)
                            {
                                break;
                            }
                        }
                    }
                    startRow = startRow + ThisAddIn.ExportRowPageSize;
                    endRow = endRow + ThisAddIn.ExportRowPageSize;
                    if (endRow > lastRowToCheck)
                    {
                        endRow = lastRowToCheck;
                    }
                }
                if (numRows > numberOfRowsToCheck)
                {
                    numRows = numberOfRowsToCheck;
                }
            }
            return numRows;
        }

        internal static bool AreThereSelectedRows(Excel._Worksheet activeWorksheet, out int numRows)
        {
            bool rowsAreSelected = false;
            numRows = 0;
            if (activeWorksheet != null)
            {
                Excel.Range usedXlRange = activeWorksheet.UsedRange;
                if (usedXlRange != null)
                {
                    int rangeSpan = usedXlRange.Rows.Count;
                    if (rangeSpan > 0)
                    {
                        numRows = ThisAddIn.GetUsedRowCount(activeWorksheet,
                                                            1,
                                                            rangeSpan,
                                                            ThisAddIn.NumberOfEmptyColumnsNeeded);
                        if (numRows > 1)
                        {
                            Excel.Range scopeRange = ThisAddIn.GetCellRange(activeWorksheet,
                                                                            1,
                                                                            1,
                                                                            numRows,
                                                                            1);
                            if (scopeRange != null)
                            {
                                Array values =
                                            scopeRange.Value[Excel.XlRangeValueDataType.xlRangeValueDefault] as Array;
                                if (values != null)
                                {
                                    string selectedIndicator = PIAFBuilder.Properties.NonTranslatable.LABEL_SelectionIndicator;
                                    for (int rowIdx = 2; rowIdx <= values.Length; rowIdx += 1)
                                    {
                                        string str = values.GetValue(rowIdx, 1) as string;
                                        if (str != null && String.IsNullOrEmpty(str) == false &&
                                            String.Equals(str, selectedIndicator, StringComparison.OrdinalIgnoreCase))
                                        {
                                            rowsAreSelected = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } 
            return rowsAreSelected;
        }
        internal static int GetLastColumnBeforeBorder(Excel._Worksheet activeWorksheet,
                                                      int startRow,
                                                      int endRow,
                                                      int startColumn)
        {
            int cutoffColumn = -1;
            if (activeWorksheet != null &&
                startRow > 0 &&
                endRow >= startRow &&
                startColumn > 0)
            {
                int maxCol = ThisAddIn.MaxCol - ThisAddIn.ColumnsToClear;
                int colIdx = startColumn;
                for (; colIdx < maxCol; colIdx += 1)
                {
                    Excel.Range cellsToCheck = ThisAddIn.GetCellRange(activeWorksheet,
                                                                      startRow, 
                                                                      colIdx + 1, 
                                                                      endRow, 
                                                                      colIdx + ThisAddIn.ColumnsToClear);
                    if (cellsToCheck != null)
                    {
                        Array cellValues =
                                    cellsToCheck.Cells.Value[Excel.XlRangeValueDataType.xlRangeValueDefault] as Array;
                        if (cellValues == null ||
                            (cellValues != null && cellValues.Length <= 0))
                        {
                            cutoffColumn = colIdx;
                            break;
                        }
                        else
                        {
                            bool hadSomeEmpties = true;
                            foreach (object cellValue in cellValues)
                            {
                                if (cellValue != null)
                                {
                                    hadSomeEmpties = false;
                                    break;
                                }
                            }
                            if (hadSomeEmpties)
                            {
                                cutoffColumn = colIdx;
                                break;
                            }
                        }
                    }
                }
            }
            return cutoffColumn;
        }

#endregion
        internal static void RestoreSelectedColumn(Excel._Worksheet activeWorksheet, string selectedHeader)
        {
            if (activeWorksheet != null && String.IsNullOrEmpty(selectedHeader) == false)
            {
                (activeWorksheet.Columns[1, Type.Missing] as Excel.Range)
                        .Insert(Excel.XlInsertShiftDirection.xlShiftToRight, Type.Missing);
                ThisAddIn.RestoreSelectedColumnHeader(activeWorksheet, selectedHeader);
            }
        }
        internal static void RestoreSelectedColumnHeader(Excel._Worksheet activeWorksheet, string selectedHeader)
        {
            if (activeWorksheet != null && String.IsNullOrEmpty(selectedHeader) == false)
            {
                Excel.Range columnHeading = activeWorksheet.Cells[1, 1] as Excel.Range;
                if (columnHeading != null)
                {
                    columnHeading.Font.Bold = true;
                    columnHeading.Value = selectedHeader;
                    columnHeading.EntireColumn.AutoFit();
                }
            }
        }
        internal static void ClearAppropriateCells(Excel._Worksheet activeWorksheet, 
                                                   int lastRow, 
                                                   int lastColumn, 
                                                   ImportSettings importOpt)
        {
            if (importOpt == null)
            {
                return;
            }

            int endRow = ThisAddIn.MaxRow;
            int endCol = ThisAddIn.MaxCol;
            if (importOpt.OverwriteOption != WorksheetOverwriteOptions.ClearWorksheet &&
                lastRow > 0 && lastRow < ThisAddIn.MaxRow &&
                lastColumn > 0 && lastColumn <= ThisAddIn.MaxCol)
            {
                int startRow = lastRow + 1;
                endCol = lastColumn;
                endRow = startRow + (ThisAddIn.RowsToClear - 1);
                if (startRow > ThisAddIn.MaxRow)
                {
                    startRow = ThisAddIn.MaxRow;
                }

                if (importOpt.OverwriteOption == WorksheetOverwriteOptions.ClearToEmptyCellBoundary)
                {
                    int usedRowCount = ThisAddIn.GetUsedRowCount(activeWorksheet,
                                                                 startRow,
                                                                 ThisAddIn.MaxRow,
                                                                 ThisAddIn.NumberOfEmptyColumnsNeeded);
                    if (startRow + usedRowCount < ThisAddIn.MaxRow)
                    {
                        endRow = startRow + usedRowCount - 1;
                    }
                    int cutoffCol = ThisAddIn.GetLastColumnBeforeBorder(activeWorksheet,
                                                                        1,
                                                                        endRow,
                                                                        lastColumn);

                    if (cutoffCol > lastColumn)
                    {
                        endCol = cutoffCol;
                    }
                    else
                    {
                        endCol = lastColumn + ThisAddIn.ColumnsToClear;
                    }
                    if (endCol > ThisAddIn.MaxCol)
                    {
                        endCol = ThisAddIn.MaxCol;
                    }
                    
                    Excel.Range colRange = ThisAddIn.GetCellRange(activeWorksheet,
                                                                  1,
                                                                  lastColumn + 1,
                                                                  lastRow,
                                                                  endCol);
                    if (colRange != null)
                    {
                        colRange.Clear();
                        colRange.Interior.Pattern = Excel.XlPattern.xlPatternNone;
                    }
                }
                if (endRow > ThisAddIn.MaxRow)
                {
                    endRow = ThisAddIn.MaxRow;
                }
                if (startRow > endRow)
                {
                    endRow = startRow;
                }
                if (endCol > ThisAddIn.MaxCol)
                {
                    endCol = ThisAddIn.MaxCol;
                }
                Excel.Range bigRange = ThisAddIn.GetCellRange(activeWorksheet,
                                                              startRow,
                                                              1,
                                                              endRow,
                                                              endCol);
                if (bigRange != null)
                {
                    bigRange.Clear();
                    bigRange.Interior.Pattern = Excel.XlPattern.xlPatternNone;
                }
            }
        }

        #region privateVariables
        private Excel.XlCalculation savedCalculationMode = Excel.XlCalculation.xlCalculationManual;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        private object missing = Type.Missing;
        #endregion

        #region Public Methods
        private void LoadOptions()
        {
            if (exportOpts == null)
            {
                exportOpts = new ExportSettings(PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelExportOptionsRegKey);
            }
            if (importOpts == null)
            {
                importOpts = new ImportSettings(PIAFBuilder.Properties.NonTranslatable.LABEL_ExcelImportOptionsRegKey);
            }
        }
        internal void DisableAutoCalculations()
        {
            savedCalculationMode = Application.Calculation;
            Application.Calculation = Excel.XlCalculation.xlCalculationManual;
        }

        internal void RestoreCalculationMode()
        {
            Application.Calculation = savedCalculationMode;
        }

        internal static bool StringIsVariantOfSelectedX(string val)
        {
            if (val == null)
            {
                return false;
            }
            val = val.Replace(" ", String.Empty);
            return (val.Equals(PIAFBuilder.Properties.NonTranslatable.COL_HDG_Selected, StringComparison.OrdinalIgnoreCase) ||
                    val.Equals(PIAFBuilder.Properties.NonTranslatable.COL_HDG_Select, StringComparison.OrdinalIgnoreCase));
        }

        internal static bool FixupColumnHeadingTypo(Excel._Worksheet activeWorksheet, int colNum, ref string heading)
        {
            bool wasFixed = false;
            try
            {
                if (activeWorksheet != null && String.IsNullOrEmpty(heading) == false)
                {
                    if (heading.Equals(PIAFBuilder.Properties.NonTranslatable.COL_HDG_LEGACY_MAX_RETRIES, StringComparison.OrdinalIgnoreCase))
                    {
                        activeWorksheet.Cells[1, colNum] =
                                                PIAFBuilder.Properties.NonTranslatable.COL_HDG_MAXIMUM_RETRIES;
                        heading = PIAFBuilder.Properties.NonTranslatable.COL_HDG_MAXIMUM_RETRIES;
                        wasFixed = true;
                    }
                }
            }
            catch(IndexOutOfRangeException)
            { }
            return wasFixed;
        }
        #endregion



        #region Properties

        internal Excel.Worksheet ActiveWorksheet
        {
            get { return Application.ActiveSheet as Excel.Worksheet; }
        }

        internal ExportSettings ExportOpts
        {
            get
            {
                LoadOptions();
                return this.exportOpts;
            }

            set { this.exportOpts = value; }
        }
        internal ImportSettings ImportOpts
        {
            get
            {
                LoadOptions();
                return this.importOpts;
            }

            set { this.importOpts = value; }
        }

        #endregion
        #region VSTO generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;
        internal Microsoft.Office.Tools.SmartTagCollection VstoSmartTags;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        internal Excel.Application Application;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public ThisAddIn(Microsoft.Office.Tools.Excel.ApplicationFactory factory, System.IServiceProvider serviceProvider) :
                base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            Globals.Factory = factory;
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        protected override void Initialize()
        {
            this.Application = this.GetHostItem<Excel.Application>(typeof(Excel.Application), "Application");
            Globals.ThisAddIn = this;
            base.Initialize();
            localizationInitializationWasLost = false;
            global::System.Windows.Forms.Application.EnableVisualStyles();
            this.InitializeCachedData();
            this.InitializeControls();
            this.InitializeComponents();
            this.InitializeData();
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        protected override void FinishInitialization()
        {
            this.InternalStartup();
            this.OnStartup();
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        protected override void InitializeDataBindings()
        {
            this.BeginInitialization();
            this.BindToData();
            this.EndInitialization();
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeCachedData()
        {
            if (this.DataHost == null)
            {
                return;
            }
            if (this.DataHost.IsCacheInitialized)
            {
                this.DataHost.FillCachedData(this);
            }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeData()
        {
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private void BindToData()
        {
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StartCaching(string MemberName)
        {
            this.DataHost.StartCaching(this, MemberName);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StopCaching(string MemberName)
        {
            this.DataHost.StopCaching(this, MemberName);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool IsCached(string MemberName)
        {
            return this.DataHost.IsCached(this, MemberName);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private void BeginInitialization()
        {
            this.BeginInit();
            this.CustomTaskPanes.BeginInit();
            this.VstoSmartTags.BeginInit();
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private void EndInitialization()
        {
            this.VstoSmartTags.EndInit();
            this.CustomTaskPanes.EndInit();
            this.EndInit();
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeControls()
        {
            this.CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
            this.VstoSmartTags = Globals.Factory.CreateSmartTagCollection(null, null, "VstoSmartTags", "VstoSmartTags", this);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeComponents()
        {
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool NeedsFill(string MemberName)
        {
            return this.DataHost.NeedsFill(this, MemberName);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        protected override void OnShutdown()
        {
            this.VstoSmartTags.Dispose();
            this.CustomTaskPanes.Dispose();
            base.OnShutdown();
        }

        #endregion
    }
}
