/*
 * Declares an opaque native C++ value type sized at 20 bytes by StructLayout, whose one declared
 * field is a private Int32.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the PILicKnownApp structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(65)]
[StructLayout(LayoutKind.Sequential, Size = 20)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
internal struct PILicKnownApp
{
    private Int32 _storage;
}
