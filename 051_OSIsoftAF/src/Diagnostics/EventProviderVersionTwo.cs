/*
 * Derives an event provider for a given provider GUID, adding only a private 16-byte descriptor: a
 * 64-bit data pointer, a 32-bit size and a 32-bit reserved slot.
 */
using System.Diagnostics.Eventing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.Diagnostics
{
    internal class EventProviderVersionTwo : EventProvider
    {
        internal EventProviderVersionTwo(System.Guid id)
            : base(id)
        {
        }

        #region Structures

        // Define structure as per ntwmi.h in Windows Driver Kit
        [StructLayout(LayoutKind.Explicit, Size = 16)]
        private struct EventData
        {
            /// <summary>
            /// The explicit offsets 0, 8 and 12 plus Size = 16 fix the layout regardless of
            /// platform pointer size.
            /// </summary>
            [FieldOffset(0)]
            internal ulong DataPointer;

            [FieldOffset(8)]
            internal uint Size;

            [FieldOffset(12)]
            internal int Reserved;
        }

        #endregion
    }
}
