/*
 * Modal form that collects a user name and password and opens a connection to a PI server or to
 * one member of a collective. Callers set PIServer, and optionally MemberServer and UserName,
 * before showing it; Load fills in the default server and its default user where these are
 * missing. OK closes any existing connection and builds a "UID=...;PWD=" string. It then opens
 * either the server, through Open_s with a byte array, or the member, through the collective's
 * MemberOpen. On success it sets DialogResult, which closes the form. The Help button opens
 * pisdk.chm under the PIHOME folder read from pipc.ini.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security;
using System.Text;
using OSIsoft.PISDKControls.Properties;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// Simple login dialog for connecting to a PI server.
    /// </summary>
    public class PILoginDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Server to log in to; Load uses the SDK default server when this is still null.
        /// </summary>
        private PISDK.Server piServer;
        /// <summary>
        /// When set, OK opens this member through the collective interface instead of opening the
        /// server.
        /// </summary>
        private PISDK.CollectiveMember collMember;
        private string userName;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.TextBox txtServer;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.Label lblPWD;
        private System.Windows.Forms.Label lblServer;
        private System.Windows.Forms.HelpProvider f1HelpProvider;
        private SecureTextBox txtPWD;

        /// <summary>
        /// Win32 INI reader, used by the help handler to find PIHOME.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
        public static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

       /// <summary>
       /// Brings up a dialog box to obtain the username and password of a PI Server/Collective 
       /// </summary>
        public PILoginDialog()
        {
            this.InitializeComponent();
            // OK stays disabled until a non-null PIServer is assigned.
            this.okButton.Enabled = false;
            try
            {
                // If the help file lookup fails, it is ignored and F1 help has no namespace.
                this.f1HelpProvider.HelpNamespace = Utility.getHelpFile();
            }
            catch (System.Exception ) { }

        }

        /// <summary>
        /// PI Server object
        /// </summary>
        public PISDK.Server PIServer
        {
            get
            {
                return this.piServer;
            }
            set
            {
                // Assigning null leaves the server text and the OK button as they were.
                this.piServer = value;
                if (this.piServer != null)
                {
                    this.txtServer.Text = this.piServer.Name;
                    this.okButton.Enabled = true;
               }
            }
        }
        /// <summary>
        /// Username 
        /// </summary>
        public String UserName
        {
            get
            {
                return this.userName;
            }
            set
            {
                // Setting a user name clears the password box, so a password typed earlier is not
                // sent with another user.
                this.userName = value;
                this.txtUserName.Text = value;
                this.txtPWD.Text = "";
            }
        }

        /// <summary>
        /// Collective Member server object
        /// </summary>
        public PISDK.CollectiveMember MemberServer
        {
            get
            {
                return this.collMember;
            }
            set
            {
                this.collMember = value;
                if (collMember != null)
                {
                    this.txtServer.Text = collMember.Name;
                }
            }
        }


        private void okButton_Click(object sender, EventArgs e)
        {
            // An open connection is closed first; if it is still connected afterwards, the login
            // stops with an error.
            if (this.piServer.Connected)
                    this.piServer.Close();

            if (this.piServer.Connected)
            {
                 MessageBox.Show(this, Resources.SRV_LOGIN_FAIL, Resources.SRV_LOGIN_TITLE,
               MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
            }
 
          
            // The cursor is restored after both success and failure, because the catch does not
            // rethrow.
            Cursor savCurs = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            StringBuilder StrBldr = new StringBuilder();

            // Common prefix; each branch appends the password in the form its call takes.
            StrBldr.Append("UID=");
            StrBldr.Append(this.txtUserName.Text);
            StrBldr.Append(";PWD=");

            try
            {
                if (this.MemberServer == null)
                {
                    PISDK.IServerConnect isrvr = (PISDK.IServerConnect)(this.piServer);
                    // UTF-16 bytes of the prefix followed by the password bytes. For example,
                    // "UID=x;PWD=" is 10 characters, giving 20 bytes; a 2-character password adds
                    // 4 bytes, so combined holds 24 bytes.
                    Array v = Encoding.Unicode.GetBytes(StrBldr.ToString()); // Cannot clear up.  Will clear below
                    Array q = this.txtPWD.GetUnicodeBytes();   // Must clear up
                    Array combined = new byte[v.Length + q.Length];
                    
                    System.Array.Copy(v, combined, v.Length);
                    System.Array.Copy(q, 0, combined, v.Length, q.Length);

                    // Clear out password ASAP
                    Array.Clear(q, 0, q.Length);
   
                    isrvr.Open_s(ref combined);

                    // The combined buffer is zeroed once Open_s returns.
                    Array.Clear(combined, 0, combined.Length);
                }
                else
                {
                    // The member path passes the password as part of a plain string.
                    StrBldr.Append(this.txtPWD.CharacterData);
                    string conStr = StrBldr.ToString();
                    PISDK.IPICollective ipc =(PISDK.IPICollective)(this.piServer);
                    ipc.MemberOpen(this.MemberServer, conStr);
                }
                // Reached only if the open did not throw; a failure shows a message and keeps the
                // dialog open.
                this.DialogResult = DialogResult.OK;

            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format(CultureInfo.CurrentCulture, Resources.SRV_CXN_ERR,
                     ex.Message), Resources.SRV_LOGIN_TITLE, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            Cursor.Current = savCurs;
        }

        private void txtPWD_KeyDown(object sender, KeyEventArgs e)
        {
            // Attached to txtUserName's KeyDown: Enter submits once a user name is present.
            if (e.KeyCode == Keys.Return && !String.IsNullOrEmpty(this.txtUserName.Text))
            {
                okButton_Click(sender, e);
            }
        }

        private void PILoginDialog_Load(object sender, EventArgs e)
        {
            PISDK.PISDKClass sdk = new PISDK.PISDKClass();

            if (this.piServer == null)
                this.PIServer = sdk.Servers.DefaultServer;

            // Going through the UserName property also clears the password box.
            if (String.IsNullOrEmpty(this.userName))
                this.UserName = this.piServer.DefaultUser;
        }

        private void PILoginDialog_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {       
            StringBuilder fileName = new StringBuilder(500);
            string path = null;
            int ret;
            try
            {
                // Reads PIHOME from the PIPC section of pipc.ini; ret is the number of characters
                // copied, and 0 means nothing was found.
                ret = GetPrivateProfileString("PIPC", "PIHOME", "c:\\program files\\pipc",
                                                     fileName, fileName.Capacity, "pipc.ini");
                if (ret > 0)
                    path = fileName.ToString();

            }
            catch (System.Exception ) { }
         
            // Falls back to the fixed folder when the lookup failed or returned nothing.
            if (String.IsNullOrEmpty(path))
                path = @"c:\program files\pipc";

            String fileLoc = path + @"\help\pisdk.chm";
            // Launches hh.exe on the help file without waiting for it to exit.
            Microsoft.VisualBasic.Interaction.Shell("hh.exe \"" + fileLoc + "\"", Microsoft.VisualBasic.AppWinStyle.NormalFocus, false, -1);
           
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PILoginDialog));
            System.Security.SecureString secureString1 = new System.Security.SecureString();
            this.cancelButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.txtServer = new System.Windows.Forms.TextBox();
            this.lblUsername = new System.Windows.Forms.Label();
            this.lblPWD = new System.Windows.Forms.Label();
            this.lblServer = new System.Windows.Forms.Label();
            this.f1HelpProvider = new System.Windows.Forms.HelpProvider();
            this.txtPWD = new SecureTextBox();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.f1HelpProvider.SetShowHelp(this.cancelButton, ((bool)(resources.GetObject("cancelButton.ShowHelp"))));
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.f1HelpProvider.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
            // 
            // txtUserName
            // 
            resources.ApplyResources(this.txtUserName, "txtUserName");
            this.txtUserName.Name = "txtUserName";
            this.f1HelpProvider.SetShowHelp(this.txtUserName, ((bool)(resources.GetObject("txtUserName.ShowHelp"))));
            this.txtUserName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPWD_KeyDown);
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.f1HelpProvider.SetShowHelp(this.okButton, ((bool)(resources.GetObject("okButton.ShowHelp"))));
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // txtServer
            // 
            resources.ApplyResources(this.txtServer, "txtServer");
            this.txtServer.Name = "txtServer";
            this.txtServer.ReadOnly = true;
            this.f1HelpProvider.SetShowHelp(this.txtServer, ((bool)(resources.GetObject("txtServer.ShowHelp"))));
            this.txtServer.TabStop = false;
            // 
            // lblUsername
            // 
            resources.ApplyResources(this.lblUsername, "lblUsername");
            this.lblUsername.Name = "lblUsername";
            this.f1HelpProvider.SetShowHelp(this.lblUsername, ((bool)(resources.GetObject("lblUsername.ShowHelp"))));
            // 
            // lblPWD
            // 
            resources.ApplyResources(this.lblPWD, "lblPWD");
            this.lblPWD.Name = "lblPWD";
            this.f1HelpProvider.SetShowHelp(this.lblPWD, ((bool)(resources.GetObject("lblPWD.ShowHelp"))));
            // 
            // lblServer
            // 
            resources.ApplyResources(this.lblServer, "lblServer");
            this.lblServer.Name = "lblServer";
            this.f1HelpProvider.SetShowHelp(this.lblServer, ((bool)(resources.GetObject("lblServer.ShowHelp"))));
            // 
            // txtPWD
            // 
            resources.ApplyResources(this.txtPWD, "txtPWD");
            this.txtPWD.Name = "txtPWD";
            this.txtPWD.SecureText = secureString1;
            this.f1HelpProvider.SetShowHelp(this.txtPWD, ((bool)(resources.GetObject("txtPWD.ShowHelp"))));
            this.txtPWD.UseSystemPasswordChar = true;
            // 
            // PILoginDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.txtPWD);
            this.Controls.Add(this.lblServer);
            this.Controls.Add(this.lblPWD);
            this.Controls.Add(this.lblUsername);
            this.Controls.Add(this.txtServer);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cancelButton);
            this.HelpButton = true;
            this.f1HelpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PILoginDialog";
            this.f1HelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.PILoginDialog_Load);
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.PILoginDialog_HelpButtonClicked);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
