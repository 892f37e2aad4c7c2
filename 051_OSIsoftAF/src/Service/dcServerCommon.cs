using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text;

namespace OSIsoft.AF.Service
{
    /// <summary>
    /// What the client and the asset server share: how a connection to the server is built, the
    /// well-known IDs, and the small rules both sides apply (IDs made from IDs, error numbers,
    /// file extensions, password encryption).
    /// </summary>
    internal static class dcServerCommon
    {
        internal enum dcConnectionProtocol
        {
            Tcp = (int)AFConnectionProtocol.Tcp,
            NamedPipe = (int)AFConnectionProtocol.NamedPipe,
        }

        /// <summary>The check the server makes on the owner when a file or value is stored.</summary>
        internal enum dcFunctionType : byte
        {
            setvalue = 0,
            fileupload = 1,
            annotate = 2,
            adminAnnotate = 3,
        }

        #region Well-known IDs

        /// <summary>The ID of the "None" objects (no category, no template).</summary>
        internal static readonly Guid NoneID = Guid.Empty;

        internal static readonly Guid UOMDabaseID = new Guid("6f2f3b5e-0c4d-4a8e-9d1b-3e5a7c9b2d01");
        internal static readonly Guid ConfigurationDatabaseID = new Guid("6f2f3b5e-0c4d-4a8e-9d1b-3e5a7c9b2d02");

        internal static readonly Guid ReferenceTypeParentChildID = new Guid("1b8e4c2a-5d3f-4e61-8a9c-0d2e4f6a8b11");
        internal static readonly Guid ReferenceTypeCompositionID = new Guid("1b8e4c2a-5d3f-4e61-8a9c-0d2e4f6a8b12");
        internal static readonly Guid ReferenceTypeWeakID = new Guid("1b8e4c2a-5d3f-4e61-8a9c-0d2e4f6a8b13");

        internal static readonly Guid SecurityIdentityAdminID = new Guid("9c7a5e3b-2f1d-4b8a-a6c4-e2d0b8f6a421");
        internal static readonly Guid SecurityIdentityEngineerID = new Guid("9c7a5e3b-2f1d-4b8a-a6c4-e2d0b8f6a422");
        internal static readonly Guid SecurityIdentityWorldID = new Guid("9c7a5e3b-2f1d-4b8a-a6c4-e2d0b8f6a423");

        /// <summary>The security descriptor that gives everyone read access and nothing more.</summary>
        internal const long EveryoneReadOnlySDID = 1;

        internal const string EnumerationSetHealthStatusName = "HealthStatus";

        #endregion

        #region Connection

        private const string ServicePath = "AFServer";
        private const string StreamedServicePath = "AFStreamedServer";

        /// <summary>
        /// Builds the client for the asset server's contract. This is the one place that decides
        /// what the client talks to.
        /// </summary>
        internal static IAFServerChannel GetProxy(dcConnectionProtocol protocol, string host, int port, string accountName, TimeSpan timeout, int maxSize, NetworkCredential credential)
        {
            // AF_SERVER_STANDIN names the assembly (or its file) of an in-process stand-in for the server.
            string standIn = Environment.GetEnvironmentVariable("AF_SERVER_STANDIN");
            if (!string.IsNullOrEmpty(standIn))
            {
                System.Reflection.Assembly assembly = File.Exists(standIn) ? System.Reflection.Assembly.LoadFrom(standIn) : System.Reflection.Assembly.Load(standIn);
                return (IAFServerChannel)assembly.GetType("AFServerStandIn.StandInChannel", true).GetMethod("Create").Invoke(null, new object[] { host });
            }
            EndpointAddress address = GetProxyAddress(false, protocol, host, port, accountName);
            AFServerClient proxy = new AFServerClient(GetProxyBinding(false, protocol, timeout, maxSize), address);
            proxy.ChannelFactory.Credentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Impersonation;
            if (credential != null)
            {
                proxy.ClientCredentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Identification;
                proxy.ClientCredentials.Windows.ClientCredential = credential;
            }
            InitEndpointBehaviors(proxy.Endpoint.Contract.Operations);
            return proxy;
        }

        /// <summary>
        /// net.tcp://host:port/AFServer, or net.pipe://host/AFServer for a named pipe (the pipe
        /// has no port); the streamed service ends in AFStreamedServer. A service account name
        /// becomes the expected identity of the server (an SPN when it holds a '/').
        /// </summary>
        internal static EndpointAddress GetProxyAddress(bool streamed, dcConnectionProtocol protocol, string host, int port, string accountName)
        {
            string path = streamed ? StreamedServicePath : ServicePath;
            Uri uri = (protocol == dcConnectionProtocol.NamedPipe)
                ? new Uri(string.Format("net.pipe://{0}/{1}", host, path))
                : new Uri(string.Format("net.tcp://{0}:{1}/{2}", host, port, path));

            if (string.IsNullOrEmpty(accountName))
                return new EndpointAddress(uri);

            EndpointIdentity identity = accountName.IndexOf('/') >= 0
                ? EndpointIdentity.CreateSpnIdentity(accountName)
                : EndpointIdentity.CreateUpnIdentity(accountName);
            return new EndpointAddress(uri, identity);
        }

        /// <summary>
        /// The binding for the protocol, with Windows transport security, the timeout on every
        /// step, and messages up to maxSize bytes; the streamed service streams both ways.
        /// </summary>
        internal static Binding GetProxyBinding(bool streamed, dcConnectionProtocol protocol, TimeSpan timeout, int maxSize)
        {
            Binding binding;
            if (protocol == dcConnectionProtocol.NamedPipe)
            {
                var pipe = new NetNamedPipeBinding(NetNamedPipeSecurityMode.Transport);
                pipe.MaxReceivedMessageSize = maxSize;
                pipe.MaxBufferSize = maxSize;
                pipe.ReaderQuotas.MaxArrayLength = maxSize;
                pipe.ReaderQuotas.MaxStringContentLength = maxSize;
                pipe.ReaderQuotas.MaxBytesPerRead = maxSize;
                if (streamed)
                    pipe.TransferMode = TransferMode.Streamed;
                binding = pipe;
            }
            else
            {
                var tcp = new NetTcpBinding(SecurityMode.Transport);
                tcp.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;
                tcp.MaxReceivedMessageSize = maxSize;
                tcp.MaxBufferSize = maxSize;
                tcp.ReaderQuotas.MaxArrayLength = maxSize;
                tcp.ReaderQuotas.MaxStringContentLength = maxSize;
                tcp.ReaderQuotas.MaxBytesPerRead = maxSize;
                if (streamed)
                    tcp.TransferMode = TransferMode.Streamed;
                binding = tcp;
            }

            binding.OpenTimeout = timeout;
            binding.CloseTimeout = timeout;
            binding.SendTimeout = timeout;
            binding.ReceiveTimeout = timeout;
            return binding;
        }

        /// <summary>Lets every operation carry object graphs of any size.</summary>
        internal static void InitEndpointBehaviors(OperationDescriptionCollection operations)
        {
            foreach (OperationDescription operation in operations)
            {
                var behavior = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                if (behavior != null)
                    behavior.MaxItemsInObjectGraph = int.MaxValue;
            }
        }

        #endregion

        /// <summary>
        /// The product version of a server compatibility number: 2700050 is "2.7.0.50".
        /// </summary>
        internal static string GetProductVersionString(int compatibilityNumber)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}",
                compatibilityNumber / 1000000, (compatibilityNumber / 100000) % 10,
                (compatibilityNumber / 1000) % 100, compatibilityNumber % 1000);
        }

        /// <summary>
        /// Error numbers from 70000 up tell the caller something about a call that succeeded
        /// (70000: the object was already checked out to the caller); 0 is no error.
        /// </summary>
        internal static bool IsError(int errorNumber)
        {
            return errorNumber != 0 && errorNumber < (int)dcErrorNumber.ObjectCheckedOutToMe;
        }

        internal static bool IsError(dcServerError err)
        {
            return err != null && IsError(err.ErrorNumber);
        }

        private static readonly char[] InvalidFileExtChars = "\\/:*?\"<>|.".ToCharArray();

        /// <summary>
        /// A file extension as an allowed-extension list holds it: not blank, without dots,
        /// separators, wildcards or control characters.
        /// </summary>
        internal static bool ValidateFileExt(string ext)
        {
            if (string.IsNullOrWhiteSpace(ext))
                return false;

            string trimmed = ext.Trim();
            if (trimmed.IndexOfAny(InvalidFileExtChars) >= 0)
                return false;
            foreach (char c in trimmed)
            {
                if (char.IsControl(c) || char.IsWhiteSpace(c))
                    return false;
            }
            return true;
        }

        internal static string CommonApplicationDataPath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OSIsoft", "AF");
            }
        }

        #region IDs made from IDs

        /// <summary>
        /// The ID of an object that belongs to another: the first half of the owner's ID and the
        /// second half of the child's, so the owner and the child can be read back from it. With
        /// mixChild the whole child ID goes into the second half, for children (such as templates)
        /// whose IDs may share their second half.
        /// </summary>
        internal static Guid GenerateID(Guid parentID, Guid childID, bool mixChild = false)
        {
            byte[] parent = parentID.ToByteArray();
            byte[] child = childID.ToByteArray();
            byte[] id = new byte[16];
            Array.Copy(parent, 0, id, 0, 8);
            for (int i = 8; i < 16; i++)
                id[i] = mixChild ? (byte)(child[i] ^ child[i - 8]) : child[i];
            return new Guid(id);
        }

        /// <summary>The ID for a key within an owner: the owner's first half and the key.</summary>
        internal static Guid Long2Guid(Guid id, long key)
        {
            byte[] bytes = id.ToByteArray();
            byte[] keyBytes = BitConverter.GetBytes(key);
            Array.Copy(keyBytes, 0, bytes, 8, 8);
            return new Guid(bytes);
        }

        #endregion

        #region Password encryption

        // The public half of the key the server decrypts table-connection passwords with.
        private const string PasswordKeyModulus = "62OvKccktvZHzde04SAdD3WUk9jSbutWHaiQJQLxNzoLAEq+bUb6bboqK4voDx30NC8JjuxtrhMOTlowbpRiMWILQzmU2hy7xdkyCghWOryG2otmlKpkHzBRTWE9dPVZbdHfgp+83AmJyDDqW0JeZe6ShB8SDmnXOgVTdBlRXHE=";
        private const string PasswordKeyExponent = "AQAB";

        /// <summary>
        /// Encrypts a password (UTF-16) with the server's public key; the result is 128 bytes, so
        /// passwords up to 56 characters fit.
        /// </summary>
        internal static byte[] EncryptPassword(string password, int serverCompatibilityNumber)
        {
            if (password == null)
                return null;

            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(new RSAParameters
                {
                    Modulus = Convert.FromBase64String(PasswordKeyModulus),
                    Exponent = Convert.FromBase64String(PasswordKeyExponent),
                });
                return rsa.Encrypt(Encoding.Unicode.GetBytes(password), false);
            }
        }

        #endregion
    }
}
