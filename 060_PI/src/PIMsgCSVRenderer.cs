/*
 * Declares an opaque native C++ value type sized at 8248 bytes by StructLayout, flagged with
 * UnsafeValueType, with one private field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the PIMsgCSVRenderer structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(64)]
[StructLayout(LayoutKind.Sequential, Size = 8248)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
[UnsafeValueType]
internal struct PIMsgCSVRenderer
{
    private Int64 _storage;
}
