/*
 * Declares an opaque native C++ value type, 88 bytes by StructLayout, whose one Int64 field is
 * private.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the FreeFragmentsIndex structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(64)]
[StructLayout(LayoutKind.Sequential, Size = 88)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
internal struct FreeFragmentsIndex
{
    private Int64 _storage;
}
