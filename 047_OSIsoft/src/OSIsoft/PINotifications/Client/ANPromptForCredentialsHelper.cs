/*
 * Shows the credential dialog for a notifications host and turns the entered user name and
 * password into a NetworkCredential. It also shows the two error boxes used when authentication or
 * connection fails. PromptCredential fills a missing title or description from localized format
 * strings, with the host inserted. It then passes the dialog's input to CreateCredential and, if
 * the user ticked remember, to StoreCredential.
 */
using OSIsoft.AF.UI;
using System;
using System.Net;
using System.Security;
using System.Windows.Forms;

namespace OSIsoft.PINotifications.Client
{
    static class ANPromptForCredentialsHelper
    {
        /// <summary>
        /// Returns null when the dialog closes with anything but OK, so a cancel raises no
        /// exception. Only a null host throws; an empty host is formatted into the texts as it is.
        /// </summary>
        public static NetworkCredential PromptCredential(string host, string promptTitle = null, string promptDescription = null)
        {
            if (host == null)
            {
                throw new ArgumentNullException(nameof(host));
            }

            if (promptTitle == null)
            {
                promptTitle = string.Format(LocalizedResources.NotificationServicePromptTitle, host);
            }

            if (promptDescription == null)
            {
                promptDescription = string.Format(LocalizedResources.NotificationServicePromptDescription, host);
            }

            using (AFPromptForCredential prompt = new AFPromptForCredential(promptTitle, promptDescription, true, false))
            {
                NetworkCredential creds = null;
                if (prompt.ShowDialog() == DialogResult.OK)
                {
                    // The credential is built before anything is saved, so a null user name that
                    // makes CreateCredential throw is never stored.
                    creds = CreateCredential(prompt.UserName, prompt.Password);
                    // Saving happens only on the OK path, and only when the user asked for it.
                    if (prompt.RememberCredential)
                    {
                        StoreCredential(host, prompt.UserName, prompt.Password);
                    }
                }
                return creds;
            }
        }

        public static void PromptCredentialFailed()
        {
            DrawingHelper.DisplayErrorMessage(null, LocalizedResources.AuthenticationFailedTitle, null, LocalizedResources.NotificationServiceAuthenticationFailedDescription);
        }

        public static void PromptConnectionError()
        {
            DrawingHelper.DisplayErrorMessage(null, LocalizedResources.E_CannotConnectNotificationTitle, null, LocalizedResources.E_CannotConnectNotificationDescription);
        }

        private static void StoreCredential(string host, string user, SecureString password)
        {
            AFPromptForCredential.SaveCredential(host, user, password);
        }

        /// <summary>
        /// Create a NetworkCredential, with a domain if the username includes one.
        /// </summary>
        private static NetworkCredential CreateCredential(string userName, SecureString password)
        {
            if (userName == null)
            {
                throw new ArgumentNullException(nameof(userName));
            }

            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            NetworkCredential credential;

            int domainSeparator = userName.IndexOf('\\');
            if (domainSeparator >= 0)
            {
                string domain = userName.Substring(0, domainSeparator);
                userName = userName.Substring(domainSeparator + 1);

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
