/*
 * Models the ways a client authenticates to a server, each able to build a native credential
 * handle when asked. ImplicitCredential holds a list of security modes and, for each one, adds a
 * Windows (SSPI) entry keyed by the server name or a trust entry. PICredential holds a user name
 * and password and sets one explicit login. Each GetNativeSpec call starts from
 * UnsafeNativeMethods.Credential.Construct and returns the resulting pointer.
 */
using OSIsoft.PI.Collections;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;

namespace OSIsoft.PI.Net
{
    public abstract class Credential
    {
        /// <summary>
        /// Builds the native credential for the named server and returns its pointer;
        /// ImplicitCredential uses the server name only for Windows authentication, and
        /// PICredential ignores it.
        /// </summary>
        internal abstract IntPtr GetNativeSpec(string serverName);
    }

    internal sealed class ImplicitCredential : Credential
    {
        public ImplicitCredential(PISecurityMode securityMode)
            : this(new[] { securityMode })
        {
        }

        public ImplicitCredential(IList<PISecurityMode> securityModes)
        {
            // An empty mode list is rejected with a PIAuthenticationException built from status
            // -10407, so every instance has at least one mode; a null list makes Any throw
            // ArgumentNullException instead.
            if (!securityModes.Any())
            {
                var status = new PIStatus(-10407, PIObjectType.Unknown);
                throw new PIAuthenticationException(status.ToString()) { StatusCode = status.Code };
            }

            _securityModes = new UniqueValueList<PISecurityMode>(securityModes, null);
        }

        internal override IntPtr GetNativeSpec(string serverName)
        {
            IntPtr nativeCredential = UnsafeNativeMethods.Credential.Construct();

            // Modes are added in list order; modes other than the two handled below add nothing,
            // so a list holding only such modes yields a handle with no entries.
            foreach (PISecurityMode securityMode in _securityModes)
            {
                switch (securityMode)
                {
                    case PISecurityMode.WindowsAuthentication:
                        {
                            // The byte array and its length are passed together because the native
                            // call takes a raw buffer plus a count.
                            byte[] serverNameBytes = serverName.ToByteArray();
                            UnsafeNativeMethods.Credential.AddSSPI(nativeCredential, serverNameBytes, serverNameBytes.Length);
                            break;
                        }

                    case PISecurityMode.LegacyTrust:
                        {
                            UnsafeNativeMethods.Credential.AddTrust(nativeCredential);
                            break;
                        }

                    default:
                        break;
                }
            }

            return nativeCredential;
        }

        public override string ToString()
        {
            return $"Security modes: {string.Join("|", _securityModes)}";
        }

        private readonly UniqueValueList<PISecurityMode> _securityModes;
    }

    public sealed class PICredential : Credential
    {
        public PICredential(string userName, SecureString password)
        {
            if (userName == null)
            {
                throw new ArgumentNullException(nameof(userName));
            }

            // Null was handled above, so this check catches empty or whitespace-only names and
            // reports them with a localized message.
            if (string.IsNullOrWhiteSpace(userName))
            {
                throw new ArgumentException(Localizable.EmptyUserName, nameof(userName));
            }

            _userName = userName.ToByteArray();
            _password = password ?? throw new ArgumentNullException(nameof(password));
        }

        internal override IntPtr GetNativeSpec(string serverName)
        {
            IntPtr nativeCredential = UnsafeNativeMethods.Credential.Construct();

            // The password is turned into bytes only here, on each call, rather than being kept as
            // a byte array in the object.
            byte[] passwordBytes = _password.ToByteArray();
            UnsafeNativeMethods.Credential.SetLegacyExplicitLogin(
                nativeCredential,
                _userName, _userName.Length,
                passwordBytes, passwordBytes.Length);

            return nativeCredential;
        }

        public override string ToString()
        {
            // Shows only the user name, decoded with the platform default encoding; the password
            // never appears.
            return "PIUser: " + Encoding.Default.GetString(_userName);
        }

        private readonly byte[] _userName;
        private readonly SecureString _password;
    }
}
