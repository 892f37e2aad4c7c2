/*
 * Chooses between two time formats, numbered implicitly 0 and 1 in order.
 */
using System.Runtime.InteropServices;

namespace PBSymLib {
    [Guid("4F2D43C8-8786-45C4-9F50-BD64436365AE")]
    public enum pbTimeFormat
    {
        pbPITimeFormat,
        pbLocalWindowsFormat
    }
}
