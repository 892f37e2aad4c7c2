/*
 * Managed view of the native PIstatus: a 4-byte sequential block whose assignment and destructor
 * forward to Module1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct PIstatus
{
    // Methods
    [SpecialName]
    public static unsafe void op_Assign(PIstatus* obj0, PIstatus* obj1)
    {
        Module1.op_Assign(obj0, obj1);
    }

    [SpecialName]
    public static unsafe void destructor(PIstatus* obj)
    {
        Module1.PIstatus_destructor(obj);
    }
}
