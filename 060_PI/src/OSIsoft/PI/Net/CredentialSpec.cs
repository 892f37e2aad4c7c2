using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The native credential specification a session is created with, built from a credential
    /// for one server; freed on dispose.
    /// </summary>
    internal sealed class CredentialSpec : NativeHandle
    {
        public CredentialSpec(Credential credential, string serverName)
            : base(credential.GetNativeSpec(serverName))
        {
        }

        protected override void Destruct(IntPtr pointer) => UnsafeNativeMethods.Credential.Destruct(pointer);
    }
}
