/*
 * Exposes SetCredential as an extension on the client contract and forwards it to a replaceable
 * static implementation.
 */
using System.Security;
using OSIsoft.PINotifications.WCF;

namespace OSIsoft.PINotifications.Client
{
    static class ClientExtensions
    {
        static IClientExtensionsImplementation _implementation = new ClientExtensionsImplementation();
        /// <summary>
        /// This is static and shared by the whole process, so assigning a new implementation
        /// redirects every later SetCredential call. Assigning null makes those calls throw
        /// NullReferenceException.
        /// </summary>
        public static IClientExtensionsImplementation Implementation
        {
            get
            {
                return _implementation;
            }
            set
            {
                _implementation = value;
            }
        }
        
        public static SetCredentialResponse SetCredential(this IClientToManagerWCFContract client, string key, string userName, string password)
        {
            return Implementation.SetCredential(client, key, userName, password);
        }
    }
}
