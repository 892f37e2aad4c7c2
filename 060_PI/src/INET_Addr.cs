/*
 * Declares an opaque native C++ value type whose StructLayout size is 96 bytes, with no accessible
 * members.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the INET_Addr structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(64)]
[StructLayout(LayoutKind.Sequential, Size = 96)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
internal struct INET_Addr
{
    private Int64 _storage;
}
