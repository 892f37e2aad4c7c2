/*
 * Declares an opaque 40-byte native C++ value type with one private Int64 field, also flagged with
 * UnsafeValueType.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the PIAnnotatedValue structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(64)]
[StructLayout(LayoutKind.Sequential, Size = 40)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
[UnsafeValueType]
internal struct PIAnnotatedValue
{
    private Int64 _storage;
}
