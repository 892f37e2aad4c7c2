/*
 * Defines combinable event-trace keyword flags and ordered severity levels; neither type has any
 * behaviour of its own.
 */
using System;
using System.Diagnostics;

namespace OSIsoft.AF.Asset.DataReference
{
    [Flags]
    internal enum ETWTraceKeywords : long
    {
        /// <summary>
        /// Each keyword sets the top bit alongside its own single bit, so combined keywords keep
        /// that bit set.
        /// </summary>
        Server = unchecked((long)0x8000000000000002),
        Connection = unchecked((long)0x8000000000000004),
        Cache = unchecked((long)0x8000000000000008),
        Events = unchecked((long)0x8000000000000010),
        Trace = unchecked((long)0x8000000000000020),
        Data = unchecked((long)0x8000000000000040),
    }

    internal enum ETWTraceLevel : byte
    {
        Critical = 1,
        Error,
        Warning,
        Informational,
        Verbose,
        Detail = 0x10
    }
}
