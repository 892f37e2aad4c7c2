/*
 * Symbol kinds with explicit numbers, visible to COM under a fixed GUID but hidden in type-library
 * browsers.
 */
using System.Runtime.InteropServices;

namespace PBSymLib {
    [Guid("9EC0B902-0DD2-11D3-9F2A-0008C7BC74A0")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum pbSYMBOLTYPE
    {
        pbSymbolComposite = 0,
        pbSymbolLine = 1,
        pbSymbolRectangle = 2,
        pbSymbolEllipse = 3,
        pbSymbolText = 4,
        pbSymbolPolyline = 5,
        pbSymbolPolygon = 6,
        pbSymbolValue = 7,
        /// <summary>
        /// No member takes 8, so Enum.IsDefined returns false for it.
        /// </summary>
        pbSymbolButton = 9,
        pbSymbolTrend = 10,
        pbSymbolArc = 11,
        pbSymbolBar = 12,
        pbSymbolBitmap = 13,
        /// <summary>
        /// From here on, the values skip 15, 17 to 20, 22, 23, 25 and 26.
        /// </summary>
        pbSymbolControl = 14,
        pbSymbolTBSymbol = 16,
        pbSymbolBTrend = 21,
        pbSymbolSQC = 24,
        pbSymbolConnector = 27,
        pbSymbolBGroup = 28,
        pbSymbolXYPlot = 29,
    }
}
