/*
 * A modal dialog that asks how tags copied between servers are to be handled and reports the
 * answer through DialogResult. The copy option is checked on load, so the OK button always has a
 * choice to report. Copy-as-is gives Ignore, replace gives OK, skip gives Abort, create gives
 * Retry, and the ABORT button gives Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Asks how tags copied between servers are to be handled.
	/// </summary>
	internal class AliasDSSelectDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button copyButton;
		private System.Windows.Forms.RadioButton copyOption;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton replaceOption;
		private System.Windows.Forms.RadioButton abortOption;
		private System.Windows.Forms.RadioButton createOption;
		private System.Windows.Forms.Button cancelButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AliasDSSelectDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				GC.SuppressFinalize(this);
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AliasDSSelectDialog));
			this.copyButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.copyOption = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.createOption = new System.Windows.Forms.RadioButton();
			this.abortOption = new System.Windows.Forms.RadioButton();
			this.replaceOption = new System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// copyButton
			// 
			this.copyButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.copyButton.DialogResult = System.Windows.Forms.DialogResult.Ignore;
			this.copyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.copyButton.Location = new System.Drawing.Point(168, 184);
			this.copyButton.Name = "copyButton";
			this.copyButton.Size = new System.Drawing.Size(72, 24);
			this.copyButton.TabIndex = 0;
			this.copyButton.Text = "OK";
			this.copyButton.Click += new System.EventHandler(this.copyButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(256, 184);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(72, 24);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "ABORT";
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(40, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(296, 32);
			this.label1.TabIndex = 10;
			this.label1.Tag = "";
			this.label1.Text = "You are copying tags between servers. How do you want them to be copied?";
			// 
			// copyOption
			// 
			this.copyOption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.copyOption.Location = new System.Drawing.Point(8, 16);
			this.copyOption.Name = "copyOption";
			this.copyOption.Size = new System.Drawing.Size(272, 24);
			this.copyOption.TabIndex = 1;
			this.copyOption.Text = "Copy as they are.";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.createOption);
			this.groupBox1.Controls.Add(this.abortOption);
			this.groupBox1.Controls.Add(this.replaceOption);
			this.groupBox1.Controls.Add(this.copyOption);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox1.Location = new System.Drawing.Point(40, 40);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(288, 128);
			this.groupBox1.TabIndex = 10;
			this.groupBox1.TabStop = false;
			// 
			// createOption
			// 
			this.createOption.Enabled = false;
			this.createOption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.createOption.Location = new System.Drawing.Point(8, 96);
			this.createOption.Name = "createOption";
			this.createOption.Size = new System.Drawing.Size(272, 16);
			this.createOption.TabIndex = 4;
			this.createOption.Text = "Create the tag in the target server.";
			// 
			// abortOption
			// 
			this.abortOption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.abortOption.Location = new System.Drawing.Point(8, 64);
			this.abortOption.Name = "abortOption";
			this.abortOption.Size = new System.Drawing.Size(272, 32);
			this.abortOption.TabIndex = 3;
			this.abortOption.Text = "Do not create an alias if the tag doesn\'t exist in the target server.";
			// 
			// replaceOption
			// 
			this.replaceOption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.replaceOption.Location = new System.Drawing.Point(8, 40);
			this.replaceOption.Name = "replaceOption";
			this.replaceOption.Size = new System.Drawing.Size(272, 24);
			this.replaceOption.TabIndex = 2;
			this.replaceOption.Text = "Replace if the tag exist in the target server.";
			// 
			// AliasDSSelectDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(370, 216);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.copyButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AliasDSSelectDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Confirm Tag/Point Replace";
			this.Load += new System.EventHandler(this.FileOpDialog_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Checks the copy option on load. If none were checked, OK would still close the dialog
		/// with the button's Ignore result.
		/// </summary>
		private void FileOpDialog_Load(object sender, System.EventArgs e)
		{
			copyOption.Checked = true;
		}

		/// <summary>
		/// The button's own DialogResult of Ignore is set before this handler runs. So copy-as-is
		/// keeps Ignore, and the other options overwrite it. createOption starts out disabled.
		/// </summary>
		private void copyButton_Click(object sender, System.EventArgs e)
		{
		
			//	We want our parent to close with the approriate error
			//
			if (this.replaceOption.Checked)
			{
				this.DialogResult = DialogResult.OK;
			}
			else if (this.abortOption.Checked)
			{
				this.DialogResult = DialogResult.Abort;
			}
			else if (this.createOption.Checked)
			{
				this.DialogResult = DialogResult.Retry;
			}
		}
	}
}
