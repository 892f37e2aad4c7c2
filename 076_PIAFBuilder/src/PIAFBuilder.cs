/*
 * Declares enumerations for builder operations, time zone choices, worksheet overwrite modes and
 * string search kinds; it defines values only and holds no logic.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;
using Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace PIAFBuilder
{
    /// <summary>
    /// Each member is a distinct power of two, so values combine with OR, e.g. Browse | Find gives
    /// 0x0003; None is zero and sets no bit.
    /// </summary>
    internal enum BuilderOperation
    {
        None                   = 0,
        Browse                 = 0x0001,
        Find                   = 0x0002,
        Delete                 = 0x0004,
        Publish                = 0x0008,
        Import                 = 0x0010,
        GenerateHeaders        = 0x0020,
        Connect                = 0x0040,
        Refresh                = 0x0080,
        SelectAllRows          = 0x0100,
        DeselectAllRows        = 0x0200,
        ResetToTemplate        = 0x0400,
        EditPIAFSettings       = 0x0800
    }
    /// <summary>
    /// Numbering starts at 1, so default(TimeZoneOptions) is 0 and matches no named member.
    /// </summary>
    internal enum TimeZoneOptions { Local = 1, Server = 2, UTC = 3 }
    internal enum WorksheetOverwriteOptions 
    { 
        OverwriteAddEmptyCellBoundary = 1, 
        ClearToEmptyCellBoundary = 2, 
        ClearWorksheet = 3
    }

    /// <summary>
    /// Each member is a single bit, so values can be combined with OR.
    /// </summary>
    internal enum StringSearchType
    {
        Matches     = 0x0001,
        StartsWith  = 0x0002,
        Contains    = 0x0004,
        EndsWith    = 0x0008,
        ExactMatch  = 0x0010
    }
}
