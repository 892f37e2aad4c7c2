using System;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Owns a native string handed to the operation packages; Dispose or the finalizer deletes it.
    /// Text travels in the system code page, as <see cref="StringExtensions.ToByteArray(string)"/> encodes it.
    /// </summary>
    internal sealed class PIString : IDisposable
    {
        public PIString()
        {
            Pointer = PIstring.Empty();
        }

        /// <summary>
        /// A null value gives the native null string, which the server tells apart from an empty one.
        /// </summary>
        public PIString(string value)
        {
            var bytes = value.ToByteArray();
            Pointer = bytes == null ? PIstring.Null() : PIstring.marshal_as_PIstring(bytes, bytes.Length);
        }

        /// <summary>
        /// The password encrypted for the user by the native library; a null password gives the native null string.
        /// </summary>
        public PIString(PIString user, System.Security.SecureString password)
        {
            if (password == null)
            {
                Pointer = PIstring.Null();
                return;
            }
            using (var plain = new PIString(password.ToByteArray()))
            {
                IntPtr encrypted;
                PIStatus.ThrowIfBad(PIstring.EncryptPassword(user.Pointer, plain.Pointer, out encrypted), PIObjectType.User);
                Pointer = encrypted;
            }
        }

        private PIString(byte[] bytes)
        {
            Pointer = PIstring.marshal_as_PIstring(bytes, bytes.Length);
        }

        /// <summary>
        /// Takes ownership of a native string.
        /// </summary>
        public PIString(IntPtr pointer)
        {
            Pointer = pointer;
        }

        public IntPtr Pointer { get; private set; }

        public override unsafe string ToString()
        {
            return Pointer == IntPtr.Zero ? null : FromSBytePointer(PIstring.marshal_as_string(Pointer));
        }

        /// <summary>
        /// Reads a zero-terminated native string in the system code page; a null pointer gives null.
        /// </summary>
        public static unsafe string FromSBytePointer(sbyte* value)
        {
            return value == null ? null : new string(value);
        }

        public static void Destroy(IntPtr value)
        {
            if (value != IntPtr.Zero)
            {
                PIstring.Delete(value);
            }
        }

        /// <summary>
        /// Hands the native string to the caller, who then frees it with <see cref="Destroy(IntPtr)"/>.
        /// </summary>
        public IntPtr MovePointer()
        {
            var pointer = Pointer;
            Pointer = IntPtr.Zero;
            return pointer;
        }

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }

        ~PIString()
        {
            Release();
        }

        private void Release()
        {
            var pointer = Pointer;
            Pointer = IntPtr.Zero;
            Destroy(pointer);
        }
    }
}
