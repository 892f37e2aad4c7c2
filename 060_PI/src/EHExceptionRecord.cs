/*
 * Declares an opaque 64-byte native C++ value type holding one private Int64 field, with a nested
 * opaque type declared inside it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualC;

/// <summary>Wraps the EHExceptionRecord structure.</summary>
[Microsoft.VisualC.MiscellaneousBitsAttribute(65)]
[StructLayout(LayoutKind.Sequential, Size = 64)]
[Microsoft.VisualC.DebugInfoInPDBAttribute]
[NativeCppClass]
internal struct EHExceptionRecord
{
    private Int64 _storage;

    /// <summary>
    /// Public nested opaque 32-byte native type, explicitly marked as not CLS-compliant, with one
    /// private Int64 field.
    /// </summary>
    [CLSCompliant(false)]
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [Microsoft.VisualC.MiscellaneousBitsAttribute(65)]
    [Microsoft.VisualC.DebugInfoInPDBAttribute]
    [NativeCppClass]
    public struct EHParameters
    {
        private Int64 _storage;
    }
}
