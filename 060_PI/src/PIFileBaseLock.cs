/*
 * Declares an opaque native C++ value type of 16 bytes with sequential layout and a single private
 * Int64 field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the PIFileBaseLock structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(64)]
[StructLayout(LayoutKind.Sequential, Size = 16)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
internal struct PIFileBaseLock
{
    private Int64 _storage;
}
