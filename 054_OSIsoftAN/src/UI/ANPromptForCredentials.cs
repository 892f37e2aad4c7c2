/*
 * Shows the AF credential dialog and turns the entered user name and password into a
 * NetworkCredential. The result is null unless the user presses OK, and the credential is saved
 * for the host only when "remember" is checked.
 */
using System;
using System.Net;
using System.Security;
using System.Security.Authentication;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.UI
{
    internal class ANPromptForCredentials
    {
        public static NetworkCredential PromptCredential(string host, String promptTitle, String promptDescription)
        {
            // The host is checked before the dialog opens, even though it is only needed to save
            // the credential.
            if (host == null)
                throw new ArgumentNullException(nameof(host));

            // Disposed after use; the credential is built from the form's fields before it is
            // disposed.
            using (var promptForCredentialForm = new AFPromptForCredential(promptTitle, promptDescription, true, false))
            {
                NetworkCredential credentials = null;
                var result = promptForCredentialForm.ShowDialog();

                if (result == DialogResult.OK)
                {
                    credentials = ANCredentialHelper.CreateCredential(promptForCredentialForm.UserName, promptForCredentialForm.Password);

                    if (promptForCredentialForm.RememberCredential)
                        StoreCredential(host, promptForCredentialForm.UserName, promptForCredentialForm.Password);
                }

                return credentials;
            }
        }

        internal static void StoreCredential(string host, string user, SecureString password)
        {
            AFPromptForCredential.SaveCredential(host, user, password);
        }
    }
}
