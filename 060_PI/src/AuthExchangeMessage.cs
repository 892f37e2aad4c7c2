/*
 * Declares an opaque native C++ value type with sequential layout, sized at 56 bytes by
 * StructLayout, exposing no members.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the AuthExchangeMessage structure.</summary>
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[StructLayout(LayoutKind.Sequential, Size = 56)]
[Microsoft.VisualC.MiscellaneousBitsAttribute(64)]
[NativeCppClass]
internal struct AuthExchangeMessage
{
    private Int64 _storage;
}
