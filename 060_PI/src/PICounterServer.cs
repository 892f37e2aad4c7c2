/*
 * Declares an opaque 648-byte native C++ value type flagged with UnsafeValueType, with one private
 * Int64 field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the PICounterServer structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(64)]
[StructLayout(LayoutKind.Sequential, Size = 648)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
[UnsafeValueType]
internal struct PICounterServer
{
    private Int64 _storage;
}
