/*
 * Declares an opaque native C++ value type sized at 24 bytes by StructLayout, holding one private
 * Int64 field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the NameAndCode structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(65)]
[StructLayout(LayoutKind.Sequential, Size = 24)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
internal struct NameAndCode
{
    private Int64 _storage;
}
