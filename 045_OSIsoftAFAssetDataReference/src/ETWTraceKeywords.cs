/*
 * Declares long-based flag values meant to be combined with bitwise OR.
 */
using System;

namespace OSIsoft.AF.Asset.DataReference
{
    [Flags]
    internal enum ETWTraceKeywords : long
    {
        /// <summary>
        /// Every member sets the top bit plus one distinct lower bit, so unchecked is needed to
        /// cast these over-range literals to long; Server | Cache gives 0x800000000000000A.
        /// </summary>
        Server = unchecked((long)0x8000000000000002),
        Connection = unchecked((long)0x8000000000000004),
        Cache = unchecked((long)0x8000000000000008),
        Events = unchecked((long)0x8000000000000010),
        Trace = unchecked((long)0x8000000000000020),
        Data = unchecked((long)0x8000000000000040)

    }

}
