/*
 * Base form for message-box dialogs. It holds the message text, title and standard icon, and it
 * sizes the dialog so the message fits within half the working area's width. It beeps according to
 * the chosen icon and copies the dialog's contents to the clipboard on the copy key. A derived
 * dialog passes its message text box and button size to CalculateTextLayout. That method measures
 * Message, grows the form by however much the text outgrows the box, clamps the result to the
 * working area and centers the form on its parent. DoLayout is the override point and by default
 * only plays the alert.
 */
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	internal class AFMessageBoxBase : AFFormBase
	{
		protected bool mUserPressedIgnore;

		protected bool mbPlayAlert;

		protected MessageBoxIcon mMessageBoxIcon;

		protected Icon mIconImage;

		protected string mMessage;

		[DefaultValue("")]
		[Bindable(true)]
		[Browsable(true)]
		[Category("AF")]
		[Description("Sets or gets the dialog title.")]
		[Localizable(true)]
		public virtual string Title
		{
			get
			{
				return Text;
			}
			set
			{
				// A null or empty title falls back to the error label, so the caption is never
				// blank.
				if (string.IsNullOrEmpty(value))
				{
					value = Resources.LABEL_Error;
				}
				Text = value;
			}
		}

		[DefaultValue(true)]
		[Bindable(true)]
		[Browsable(true)]
		[Category("AF")]
		[Description("Play or don't play the alert as the dialog is displayed.")]
		public bool PlayAlert
		{
			get
			{
				return mbPlayAlert;
			}
			set
			{
				mbPlayAlert = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public string Message
		{
			get
			{
				return mMessage;
			}
			set
			{
				mMessage = value;
			}
		}

		public AFMessageBoxBase()
			: base()
		{
			// These defaults match what SetStandardIcon(MessageBoxIcon.Hand) would set.
			mbPlayAlert = true;
			mMessageBoxIcon = MessageBoxIcon.Hand;
			mIconImage = SystemIcons.Error;
			mMessage = string.Empty;
		}

		/// <summary>
		/// The chosen value also becomes the beep type in PlayTheAlert. None clears the image, and
		/// any value outside the listed cases shows the error icon.
		/// </summary>
		public void SetStandardIcon(MessageBoxIcon icon)
		{
			mMessageBoxIcon = icon;
			switch (icon)
			{
			case MessageBoxIcon.Hand:
				mIconImage = SystemIcons.Error;
				break;
			case MessageBoxIcon.Question:
				mIconImage = SystemIcons.Question;
				break;
			case MessageBoxIcon.Exclamation:
				mIconImage = SystemIcons.Exclamation;
				break;
			case MessageBoxIcon.Asterisk:
				mIconImage = SystemIcons.Asterisk;
				break;
			case MessageBoxIcon.None:
				mIconImage = null;
				break;
			default:
				mIconImage = SystemIcons.Error;
				break;
			}
		}

		protected void CenterOnScreen(Rectangle workArea)
		{
			Location = DrawingHelper.CenterInRectangle(new Rectangle(Location, Size), workArea);
		}

		/// <summary>
		/// Outer height minus client height, which is the title bar plus the frame.
		/// </summary>
		protected int TitleHeight()
		{
			return Height - base.ClientSize.Height;
		}

		/// <summary>
		/// Only grows the form: each dimension grows by how much the new size exceeds the old,
		/// capped at the work area. Example: Width 400, old 300, new 500 gives 600; a 480-wide area
		/// caps it at 480.
		/// </summary>
		protected Size GetNewSize(Rectangle workArea, Size newMessageSize, Size oldMessageSize)
		{
			int width = Width;
			int height = Height;
			if (newMessageSize.Width > oldMessageSize.Width)
			{
				width = Width + newMessageSize.Width - oldMessageSize.Width;
				if (width > workArea.Width)
				{
					width = workArea.Width;
				}
			}
			if (newMessageSize.Height > oldMessageSize.Height)
			{
				height = Height + newMessageSize.Height - oldMessageSize.Height;
				if (height > workArea.Height)
				{
					height = workArea.Height;
				}
			}
			return new Size(width, height);
		}

		protected virtual Size CalculateTextLayout(TextBox textBox, Size buttonPreferredSize)
		{
			return CalculateTextLayout(textBox, buttonPreferredSize, includeButtonPreferredHeight: true);
		}

		protected virtual Size CalculateTextLayout(TextBox textBox, Size buttonPreferredSize, bool includeButtonPreferredHeight)
		{
			Graphics graphics = null;
			Size result = default(Size);
			try
			{
				graphics = CreateGraphics();
				// Everything in the form's width besides the text box is subtracted from the
				// layout width below, so the text wraps at the width the box can show.
				int horizontalChrome = Width - textBox.Width;
				Size textBoxSize = textBox.Size;
				// With no owner, a tiny rectangle at the cursor picks the screen under the mouse.
				Rectangle rectangle = new Rectangle(Control.MousePosition, new Size(2, 2));
				if (base.Owner != null)
				{
					rectangle = base.Owner.RectangleToScreen(base.Owner.ClientRectangle);
				}
				Rectangle workingArea = Screen.GetWorkingArea(rectangle);
				// Halving makes half the screen's working width the widest the dialog can get.
				workingArea.Width /= 2;
				// The unbounded height lets the text wrap to as many lines as it needs.
				Size layoutSize = new Size(workingArea.Width, int.MaxValue);
				layoutSize.Width -= horizontalChrome;
				Size textSize = DrawingHelper.MeasureNonRenderDisplayStringSize(graphics, Message, textBox.Font, layoutSize);
				if (textSize.Height > textBox.Font.Height)
				{
					// Multi-line text gets its extra height doubled: font height 15 and text
					// height 60 give 105.
					textSize.Height += textSize.Height - textBox.Font.Height;
				}
				result = GetNewSize(workingArea, textSize, textBoxSize);
				if (includeButtonPreferredHeight)
				{
					result.Height += buttonPreferredSize.Height / 2;
				}
				// The form never shrinks below its current size. The work-area caps after this
				// step take precedence.
				if (result.Width < Width)
				{
					result.Width = Width;
				}
				if (result.Height < Height)
				{
					result.Height = Height;
				}
				if (result.Width > workingArea.Width)
				{
					result.Width = workingArea.Width;
				}
				if (result.Height > workingArea.Height)
				{
					result.Height = workingArea.Height;
				}
				// Text taller than the dialog or the screen gets a vertical scroll bar.
				if (textSize.Height >= result.Height || textSize.Height >= workingArea.Height)
				{
					textBox.ScrollBars = ScrollBars.Vertical;
				}
				base.Size = result;
				// Pins the calculated size as the minimum, so the user cannot shrink the dialog
				// below it.
				base.MinimumSize = base.Size;
				CenterToParent();
			}
			finally
			{
				if (graphics != null)
				{
					graphics.Dispose();
					graphics = null;
				}
			}
			return result;
		}

		protected virtual void DoLayout()
		{
			PlayTheAlert();
		}

		protected void PlayTheAlert()
		{
			if (mbPlayAlert)
			{
				if (mMessageBoxIcon != 0)
				{
					User32.MessageBeep((uint)mMessageBoxIcon);
				}
				else
				{
					User32.MessageBeep(0u);
				}
			}
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			bool result = false;
			try
			{
				if (AFMenu.KeyToCommand(keyData, true) == AFMenu.MenuCommand.Copy)
				{
					result = true;
					StringBuilder stringBuilder = new StringBuilder();
					stringBuilder.AppendLine(NonTranslatable.LABEL_MessageBoxSeparator);
					if (!string.IsNullOrEmpty(Text))
					{
						stringBuilder.AppendLine(Text);
					}
					else
					{
						stringBuilder.AppendLine();
					}
					stringBuilder.AppendLine(NonTranslatable.LABEL_MessageBoxSeparator);
					stringBuilder.AppendLine(Message);
					stringBuilder.AppendLine(NonTranslatable.LABEL_MessageBoxSeparator);
					string buttonCaptions = string.Empty;
					foreach (object control in base.Controls)
					{
						Button button = control as Button;
						if (button != null && button.Visible)
						{
							// Strips the mnemonic ampersands so captions read as shown.
							string caption = button.Text.Replace("&", string.Empty);
							buttonCaptions = (string.IsNullOrEmpty(buttonCaptions) ? caption : (buttonCaptions + " " + caption));
						}
					}
					if (!string.IsNullOrEmpty(buttonCaptions))
					{
						stringBuilder.AppendLine(buttonCaptions);
					}
					else
					{
						stringBuilder.AppendLine();
					}
					stringBuilder.AppendLine(NonTranslatable.LABEL_MessageBoxSeparator);
					ClipboardHelper.SetSimpleClipboard(stringBuilder.ToString());
				}
			}
			catch (Exception)
			{
			}
			if (result)
			{
				return true;
			}
			result = base.ProcessCmdKey(ref msg, keyData);
			return result;
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AFMessageBoxBase));
			SuspendLayout();
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			MaximizeBox = false;
			MinimizeBox = false;
			base.Name = "AFMessageBoxBase";
			SaveWindowState = false;
			ShowIcon = false;
			ResumeLayout(performLayout: false);
		}
	}
}
