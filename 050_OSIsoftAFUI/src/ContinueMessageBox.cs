using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// A message box with Continue and Cancel buttons and an optional checkbox. Text set through
	/// the properties is stored, and takes effect only when Load copies it into the controls.
	/// </summary>
	internal class ContinueMessageBox : AFMessageBoxBase
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;
		private Button btnContinue;
		private Button btnCancel;
		
		private Panel panelIcon;
		private TextBox txtMessage;
		private CheckBox chkContinueMessage;

		/// <summary>
		/// Stores the continue checkbox text.
		/// </summary>
		protected string mContinueMessage = String.Empty;

		/// <summary>
		/// Stores the button string 
		/// </summary>
		protected string mContinueButtonText = String.Empty;
		protected string mCancelButtonText = String.Empty;

		/// <summary>
		/// Used to track the distance of between the continue and cancel buttons as designed
		/// </summary>
		protected int mButtonDividerDistance;

		/// <summary>
		/// Stores whether the continue checkbox is shown or not.
		/// </summary>
		private Boolean mCheckContinueMessage = true;

		public ContinueMessageBox():base()
		{
			InitializeComponent();
			// The designer texts become the defaults, so the properties return them until
			// overridden.
			mMessage = txtMessage.Text;
			mContinueMessage = chkContinueMessage.Text;
			mContinueButtonText = btnContinue.Text;			
			mCancelButtonText = btnCancel.Text;
			// The designed gap between the two buttons. It is reused as the outer margin on each
			// side in DoLayout.
			mButtonDividerDistance = btnCancel.Left - btnContinue.Right;
		}

		#region Properties

		[Browsable(true), Bindable(true), DefaultValue(true),
		Description("Shows or hides the continue checkbox."),
		Category("AF")]
		public bool ShowContinueCheckBox
		{
			get { return mCheckContinueMessage; }
			set 
			{ 
				mCheckContinueMessage = value;
				chkContinueMessage.Visible = value;
			}
		}
		/// <summary>
		/// Sets and gets the text of the continue checkbox
		/// </summary>
		[Browsable(true), Bindable(true), DefaultValue(""), 
		Description("Sets or gets the continue checkbox text."), 
		Category("AF"), 
		Localizable(true)]
		public string ContinueCheckBoxText
		{
			get { return mContinueMessage; }
			set { mContinueMessage = value; }
		}

		/// <summary>
		/// Sets and gets whether the continue checkbox is checked
		/// </summary>
		[Browsable(false), Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ContinueCheckBoxChecked
		{
			get { return chkContinueMessage.Checked; }
			set { chkContinueMessage.Checked = value; }
		}

		/// <summary>
		/// Sets and gets the text of the continue button
		/// </summary>
		[Browsable(true), Bindable(true), DefaultValue(""), 
		Description("Sets or gets the continue button text."), 
		Category("AF"), 
		Localizable(true)]
		public string ContinueButtonText
		{
			get { return mContinueButtonText; }
			set { mContinueButtonText = value; }
		}

		[Browsable(true), Bindable(true), DefaultValue(""), 
		Description("Sets or gets the cancel button text."), 
		Category("AF"), 
		Localizable(true)]
		public string CancelButtonText
		{
			get { return mCancelButtonText; }
			set { mCancelButtonText = value; }
		}
		#endregion

		/// <summary>
		/// Grows only when the message is wider than the form. Width is message width plus
		/// borderSpace, capped at the work area. Height grows by the change in message height,
		/// capped at the work area bottom. Example: Height 200, message 120, old 80 gives 240.
		/// </summary>
		protected Size GetNewSize(Rectangle workArea,
			Size newMessageSize, int borderSpace, int oldMessageHeight)
		{
			Size newSize = this.Size;
			//Compute new width
			if (newMessageSize.Width > this.Width) 
			{
				long newWidth = newMessageSize.Width + borderSpace;
				//Specify width to the width of the work area if required
				if (newWidth > workArea.Width)
					newWidth = workArea.Width;
				//Specify height as the heigh for the new message box size + the change in the call message box height
				long newHeight = this.Height + newMessageSize.Height - oldMessageHeight;
				//Specify height to the height of the work area if required
				if (newHeight + this.Location.Y > workArea.Bottom)
					newHeight = workArea.Bottom - Location.Y;
				
				newSize = new Size((int)newWidth, (int)newHeight);
			}
			return newSize;
		}

		protected override void DoLayout()
		{
			base.DoLayout();
			Graphics g = this.CreateGraphics ();
			try
			{
				//Layout continue and cancel buttons
				Size preferredSize = this.btnContinue.PreferredSize;
				this.CalculateTextLayout(this.txtMessage, preferredSize);
				Rectangle workArea = Screen.GetWorkingArea(this.RectangleToScreen (this.ClientRectangle));
				Size preferredSize1 = btnCancel.PreferredSize;
				int buttonWidth = Math.Max(preferredSize.Width, preferredSize1.Width);
				// Needed width is three gaps plus two equal buttons. Example: gap 10, buttons 90
				// gives 210.
				long buttonDividerDistance = 3 * mButtonDividerDistance + 2*buttonWidth;
				if (buttonDividerDistance > this.Width)
				{
					if (buttonDividerDistance > workArea.Width)
						//Buttons are too long for the current message box: size the message box appropriately
						buttonDividerDistance = workArea.Width;
					//Compute new button width
					buttonWidth = (int)(buttonDividerDistance - 3 * mButtonDividerDistance)/2;
					//Size the message box
					this.Size= new Size((int)buttonDividerDistance, this.Height);
					//Move the message box to the center of its parent
					this.CenterToParent();
				}
				//Size the buttons appropriately
				this.btnCancel.Width = buttonWidth;
				this.btnContinue.Width = buttonWidth;
				//Place the buttons
				this.btnCancel.Left = Math.Max(0,(this.ClientSize.Width + this.mButtonDividerDistance)/2);
				this.btnContinue.Left = Math.Max(0,this.btnCancel.Left - this.mButtonDividerDistance - buttonWidth);
			}
			catch (Exception)
			{
				// A failure leaves the layout as far as it got.
				return;
			}
			finally 
			{
				if (g != null)
				{
					g.Dispose();
					g = null;
				}
			}
		}

		/// <summary>
		/// Processes Command Key
		/// </summary>
		/// <param name="msg">message object.</param>
		/// <param name="keyData">Key data.</param>
		/// <returns>Returns command key</returns>
		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) 
		{
			bool handled = false;
			try 
			{
				// The Copy shortcut copies the message text. If this fails, the key goes to normal
				// processing.
				if (AFMenu.KeyToCommand(keyData, true) == AFMenu.MenuCommand.Copy) 
				{
					handled = true;
					ClipboardHelper.SetSimpleClipboard(this.txtMessage.Text);
				}
			}
			catch (Exception)
			{}
			if (handled) 
				return true;
			handled = base.ProcessCmdKey (ref msg, keyData);
			return handled;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			// The icon is drawn over panelIcon's bounds; the panel itself is transparent.
			if (this.mIconImage != null)
				e.Graphics.DrawIcon(this.mIconImage, new Rectangle(this.panelIcon.Location, this.panelIcon.Size));
		}
			
		private void btnContinue_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void ContinueMessageBox_Load(object sender, System.EventArgs e)
		{
			// Texts are applied before DoLayout so the buttons are measured with their final
			// strings.
			this.txtMessage.Text = this.mMessage;
			this.chkContinueMessage.Text = this.mContinueMessage;
			this.btnContinue.Text = this.mContinueButtonText;
			this.btnCancel.Text = this.mCancelButtonText;
			this.DoLayout();
			
			// Set focus to the "Continue checkbox"
			if (this.chkContinueMessage.Visible == true)
				this.chkContinueMessage.Focus();
			else
				this.btnContinue.Focus();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContinueMessageBox));
			this.panelIcon = new System.Windows.Forms.Panel();
			this.txtMessage = new System.Windows.Forms.TextBox();
			this.chkContinueMessage = new System.Windows.Forms.CheckBox();
			this.btnContinue = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// panelIcon
			// 
			this.panelIcon.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.panelIcon, "panelIcon");
			this.panelIcon.Name = "panelIcon";
			// 
			// txtMessage
			// 
			resources.ApplyResources(this.txtMessage, "txtMessage");
			this.txtMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtMessage.Name = "txtMessage";
			this.txtMessage.ReadOnly = true;
			// 
			// chkContinueMessage
			// 
			resources.ApplyResources(this.chkContinueMessage, "chkContinueMessage");
			this.chkContinueMessage.Name = "chkContinueMessage";
			this.chkContinueMessage.UseVisualStyleBackColor = true;
			// 
			// btnContinue
			// 
			resources.ApplyResources(this.btnContinue, "btnContinue");
			this.btnContinue.Name = "btnContinue";
			this.btnContinue.UseVisualStyleBackColor = true;
			this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// ContinueMessageBox
			// 
			this.AcceptButton = this.btnContinue;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnContinue);
			this.Controls.Add(this.chkContinueMessage);
			this.Controls.Add(this.txtMessage);
			this.Controls.Add(this.panelIcon);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ContinueMessageBox";
			this.SaveWindowState = false;
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Load += new System.EventHandler(this.ContinueMessageBox_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
