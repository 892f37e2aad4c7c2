using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// A password box: what is typed is kept in a SecureString, which the login and service
    /// dialogs hand on as bytes or characters when they connect or configure.
    /// </summary>
    public class SecureTextBox : TextBox
    {
        private SecureString secureText = new SecureString();
        private bool editedByUser;
        private bool resetting;

        /// <summary>The typed password.</summary>
        public SecureString SecureText
        {
            get { return secureText; }
            set
            {
                secureText = value ?? new SecureString();
                resetting = true;
                Text = Plain(secureText);
                resetting = false;
            }
        }

        /// <summary>True once the user has typed since the box was last reset.</summary>
        public bool EditedByUser
        {
            get { return editedByUser; }
        }

        /// <summary>The password as its characters.</summary>
        public string CharacterData
        {
            get { return Plain(secureText); }
        }

        /// <summary>Empties the box; it counts as not edited until the user types again.</summary>
        public void ResetPassword()
        {
            resetting = true;
            Text = "";
            secureText = new SecureString();
            resetting = false;
            editedByUser = false;
        }

        /// <summary>The password as UTF-16 bytes; the caller clears them after use.</summary>
        public byte[] GetUnicodeBytes()
        {
            return Encoding.Unicode.GetBytes(Plain(secureText));
        }

        protected override void OnTextChanged(EventArgs e)
        {
            SecureString typed = new SecureString();
            foreach (char c in Text)
                typed.AppendChar(c);
            secureText = typed;
            if (!resetting)
                editedByUser = true;
            base.OnTextChanged(e);
        }

        private static string Plain(SecureString value)
        {
            IntPtr bstr = Marshal.SecureStringToBSTR(value);
            try
            {
                return Marshal.PtrToStringBSTR(bstr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(bstr);
            }
        }
    }
}
