/*
 * Managed view of the native PIstring: an 8-byte sequential block with no fields, whose assignment
 * and destructor forward to Module1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct PIstring
{
    // Methods
    [SpecialName]
    public static unsafe void op_Assign(PIstring* obj0, PIstring* obj1)
    {
        Module1.op_Assign(obj0, obj1);
    }

    [SpecialName]
    public static unsafe void destructor(PIstring* obj)
    {
        Module1.PIstring_destructor(obj);
    }
}
