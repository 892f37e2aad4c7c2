using System;
using System.Net;
using System.Security;

namespace OSIsoft.AN
{
    /// <summary>
    /// Contains helper methods for ANCredential.
    /// </summary>
    class ANCredentialHelper
    {
        /// <summary>
        /// Create credential from user name and password.
        /// </summary>
        /// <param name="userName">User name with optional user domain, e.g. "foo" or "domain\foo".</param>
        /// <param name="password">Password.</param>
        /// <returns>Returns a new instance of NetworkCredential.</returns>
        public static NetworkCredential CreateCredential(string userName, SecureString password)
        {
            // Both arguments are checked before any parsing, so a null never reaches
            // NetworkCredential.
            if (userName == null)
            {
                throw new ArgumentNullException("userName");
            }

            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            NetworkCredential credential;

            // locate delimiter in case one was passed
            int ndx = userName.IndexOf('\\');
            // Only the first backslash splits the name, so "a\b\c" gives domain "a" and user
            // "b\c". A leading backslash gives an empty domain.
            if (ndx >= 0)
            {
                // get domain and strip off delimiter from username
                string domain = userName.Substring(0, ndx);
                userName = userName.Substring(ndx + 1);

                credential = new NetworkCredential(userName, password, domain);
            }
            else
            {
                credential = new NetworkCredential(userName, password);
            }

            return credential;
        }
    }
}
