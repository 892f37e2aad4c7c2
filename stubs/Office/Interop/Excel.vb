' Stand-in for the Excel primary interop assembly: only the members the spreadsheet add-in (076) calls.
' Implemented over an in-memory sheet by stubs/Office/Sheet.cs. Object-typed properties carry <Dynamic>, as the
' embedded interop types give them to the add-in, so it can use their values without casts.
Imports System.Runtime.CompilerServices
Imports System.Runtime.InteropServices

Namespace Microsoft.Office.Interop.Excel

    <ComImport, Guid("000208D5-0000-0000-C000-000000000046")>
    Public Interface _Application
        <Dynamic> ReadOnly Property ActiveSheet As <Dynamic> Object
        ReadOnly Property ActiveWorkbook As Workbook
        ReadOnly Property ActiveWindow As Window
        <Dynamic> ReadOnly Property Selection As <Dynamic> Object
        Property Calculation As XlCalculation
        Property Cursor As XlMousePointer
        Property CutCopyMode As XlCutCopyMode
        Property ScreenUpdating As Boolean
        Property Interactive As Boolean
        ReadOnly Property Version As String
        ReadOnly Property WorksheetFunction As WorksheetFunction
        ReadOnly Property LanguageSettings As Microsoft.Office.Core.LanguageSettings
        Function ConvertFormula(Formula As Object, FromReferenceStyle As XlReferenceStyle, Optional ToReferenceStyle As Object = Nothing, Optional ToAbsolute As Object = Nothing, Optional RelativeTo As Object = Nothing) As Object
        Function Intersect(Arg1 As Range, Arg2 As Range) As Range
        Function Union(Arg1 As Range, Arg2 As Range, Optional Arg3 As Object = Nothing, Optional Arg4 As Object = Nothing, Optional Arg5 As Object = Nothing, Optional Arg6 As Object = Nothing, Optional Arg7 As Object = Nothing, Optional Arg8 As Object = Nothing, Optional Arg9 As Object = Nothing, Optional Arg10 As Object = Nothing, Optional Arg11 As Object = Nothing, Optional Arg12 As Object = Nothing, Optional Arg13 As Object = Nothing, Optional Arg14 As Object = Nothing, Optional Arg15 As Object = Nothing, Optional Arg16 As Object = Nothing, Optional Arg17 As Object = Nothing, Optional Arg18 As Object = Nothing, Optional Arg19 As Object = Nothing, Optional Arg20 As Object = Nothing, Optional Arg21 As Object = Nothing, Optional Arg22 As Object = Nothing, Optional Arg23 As Object = Nothing, Optional Arg24 As Object = Nothing, Optional Arg25 As Object = Nothing, Optional Arg26 As Object = Nothing, Optional Arg27 As Object = Nothing, Optional Arg28 As Object = Nothing, Optional Arg29 As Object = Nothing, Optional Arg30 As Object = Nothing) As Range
    End Interface

    ''' <summary>
    ''' Unlike the Excel interop assembly, where Application also carries a CoClass attribute and
    ''' inherits the AppEvents_Event event interface, this stub interface only inherits
    ''' _Application, so it cannot be created with New and raises no application events.
    ''' </summary>
    <ComImport, Guid("00024500-0000-0000-C000-000000000046")>
    Public Interface Application
        Inherits _Application
    End Interface

    <ComImport, Guid("000208DA-0000-0000-C000-000000000046")>
    Public Interface _Workbook
        ReadOnly Property Name As String
        <Dynamic> ReadOnly Property ActiveSheet As <Dynamic> Object
    End Interface

    ''' <summary>
    ''' Workbook here inherits only _Workbook, while in the interop assembly it also inherits
    ''' WorkbookEvents_Event, so no workbook events can be handled through this stub.
    ''' </summary>
    <ComImport, Guid("000208DA-0000-0000-C000-000000000047")>
    Public Interface Workbook
        Inherits _Workbook
    End Interface

    <ComImport, Guid("00020893-0000-0000-C000-000000000046")>
    Public Interface Window
        Property DisplayRightToLeft As Boolean
    End Interface

    <ComImport, Guid("00020845-0000-0000-C000-000000000046")>
    Public Interface WorksheetFunction
        Function CountA(Arg1 As Object, Optional Arg2 As Object = Nothing, Optional Arg3 As Object = Nothing) As Double
    End Interface

    <ComImport, Guid("000208D8-0000-0000-C000-000000000046")>
    Public Interface _Worksheet
        ReadOnly Property Application As Application
        Property Name As String
        ReadOnly Property Cells As Range
        ReadOnly Property Columns As Range
        ReadOnly Property Rows As Range
        ReadOnly Property UsedRange As Range
        ReadOnly Property Range(Cell1 As Object, Optional Cell2 As Object = Nothing) As Range
    End Interface

    ''' <summary>
    ''' Worksheet here inherits only _Worksheet, while in the interop assembly it also inherits
    ''' DocEvents_Event, so no sheet events are available through this stub.
    ''' </summary>
    <ComImport, Guid("000208D8-0000-0000-C000-000000000047")>
    Public Interface Worksheet
        Inherits _Worksheet
    End Interface

    <ComImport, Guid("00020846-0000-0000-C000-000000000046")>
    Public Interface Range
        <Dynamic> Default Property _Default(RowIndex As Object, Optional ColumnIndex As Object = Nothing) As <Dynamic> Object
        ReadOnly Property Range(Cell1 As Object, Optional Cell2 As Object = Nothing) As Range
        <Dynamic> Property Value(Optional RangeValueDataType As Object = Nothing) As <Dynamic> Object
        <Dynamic> Property Value2 As <Dynamic> Object
        ReadOnly Property Offset(Optional RowOffset As Object = Nothing, Optional ColumnOffset As Object = Nothing) As Range
        ReadOnly Property Cells As Range
        ReadOnly Property Columns As Range
        ReadOnly Property Rows As Range
        ReadOnly Property EntireColumn As Range
        ReadOnly Property EntireRow As Range
        ReadOnly Property Row As Integer
        ReadOnly Property Column As Integer
        ReadOnly Property Count As Integer
        ReadOnly Property Interior As Interior
        ReadOnly Property Font As Font
        ReadOnly Property Worksheet As Worksheet
        <Dynamic> Property VerticalAlignment As <Dynamic> Object
        <Dynamic> Property NumberFormat As <Dynamic> Object
        <Dynamic> Property NumberFormatLocal As <Dynamic> Object
        <Dynamic> Property ColumnWidth As <Dynamic> Object
        <Dynamic> Property RowHeight As <Dynamic> Object
        <Dynamic> ReadOnly Property Height As <Dynamic> Object
        Function AutoFit() As Object
        Function get_Address(Optional RowAbsolute As Object = Nothing, Optional ColumnAbsolute As Object = Nothing, Optional ReferenceStyle As XlReferenceStyle = XlReferenceStyle.xlA1, Optional External As Object = Nothing, Optional RelativeTo As Object = Nothing) As String
        Function get_AddressLocal(Optional RowAbsolute As Object = Nothing, Optional ColumnAbsolute As Object = Nothing, Optional ReferenceStyle As XlReferenceStyle = XlReferenceStyle.xlA1, Optional External As Object = Nothing, Optional RelativeTo As Object = Nothing) As String
        Function Clear() As Object
        Function ClearContents() As Object
        Function Copy(Optional Destination As Object = Nothing) As Object
        Function Insert(Optional Shift As Object = Nothing, Optional CopyOrigin As Object = Nothing) As Object
        Function Delete(Optional Shift As Object = Nothing) As Object
        Function [Select]() As Object
        Function PasteSpecial(Optional Paste As XlPasteType = XlPasteType.xlPasteAll, Optional Operation As XlPasteSpecialOperation = XlPasteSpecialOperation.xlPasteSpecialOperationNone, Optional SkipBlanks As Object = Nothing, Optional Transpose As Object = Nothing) As Object
    End Interface

    <ComImport, Guid("00020870-0000-0000-C000-000000000046")>
    Public Interface Interior
        <Dynamic> Property Pattern As <Dynamic> Object
        <Dynamic> Property Color As <Dynamic> Object
    End Interface

    <ComImport, Guid("0002084D-0000-0000-C000-000000000046")>
    Public Interface Font
        <Dynamic> Property Bold As <Dynamic> Object
        <Dynamic> Property Color As <Dynamic> Object
    End Interface

    Public Enum XlCalculation
        xlCalculationAutomatic = -4105
        xlCalculationManual = -4135
        xlCalculationSemiautomatic = 2
    End Enum

    Public Enum XlCutCopyMode
        xlCopy = 1
        xlCut = 2
    End Enum

    Public Enum XlInsertShiftDirection
        xlShiftDown = -4121
        xlShiftToRight = -4161
    End Enum

    ''' <summary>
    ''' Only two pointer values appear here, while the interop enum also defines xlIBeam and
    ''' xlNorthwestArrow.
    ''' </summary>
    Public Enum XlMousePointer
        xlDefault = -4143
        xlWait = 2
    End Enum

    Public Enum XlPasteSpecialOperation
        xlPasteSpecialOperationNone = -4142
    End Enum

    Public Enum XlPasteType
        xlPasteAll = -4104
    End Enum

    Public Enum XlPattern
        xlPatternNone = -4142
        xlPatternGray50 = -4125
    End Enum

    Public Enum XlRangeValueDataType
        xlRangeValueDefault = 10
    End Enum

    Public Enum XlReferenceStyle
        xlA1 = 1
        xlR1C1 = -4150
    End Enum

    Public Enum XlReferenceType
        xlAbsolute = 1
        xlRelative = 4
    End Enum

    Public Enum XlVAlign
        xlVAlignCenter = -4108
    End Enum

End Namespace

Namespace Microsoft.Office.Core

    Public Enum MsoAppLanguageID
        msoLanguageIDUI = 2
    End Enum

    <ComImport, Guid("000C0353-0000-0000-C000-000000000046")>
    Public Interface LanguageSettings
        Default ReadOnly Property LanguageID(Id As MsoAppLanguageID) As Integer
    End Interface

End Namespace
