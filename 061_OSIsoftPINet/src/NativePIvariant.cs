/*
 * Managed view of the native PIvariant: a 24-byte sequential block whose assignment and destructor
 * forward to Module1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct PIvariant
{
    // Methods
    [SpecialName]
    public static unsafe void op_Assign(PIvariant* obj0, PIvariant* obj1)
    {
        Module1.op_Assign(obj0, obj1);
    }

    [SpecialName]
    public static unsafe void destructor(PIvariant* obj)
    {
        Module1.PIvariant_destructor(obj);
    }
}
