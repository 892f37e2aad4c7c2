/*
 * Edits a TimeSpan as four whole-number boxes for days, hours, minutes and seconds. OnLoad fills
 * the boxes from TimeSpan, and key and paste filters keep them to digits. Each box's Validating
 * handler rejects a value that cannot be parsed or does not fit a TimeSpan, and the OK click
 * rebuilds TimeSpan from all four. The Close button does not cause validation, so cancelling never
 * stops on a bad box.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

namespace OSIsoft.AF.UI
{
	internal class TimeSpanDialog : AFFormBase
	{
		private TimeSpan mTimeSpan = new TimeSpan(0, 0, 0);

		public TimeSpanDialog()
		{
			InitializeComponent();
			
			// initialize the text box handlers
			foreach (Control control in this.Controls)
			{
				AFTextBoxCtrl text = control as AFTextBoxCtrl;
				if (text != null)
				{
					text.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
					text.PasteEvent += new AFTextBoxCtrl.PasteEventHandler(textBox_PasteEvent);
				}
			}

		}

		private void textBox_PasteEvent(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (Clipboard.ContainsText())
			{
				string text = Clipboard.GetText();
				if (!String.IsNullOrEmpty(text))
				{
					for (int i=0; i < text.Length; i++)
					{
						// A single non-digit character, such as a minus sign or a trailing space,
						// cancels the whole paste; empty clipboard text is let through.
						if (!Char.IsDigit(text[i]))
						{
							e.Cancel = true;
							break;
						}
					}
				}
			}
		}

		public TimeSpan TimeSpan
		{
			get {return mTimeSpan;}
			set
			{
				mTimeSpan = value;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// Only whole units are shown, so milliseconds are dropped: 1.5 seconds comes back as 1
			// second once OK rebuilds the value.
			txtDays.Text = TimeSpan.Days.ToString(CultureInfo.CurrentCulture);
			txtHours.Text = TimeSpan.Hours.ToString(CultureInfo.CurrentCulture);
			txtMinutes.Text = TimeSpan.Minutes.ToString(CultureInfo.CurrentCulture);
			txtSeconds.Text = TimeSpan.Seconds.ToString(CultureInfo.CurrentCulture);
		}

		private void textBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Digits, backspace (character 8) and other control characters such as Ctrl+V pass
			// through; everything else, including '-', is swallowed.
			if ((!Char.IsDigit(e.KeyChar)) && (e.KeyChar != 8) && (!Char.IsControl(e.KeyChar)))
			{
				e.Handled = true;
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{	
				int days		= GetInteger(txtDays);
				int hours		= GetInteger(txtHours);
				int minutes		= GetInteger(txtMinutes);
				int seconds		= GetInteger(txtSeconds);

				// Units may exceed their usual range: 30 hours gives 1 day 6 hours, which OnLoad
				// later shows as Days 1, Hours 6. A total too large for a TimeSpan throws and is
				// reported below.
				TimeSpan ts = new TimeSpan(days, hours, minutes, seconds);
				TimeSpan = ts;
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, ex);
				this.DialogResult = System.Windows.Forms.DialogResult.None;	// needed to override the default actions from the click event

			}

		}

		private static int GetInteger(AFTextBoxCtrl textBox)
		{
			if (textBox == null || String.IsNullOrEmpty(textBox.Text))
				return 0;
	
			int i = 0;
            // -1 marks text that is not a valid Int32, including digit strings too long for it
            // such as 99999999999; the filters keep typed input from being negative.
            if (!Int32.TryParse(textBox.Text, out i))
                i = -1;
			return i;
		}

		private int TestTimeUnit(AFTextBoxCtrl textBox, string format)
		{
			if (textBox == null || String.IsNullOrEmpty(textBox.Text))
				return 0;

			int timSpanPart = GetInteger(textBox);
			// The error text is built from the resource format and the raw box text, and is shown
			// only when a format string is given.
			if (timSpanPart < 0 && !String.IsNullOrEmpty(format))
				DisplayErrorMessage(null, String.Format(CultureInfo.CurrentCulture, format, textBox.Text));
			return timSpanPart;
		}

		private void txtDays_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int days = TestTimeUnit(txtDays, Properties.Resources.ERR_InvalidDays);
			// Cancelling the Validating event keeps focus in the box until it holds a usable
			// value.
			if (days < 0)
			{
				e.Cancel = true;
				return;
			}

			try
			{
				// Constructing a TimeSpan from this unit alone checks that the value fits; a day
				// count beyond TimeSpan's range throws and is reported.
				new TimeSpan(days, 0, 0, 0);
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, ex);
				e.Cancel = true;
			}
		}

		private void txtHours_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int hours = TestTimeUnit(txtHours, Properties.Resources.ERR_InvalidHours);
			if (hours < 0)
			{
				e.Cancel = true;
				return;
			}

			try
			{
				new TimeSpan(0, hours, 0, 0);
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, ex);
				e.Cancel = true;
			}
		}

		private void txtMinutes_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int minutes = TestTimeUnit(txtMinutes, Properties.Resources.ERR_InvalidMinutes);
			if (minutes < 0)
			{
				e.Cancel = true;
				return;
			}

			try
			{
				new TimeSpan(0, 0, minutes, 0);
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, ex);
				e.Cancel = true;
			}
		}

		private void txtSeconds_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int seconds = TestTimeUnit(txtSeconds, Properties.Resources.ERR_InvalidSeconds);
			if (seconds < 0)
			{
				e.Cancel = true;
				return;
			}

			try
			{
				new TimeSpan(0, 0, 0, seconds);
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, ex);
				e.Cancel = true;
			}		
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeSpanDialog));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.txtSeconds = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.txtDays = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.txtHours = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.txtMinutes = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.CausesValidation = false;
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Name = "btnClose";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// txtSeconds
			// 
			resources.ApplyResources(this.txtSeconds, "txtSeconds");
			this.txtSeconds.Name = "txtSeconds";
			this.txtSeconds.Validating += new System.ComponentModel.CancelEventHandler(this.txtSeconds_Validating);
			// 
			// txtDays
			// 
			resources.ApplyResources(this.txtDays, "txtDays");
			this.txtDays.Name = "txtDays";
			this.txtDays.Validating += new System.ComponentModel.CancelEventHandler(this.txtDays_Validating);
			// 
			// txtHours
			// 
			resources.ApplyResources(this.txtHours, "txtHours");
			this.txtHours.Name = "txtHours";
			this.txtHours.Validating += new System.ComponentModel.CancelEventHandler(this.txtHours_Validating);
			// 
			// txtMinutes
			// 
			resources.ApplyResources(this.txtMinutes, "txtMinutes");
			this.txtMinutes.Name = "txtMinutes";
			this.txtMinutes.Validating += new System.ComponentModel.CancelEventHandler(this.txtMinutes_Validating);
			// 
			// TimeSpanDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.Controls.Add(this.txtMinutes);
			this.Controls.Add(this.txtHours);
			this.Controls.Add(this.txtDays);
			this.Controls.Add(this.txtSeconds);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnClose);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TimeSpanDialog";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private AFTextBoxCtrl txtSeconds;
		private AFTextBoxCtrl txtDays;
		private AFTextBoxCtrl txtHours;
		private AFTextBoxCtrl txtMinutes;
		private System.ComponentModel.IContainer components;
	}
}
