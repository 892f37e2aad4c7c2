/*
 * Declares an opaque native C++ value type of 80 bytes, flagged with UnsafeValueType, exposing
 * only a private Int64 field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the PIArcChunkArgs structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(64)]
[StructLayout(LayoutKind.Sequential, Size = 80)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
[UnsafeValueType]
internal struct PIArcChunkArgs
{
    private Int64 _storage;
}
