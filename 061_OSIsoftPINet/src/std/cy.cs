/*
 * Managed view of a native type in namespace std: a 24-byte sequential block whose assignment and
 * destructor forward to Module1.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct cy
    {
        // Methods
        [SpecialName]
        public static unsafe void op_Assign(cy* obj0, cy* obj1)
        {
            Module1.op_Assign(obj0, obj1);
        }

        [SpecialName]
        public static unsafe void destructor(cy* obj)
        {
            Module1.cy_destructor(obj);
        }

    }
}
