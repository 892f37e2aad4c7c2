/*
 * Declares an opaque native C++ value type of 8 bytes, exposing nothing beyond one private Int64
 * field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the ICorRuntimeHost structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(65)]
[StructLayout(LayoutKind.Sequential, Size = 8)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
internal struct ICorRuntimeHost
{
    private Int64 _storage;
}
