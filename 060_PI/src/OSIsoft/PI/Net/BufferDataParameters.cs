using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The native parameters of a BufferData call: the key of the registered buffer and the call type.
    /// </summary>
    internal sealed class BufferDataParameters : NativeHandle
    {
        public BufferDataParameters(IntPtr bufferKey, BufferDataCallType callType)
            : base(UnsafeNativeMethods.Buffer.ConstructBufferDataParameters(bufferKey, (int)callType))
        {
        }

        protected override void Destruct(IntPtr pointer) => UnsafeNativeMethods.Buffer.DestructBufferDataParameters(pointer);
    }
}
