/*
 * Declares an opaque 56-byte native C++ value type with a single private Int64 field and no other
 * members.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the PIMsgBuilder structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(64)]
[StructLayout(LayoutKind.Sequential, Size = 56)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
internal struct PIMsgBuilder
{
    private Int64 _storage;
}
