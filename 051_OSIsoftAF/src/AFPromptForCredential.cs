using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF.PI;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Asks the user for a user name and password: through the Windows credential dialog where it
    /// exists, else through a dialog of its own.
    /// </summary>
    public sealed class AFPromptForCredential : IDisposable
    {
        private readonly bool _showRememberCredential;
        private readonly bool _genericCredentials;
        private bool _isDisposed;

        /// <summary>
        /// Creates a prompt with <paramref name="title"/> and <paramref name="message"/>; the user
        /// may ask to remember the credential when <paramref name="showRememberCredential"/> is set.
        /// </summary>
        public AFPromptForCredential(string title, string message, bool showRememberCredential, bool genericCredentials)
        {
            Title = title;
            Message = message;
            _showRememberCredential = showRememberCredential;
            _genericCredentials = genericCredentials;
        }

        /// <summary>The dialog's caption.</summary>
        public string Title { get; set; }

        /// <summary>The text shown above the fields.</summary>
        public string Message { get; set; }

        /// <summary>The host the credential is for.</summary>
        public string TargetName { get; set; }

        /// <summary>The user name entered.</summary>
        public string UserName { get; private set; }

        /// <summary>The password entered.</summary>
        public SecureString Password { get; private set; }

        /// <summary>Whether the user asked to remember the credential.</summary>
        public bool RememberCredential { get; private set; }

        /// <summary>
        /// Shows the prompt; <see cref="DialogResult.OK"/> when the user entered a credential.
        /// </summary>
        public DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        /// <summary>
        /// Shows the prompt in front of <paramref name="owner"/>.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner)
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException(nameof(AFPromptForCredential));
            }
            // The Windows dialog offers no remember option, so the own dialog is used when the
            // user may ask for it.
            if (!_showRememberCredential)
            {
                try
                {
                    using (PromptForCredential prompt = new PromptForCredential { Title = Title, Message = Message, TargetName = TargetName ?? string.Empty })
                    {
                        DialogResult result = prompt.ShowDialog(owner, _genericCredentials);
                        if (result == DialogResult.OK)
                        {
                            SetCredential(prompt.UserName, prompt.Password, false);
                        }
                        return result;
                    }
                }
                catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
                {
                    // No Windows credential dialog here (CredUI.dll is absent); use the own one.
                }
            }
            using (CredentialDialog dialog = new CredentialDialog(Title, Message, _showRememberCredential))
            {
                DialogResult result = dialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    SecureString password = new SecureString();
                    foreach (char c in dialog.PasswordText)
                    {
                        password.AppendChar(c);
                    }
                    SetCredential(dialog.UserNameText, password, dialog.Remember);
                }
                return result;
            }
        }

        private void SetCredential(string userName, SecureString password, bool remember)
        {
            UserName = userName;
            Password?.Dispose();
            Password = password?.Copy();
            Password?.MakeReadOnly();
            RememberCredential = remember;
        }

        /// <summary>
        /// Asks for a credential to connect to <paramref name="system"/>; null when the user cancels.
        /// </summary>
        public static NetworkCredential ShowDialog(IWin32Window owner, PISystem system, bool previousAttemptFailed)
        {
            string name = system?.Name ?? string.Empty;
            string message = AFSupport.FormatString(previousAttemptFailed ? Resources.MSG_CREDPROMPT_FAILEDMESSAGE : Resources.MSG_CREDPROMPT_MESSAGE, name);
            using (AFPromptForCredential prompt = new AFPromptForCredential(AFSupport.FormatString(Resources.MSG_CREDPROMPT_TITLE, name), message, false, false) { TargetName = system?.ConnectionInfo?.Host })
            {
                return prompt.ShowDialog(owner) == DialogResult.OK ? prompt.ToNetworkCredential() : null;
            }
        }

        /// <summary>
        /// Asks for a credential to connect to <paramref name="server"/> with
        /// <paramref name="authenticationMode"/>: a PI user when only
        /// <paramref name="allowPIUser"/> is set, a Windows user when only
        /// <paramref name="allowWindowsUser"/> is set. Null when the user cancels.
        /// </summary>
        public static NetworkCredential ShowDialog(IWin32Window owner, PIServer server, ref PIAuthenticationMode authenticationMode, bool allowPIUser, bool allowWindowsUser, bool previousAttemptFailed)
        {
            string name = server?.Name ?? string.Empty;
            if (allowPIUser && !allowWindowsUser)
            {
                authenticationMode = PIAuthenticationMode.PIUserAuthentication;
            }
            else if (allowWindowsUser && !allowPIUser)
            {
                authenticationMode = PIAuthenticationMode.WindowsAuthentication;
            }
            else if (!allowPIUser && !allowWindowsUser)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Resources.MSG_CREDPROMPT_PISERVER_NODEFAULTUSER_FAILEDMESSAGE, name));
            }

            string format;
            if (authenticationMode == PIAuthenticationMode.PIUserAuthentication)
            {
                format = previousAttemptFailed ? Resources.MSG_CREDPROMPT_PISERVER_PIUSER_FAILEDMESSAGE : Resources.MSG_CREDPROMPT_PISERVER_PIUSER_MESSAGE;
            }
            else if (allowPIUser)
            {
                format = previousAttemptFailed ? Resources.MSG_CREDPROMPT_PISERVER_FAILEDMESSAGE : Resources.MSG_CREDPROMPT_PISERVER_MESSAGE;
            }
            else
            {
                format = previousAttemptFailed ? Resources.MSG_CREDPROMPT_PISERVER_WINUSER_FAILEDMESSAGE : Resources.MSG_CREDPROMPT_PISERVER_WINUSER_MESSAGE;
            }

            bool generic = authenticationMode == PIAuthenticationMode.PIUserAuthentication;
            using (AFPromptForCredential prompt = new AFPromptForCredential(AFSupport.FormatString(Resources.MSG_CREDPROMPT_PISERVER_TITLE, name), AFSupport.FormatString(format, name), false, generic) { TargetName = name })
            {
                return prompt.ShowDialog(owner) == DialogResult.OK ? prompt.ToNetworkCredential() : null;
            }
        }

        /// <summary>
        /// The entered credential; a user name written "domain\user" gives the domain.
        /// </summary>
        private NetworkCredential ToNetworkCredential()
        {
            string user = UserName ?? string.Empty;
            int slash = user.IndexOf('\\');
            return slash > 0
                ? new NetworkCredential(user.Substring(slash + 1), Password, user.Substring(0, slash))
                : new NetworkCredential(user, Password);
        }

        /// <summary>
        /// Keeps the credential for <paramref name="host"/> in the user's Windows credential store,
        /// where Windows uses it for later connections to that host. Where that store does not
        /// exist (not on Windows), nothing is kept.
        /// </summary>
        public static void SaveCredential(string host, string userName, SecureString password)
        {
            if (string.IsNullOrEmpty(host))
            {
                throw new ArgumentNullException(nameof(host));
            }
            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentNullException(nameof(userName));
            }
            IntPtr secret = password == null ? IntPtr.Zero : Marshal.SecureStringToCoTaskMemUnicode(password);
            try
            {
                NativeMethods.CREDENTIAL credential = new NativeMethods.CREDENTIAL
                {
                    Type = NativeMethods.CRED_TYPE_DOMAIN_PASSWORD,
                    TargetName = host,
                    CredentialBlobSize = password == null ? 0 : password.Length * 2,
                    CredentialBlob = secret,
                    Persist = NativeMethods.CRED_PERSIST_LOCAL_MACHINE,
                    UserName = userName,
                };
                if (!NativeMethods.CredWrite(ref credential, 0))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                // No Windows credential store here.
            }
            finally
            {
                if (secret != IntPtr.Zero)
                {
                    Marshal.ZeroFreeCoTaskMemUnicode(secret);
                }
            }
        }

        /// <summary>
        /// Drops the password entered.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                _isDisposed = true;
                Password?.Dispose();
                Password = null;
            }
        }

        private static class NativeMethods
        {
            internal const int CRED_TYPE_DOMAIN_PASSWORD = 2;
            internal const int CRED_PERSIST_LOCAL_MACHINE = 2;

            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            internal struct CREDENTIAL
            {
                public int Flags;
                public int Type;
                public string TargetName;
                public string Comment;
                public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
                public int CredentialBlobSize;
                public IntPtr CredentialBlob;
                public int Persist;
                public int AttributeCount;
                public IntPtr Attributes;
                public string TargetAlias;
                public string UserName;
            }

            [DllImport("advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
            internal static extern bool CredWrite(ref CREDENTIAL credential, int flags);
        }

        /// <summary>
        /// The prompt used where the Windows credential dialog does not exist, or when the user
        /// may ask to remember the credential.
        /// </summary>
        private sealed class CredentialDialog : Form
        {
            private readonly TextBox _userName = new TextBox();
            private readonly TextBox _password = new TextBox { UseSystemPasswordChar = true };
            private readonly CheckBox _remember = new CheckBox { AutoSize = true };

            internal CredentialDialog(string title, string message, bool showRemember)
            {
                Text = title ?? string.Empty;
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MaximizeBox = false;
                MinimizeBox = false;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.CenterParent;
                ClientSize = new Size(360, 200);

                PictureBox banner = new PictureBox { Dock = DockStyle.Top, Height = 40, SizeMode = PictureBoxSizeMode.StretchImage, Image = Resources.LoginBanner };
                PictureBox key = new PictureBox { Location = new Point(12, 52), Size = new Size(24, 24), Image = Resources.Key24 };
                Label text = new Label { Location = new Point(44, 50), Size = new Size(304, 40), Text = message ?? string.Empty };
                Label userLabel = new Label { Location = new Point(12, 98), AutoSize = true, Text = "User name:" };
                Label passwordLabel = new Label { Location = new Point(12, 126), AutoSize = true, Text = "Password:" };
                _userName.SetBounds(110, 95, 238, 20);
                _password.SetBounds(110, 123, 238, 20);
                _remember.Location = new Point(110, 148);
                _remember.Text = "Remember my credentials";
                _remember.Visible = showRemember;
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(192, 170) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(273, 170) };
                AcceptButton = ok;
                CancelButton = cancel;
                Controls.AddRange(new Control[] { banner, key, text, userLabel, _userName, passwordLabel, _password, _remember, ok, cancel });
            }

            internal string UserNameText => _userName.Text;

            internal string PasswordText => _password.Text;

            internal bool Remember => _remember.Visible && _remember.Checked;
        }
    }
}
