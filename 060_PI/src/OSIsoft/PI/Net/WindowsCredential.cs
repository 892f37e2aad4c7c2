/*
 * Holds a Windows user name, domain and password taken from a NetworkCredential and hands them to
 * the native layer as an SSPI login spec. The constructor validates the user name, pulls out a
 * domain when one is embedded in it, and stores the user and domain as byte arrays. GetNativeSpec
 * converts the password to bytes on each call and builds the spec for the given server.
 */
using System;
using System.Net;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    internal class WindowsCredential : Credential
    {
        private readonly byte[] _userName;
        private readonly System.Security.SecureString _password;
        private readonly byte[] _domain;

        public WindowsCredential(NetworkCredential credential)
        {
            string user = credential.UserName;

            if (user == null)
                throw new ArgumentNullException("UserName");
            if (String.IsNullOrWhiteSpace(user))
                throw new ArgumentException(Localizable.EmptyUserName, "UserName");

            string domain = credential.Domain;

            // There are several possible format for user name embedding the domain.  Validate
            // if present and make sure it doesn't conflict with the supplied Domain if possible.
            if (user.IndexOf("\\", StringComparison.InvariantCulture) > -1)
            {
                // "dom\name" gives user "name" and domain "dom"; the backslash form is checked
                // first, so it wins when a name has both separators.
                string[] userDomain = user.Split('\\');
                user = userDomain[1];
                domain = userDomain[0];
            }
            else if (user.IndexOf("@", StringComparison.InvariantCulture) > -1)
            {
                // "name@dom" gives user "name" and domain "dom".
                string[] userDomain = user.Split('@');
                user = userDomain[0];
                domain = userDomain[1];
            }

            // When no domain is embedded, domain still equals credential.Domain and this test
            // passes; it fails only when both are given and differ, ignoring case.
            if (!String.IsNullOrEmpty(credential.Domain) && !domain.Equals(credential.Domain, StringComparison.InvariantCultureIgnoreCase))
                throw new ArgumentException(String.Format(Localizable.DomainNameMismatch, credential.UserName, credential.Domain), "credential");

            _userName = user.ToByteArray();
            _password = credential.SecurePassword;
            _domain = domain.ToByteArray();
        }

        internal override IntPtr GetNativeSpec(string serverName)
        {
            IntPtr spec = UnsafeNativeMethods.Credential.Construct();

            byte[] password = _password.ToByteArray();
            byte[] server = serverName.ToByteArray();
            UnsafeNativeMethods.Credential.SetSSPILogin(spec, server, server.Length, _userName, _userName.Length, _domain, _domain.Length, password, password.Length);

            return spec;
        }

        public override string ToString()
        {
            return System.Text.Encoding.Default.GetString(_domain) + "\\" + System.Text.Encoding.Default.GetString(_userName);
        }
    }
}
