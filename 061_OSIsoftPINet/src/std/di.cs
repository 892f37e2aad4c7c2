/*
 * Managed view of a native type in namespace std: an 8-byte sequential block whose assignment and
 * destructor forward to Module1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct di
    {
        // Methods
        [SpecialName]
        public static unsafe void op_Assign(di* obj0, di* obj1)
        {
            Module1.op_Assign(obj0, obj1);
        }

        [SpecialName]
        public static unsafe void destructor(di* obj)
        {
            Module1.di_destructor(obj);
        }
    }
}
