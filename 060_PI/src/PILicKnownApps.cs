/*
 * Declares an opaque 712-byte native C++ value type flagged with UnsafeValueType, exposing only a
 * private Int64 field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the PILicKnownApps structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(64)]
[StructLayout(LayoutKind.Sequential, Size = 712)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
[UnsafeValueType]
internal struct PILicKnownApps
{
    private Int64 _storage;
}
