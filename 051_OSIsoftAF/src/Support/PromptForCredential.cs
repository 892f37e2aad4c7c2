/*
 * Shows the native Windows credential dialog and turns its result into a user name and a
 * SecureString password. Set Title, Message and TargetName before calling ShowDialog, which passes
 * them to CredUIPromptForCredentialsW and maps its return code: success fills UserName and
 * Password and gives OK, ERROR_CANCELLED gives Cancel, and any other code throws. Dispose releases
 * the SecureString, while the finalizer only marks the instance disposed.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Security;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Collects a user name and password through the native Windows credential dialog.
    /// </summary>
    internal sealed class PromptForCredential : IDisposable
    {
        /// <summary>
        /// Set by CleanUp on its first run so that later calls from Dispose or the finalizer do
        /// nothing.
        /// </summary>
        bool isDisposed;

        #region Native Win32 Bits
        [SecurityCritical]
        static class NativeMethods
        {
            #region Nested Types

            /// <summary>
            /// Sequential layout keeps the field order the native call expects, and cbSize must
            /// hold the marshaled size of this struct, which ShowDialog sets before the call.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
            public struct CREDUI_INFO
            {
                public int cbSize;
                public IntPtr hwndParent;
                public string pszMessageText;
                public string pszCaptionText;
                public IntPtr hbmBanner;
            }

            /// <summary>
            /// Bit flags combined with |; for example, DoNotPersist | ExcludeCertificates |
            /// ExpectConfirmation is 0x2 | 0x8 | 0x20000 = 0x2000A.
            /// </summary>
            [Flags]
            internal enum CredUIFlags
            {
                None = 0,
                IncorrectPassword = 0x1,
                DoNotPersist = 0x2,
                RequestAdministrator = 0x4,
                ExcludeCertificates = 0x8,
                RequireCertificate = 0x10,
                ShowSaveCheckBox = 0x40,
                AlwaysShowUI = 0x80,
                RequireSmartcard = 0x100,
                PasswordOnlyOk = 0x200,
                ValidateUserName = 0x400,
                CompleteUserName = 0x800,
                Persist = 0x1000,
                ServerCredential = 0x4000,
                ExpectConfirmation = 0x20000,
                GenericCredentials = 0x40000,
                UserNameTargetCredentials = 0x80000,
                KeepUserName = 0x100000
            }

            /// <summary>
            /// These are Win32 error numbers returned by the dialog call; ShowDialog handles only
            /// NO_ERROR and ERROR_CANCELLED by name.
            /// </summary>
            internal enum CredUIReturnCodes
            {
                NO_ERROR = 0,
                ERROR_INVALID_PARAMETER = 87,
                ERROR_INSUFFICIENT_BUFFER = 122,
                ERROR_INVALID_FLAGS = 1004,
                ERROR_NOT_FOUND = 1168,
                ERROR_CANCELLED = 1223,
                ERROR_NO_SUCH_LOGON_SESSION = 1312,
                ERROR_INVALID_ACCOUNT_NAME = 1315
            }
            #endregion
            /// <summary>
            /// Maximum lengths passed to the native call as the sizes of the user name and password
            /// buffers.
            /// </summary>
            public const int CRED_MAX_USERNAME_LENGTH = 513;
            public const int CREDUI_MAX_USERNAME_LENGTH = 513;
            public const int CREDUI_MAX_PASSWORD_LENGTH = 256;

            /// <summary>
            /// Binds the Unicode entry point explicitly; the two StringBuilder arguments are
            /// buffers the dialog writes the entered text into, and pfSave is marshaled as a Win32
            /// BOOL.
            /// </summary>
            [DllImport("CredUI.dll", EntryPoint = "CredUIPromptForCredentialsW", ExactSpelling = true, CharSet = CharSet.Unicode)]
            public static extern CredUIReturnCodes CredUIPromptForCredentials(ref
                CREDUI_INFO creditUR, string targetName, IntPtr reserved, int iError,
                StringBuilder userName, int maxUserName, StringBuilder
                password, int maxPassword, [MarshalAs(UnmanagedType.Bool)]
                    ref bool pfSave, CredUIFlags flags);
        }
        #endregion
        [SecurityCritical]
        public DialogResult ShowDialog(
            IWin32Window owner = null,
            bool genericCredentials = false)
        {
            // Base flags for every call; GenericCredentials is added only when the caller asks for
            // it.
            NativeMethods.CredUIFlags flags = NativeMethods.CredUIFlags.DoNotPersist | NativeMethods.CredUIFlags.ExcludeCertificates | NativeMethods.CredUIFlags.ExpectConfirmation;
            if (genericCredentials)
            {
                flags |= NativeMethods.CredUIFlags.GenericCredentials;
            }

            // Each buffer's capacity equals the maximum length later passed for it, so the sizes
            // given to the dialog match the buffers.
            StringBuilder username = new StringBuilder(string.Empty, NativeMethods.CREDUI_MAX_USERNAME_LENGTH);
            StringBuilder password = new StringBuilder(string.Empty, NativeMethods.CREDUI_MAX_PASSWORD_LENGTH);
            NativeMethods.CREDUI_INFO info = new NativeMethods.CREDUI_INFO
            {
                hwndParent = owner != null ? owner.Handle : System.IntPtr.Zero,
                hbmBanner = System.IntPtr.Zero,
                pszCaptionText = this.Title,
                pszMessageText = this.Message

            };
            // Must run after the struct is filled in and before the native call, since the dialog
            // reads cbSize from the struct.
            info.cbSize = Marshal.SizeOf(info);
            bool save = false;
            // An iError of 0 shows no previous error in the dialog; save starts false and is not
            // read afterwards.
            NativeMethods.CredUIReturnCodes returnCode = NativeMethods.CredUIPromptForCredentials(ref info, TargetName,
                        IntPtr.Zero, 0, username, NativeMethods.CRED_MAX_USERNAME_LENGTH, password,
                        NativeMethods.CREDUI_MAX_PASSWORD_LENGTH, ref
                        save, flags);

            DialogResult result;
            switch (returnCode)
            {
                case NativeMethods.CredUIReturnCodes.NO_ERROR:
                    this.UserName = username.ToString();
                    // On a repeated call the existing SecureString is cleared rather than
                    // replaced, so characters from an earlier password are not kept.
                    if (this.Password != null)
                    {
                        this.Password.Clear();
                    }
                    else
                    {
                        this.Password = new SecureString();
                    }
                    // SecureString is filled one character at a time through AppendChar.
                    char[] pass = password.ToString().ToCharArray();
                    foreach (char c in pass)
                    {
                        this.Password.AppendChar(c);
                    }
                    result = DialogResult.OK;
                    break;
                case NativeMethods.CredUIReturnCodes.ERROR_CANCELLED:
                    result = DialogResult.Cancel;
                    break;
                default:
                    // Any other code, for example ERROR_INVALID_FLAGS (1004), surfaces as a
                    // Win32Exception carrying that number.
                    throw new Win32Exception((int)returnCode);
            }
            return result;
        }
        #region public fields
        public string Title { get; set; }
        public string Message { get; set; }
        public string TargetName { get; set; }
        public string UserName { get; private set; }
        public SecureString Password { get; private set; }
        #endregion
        #region IDisposable and Finalizer Support
        /// <summary>
        /// Passes false so the finalizer does not touch the Password object.
        /// </summary>
        ~PromptForCredential()
        {
            CleanUp(false);
        }

        public void Dispose()
        {
            CleanUp(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true the SecureString is disposed and Password set to null; with false
        /// only the flag is set.
        /// </summary>
        private void CleanUp(bool disposing)
        {
            if (isDisposed == false)
            {
                isDisposed = true; // mark as disposed.

                if (disposing)
                {
                    // release the password
                    IDisposable d = this.Password as IDisposable;
                    if (null != d)
                    {
                        d.Dispose();
                        this.Password = null;
                    }
                }
            }
        }
        #endregion
    }
}
