/*
 * Mouse pointer shapes, visible to COM under a fixed GUID but hidden in type-library browsers.
 */
using System.Runtime.InteropServices;

namespace PBSymLib {
    [Guid("6D390221-4079-11D4-BDFA-00C04F396A09")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum pbMousePointer
    {
        pbMPDefault = 0,
        pbMPArrow = 1,
        pbMPCross = 2,
        pbMPIBeam = 3,
        /// <summary>
        /// No member takes 4 or 5, and pbMPCustom at 99 sits well past the rest.
        /// </summary>
        pbMPSizeNESW = 6,
        pbMPSizeNS = 7,
        pbMPSizeNWSE = 8,
        pbMPSizeWE = 9,
        pbMPUpArrow = 10,
        pbMPHourGlass = 11,
        pbMPNoDrop = 12,
        pbMPAppStarting = 13,
        pbMPHelp = 14,
        pbMPSizeAll = 15,
        pbMPCustom = 99,
    }
}
