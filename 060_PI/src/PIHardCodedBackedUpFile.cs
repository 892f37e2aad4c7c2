/*
 * Declares an opaque native C++ value type whose StructLayout size is 104 bytes, holding a single
 * private Int64 field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the PIHardCodedBackedUpFile structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(64)]
[StructLayout(LayoutKind.Sequential, Size = 104)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
internal struct PIHardCodedBackedUpFile
{
    private Int64 _storage;
}
