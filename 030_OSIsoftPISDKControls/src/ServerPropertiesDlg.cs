using System;
using System.Windows.Forms;

using PISDK;
using PISDKCommon;

namespace OSIsoft.PISDKControls
{
	/// <summary>
	/// Display a dialog to view server properties 
	/// </summary>
	/// <example>
	/// View the server properties
	/// <code>
	/// Dim Dlg As OSIsoft.PISDKControls.ServerPropertiesDlg
	/// Set Dlg = New OSIsoft.PISDKControls.ServerPropertiesDlg
	/// Dlg.PIServer = PISDK.Servers(1)  ' Source Server
	/// Dlg.ReadOnly = true
	/// Dlg.showDialog(Me) 
	/// </code>
	/// </example>"
	public partial class ServerPropertiesDlg : Form, ParentFormEvents
	{
		private string originalTitle;

		public ServerPropertiesDlg()
		{
			InitializeComponent();
			// Captured once so every PIServer assignment appends the server name to the designer
			// title instead of to the previous server's name.
			originalTitle = this.Text;
		}

		/// <summary>
		/// Get/Set the server to view
		/// </summary>s
		public PISDK.Server PIServer
		{
			get {return serverProperties1.PIServer;}
			set 
			{ 
				// The value must not be null, because the title is built from its Name.
				serverProperties1.PIServer = value;
				this.Text = originalTitle + serverProperties1.PIServer.Name;
			}
		}

		/// <summary>
		/// Get/Set read-only mode.  Since only authorized users are allowed to modify server properties, by default 
		/// this dialog box is set to read-only mode and you will need to set "ReadOnly" to False to allow user
		/// to modify the server properties
		/// </summary>
		public bool ReadOnly 
		{
			get {return serverProperties1.ReadOnly;}
			set {serverProperties1.ReadOnly = value;}
		}

		/// <summary>
		/// Lets the embedded properties control close this dialog and pass back its result.
		/// </summary>
		public void CloseParentForm (object sender, DialogResult dialogResult)
		{
			this.DialogResult = dialogResult;
			this.Close();
		}


		private void cancelButton_Click(object sender, EventArgs e)
		{
			// The prompt appears only when there are unsaved edits; answering No discards them.
			if (serverProperties1.IsDirty)
			{
				DialogResult dr = MessageBox.Show(this, PISDKControls.Properties.Resources.SAVE_CHANGES_TXT, PISDKControls.Properties.Resources.SAVE_CHANGES_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (dr == DialogResult.Yes)
					serverProperties1.SaveChanges();
			}
		}
	}
}
