using System;
using System.Runtime.InteropServices;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The native key an update consumer registers under: its name and, on servers that keep
    /// consumers, the consumer's Guid. The server fills in the consumer Guid and id when the
    /// consumer registers.
    /// </summary>
    internal sealed class UpdateRegistration : NativeHandle
    {
        /// <summary>
        /// A key for a consumer the server keeps under a Guid (an empty Guid lets the server choose).
        /// </summary>
        public UpdateRegistration(string name, Guid consumerUid, uint id)
            : base(Construct(name, consumerUid, id))
        {
            RegisteredWithGUID = true;
        }

        /// <summary>
        /// A key for a consumer known by name and id only (older servers).
        /// </summary>
        public UpdateRegistration(string name, uint id)
            : base(Construct(name, null, id))
        {
        }

        public bool RegisteredWithGUID { get; }

        /// <summary>
        /// The consumer's Guid; empty until the server has registered the consumer.
        /// </summary>
        public Guid ConsumerKey
        {
            get
            {
                var guid = Update.GetConsumerUid(Pointer);
                if (guid == IntPtr.Zero)
                {
                    return Guid.Empty;
                }
                var bytes = new byte[16];
                Marshal.Copy(guid, bytes, 0, bytes.Length);
                return new Guid(bytes);
            }
        }

        public uint ConsumerId => Update.GetConsumerId(Pointer);

        /// <summary>
        /// Clears what the server filled in, so the consumer can register again.
        /// </summary>
        public void Reset() => Update.ResetRegistrationKey(Pointer);

        private static IntPtr Construct(string name, Guid? consumerUid, uint id)
        {
            var nameBytes = name.ToByteArray();
            if (consumerUid == null)
            {
                return Update.ConstructRegistrationKey(nameBytes, nameBytes.Length, IntPtr.Zero, id);
            }
            var guid = Marshal.AllocHGlobal(16);
            try
            {
                Marshal.Copy(consumerUid.Value.ToByteArray(), 0, guid, 16);
                return Update.ConstructRegistrationKey(nameBytes, nameBytes.Length, guid, id);
            }
            finally
            {
                Marshal.FreeHGlobal(guid);
            }
        }

        protected override void Destruct(IntPtr pointer) => Update.DestructRegistrationKey(pointer);
    }
}
