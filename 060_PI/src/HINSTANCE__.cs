/*
 * Declares an opaque 4-byte native C++ value type whose only member is a private Int32 field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the HINSTANCE__ structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(65)]
[StructLayout(LayoutKind.Sequential, Size = 4)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
internal struct HINSTANCE__
{
    private Int32 _storage;
}
