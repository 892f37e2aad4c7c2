/*
 * Managed view of the native PItimestamp: an 8-byte sequential block whose assignment and
 * destructor forward to Module1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct PItimestamp
{
    // Methods
    [SpecialName]
    public static unsafe void op_Assign(PItimestamp* obj0, PItimestamp* obj1)
    {
        Module1.op_Assign(obj0, obj1);
    }

    [SpecialName]
    public static unsafe void destructor(PItimestamp* obj)
    {
        Module1.PItimestamp_destructor(obj);
    }
}
