/*
 * Declares an opaque native C++ value type with sequential layout sized at 632 bytes, exposing no
 * members to managed code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the PICommandLineParser structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(64)]
[StructLayout(LayoutKind.Sequential, Size = 632)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
internal struct PICommandLineParser
{
    private Int64 _storage;
}
