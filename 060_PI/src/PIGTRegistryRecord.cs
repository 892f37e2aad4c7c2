/*
 * Declares an opaque native C++ value type whose StructLayout size is 72 bytes, with nothing
 * accessible from managed code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the PIGTRegistryRecord structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(64)]
[StructLayout(LayoutKind.Sequential, Size = 72)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
internal struct PIGTRegistryRecord
{
    private Int64 _storage;
}
