/*
 * Declares an opaque native C++ value type whose StructLayout fixes its size at 24 bytes around
 * one private Int64 field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the Addr structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(64)]
[StructLayout(LayoutKind.Sequential, Size = 24)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
internal struct Addr
{
    private Int64 _storage;
}
