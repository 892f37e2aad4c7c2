/*
 * Edits a TimeSpan as a number in a text box plus a unit chosen in a drop-down list of seconds,
 * minutes, hours or days. Reading Value parses the text in the selected unit. Setting Value picks
 * the largest unit in which the span is a whole number. Typing recolors the box yellow when the
 * text cannot be parsed or gives a negative span. Leaving the box or changing the unit raises
 * ValueChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.UI {
	/// <summary>
	/// The control is designed for editing TimeSpan member
	/// </summary>
	[Designer(typeof (TimeSpanControlDesigner))]
	public sealed class TimeSpanControl: UserControl {
		#region Initialization

		public TimeSpanControl() {
			InitializeComponent();
			// Must run after InitializeComponent, because it fills cboTime, which that method
			// creates.
			loadResourceStrings();
		}

		#endregion

		#region Private protected enums

		/// <summary>
		/// Member order must match the order items are added to cboTime, because SelectedIndex is
		/// cast directly to this enum.
		/// </summary>
		private enum TimeUnits {
			Seconds,
			Minutes,
			Hours,
			Days
		}

		#endregion

        #region Public variables

        public event EventHandler ValueChanged;

		/// <summary>
		/// Time value
		/// </summary>
		public TimeSpan Value {
			get {
				TimeSpan result = new TimeSpan();

				// With no unit selected (index -1) no case matches and the result stays zero.
				// Double.Parse uses the current culture and throws on empty or non-numeric text;
				// that exception reaches the caller.
				switch ((TimeUnits)cboTime.SelectedIndex) {
					case TimeUnits.Seconds:
					{
						result = TimeSpan.FromSeconds(Double.Parse(txtTime.Text));
						break;
					}

					case TimeUnits.Minutes:
					{
						result = TimeSpan.FromMinutes(Double.Parse(txtTime.Text));
						break;
					}

					case TimeUnits.Hours:
					{
						result = TimeSpan.FromHours(Double.Parse(txtTime.Text));
						break;
					}

					case TimeUnits.Days:
					{
						result = TimeSpan.FromDays(Double.Parse((txtTime.Text)));
						break;
					}
				}

				return result;
			}

			set {
				try {
					// Example: 2 days gives TotalDays 2, equal to Days, so "2" Days. 36 hours
					// gives TotalDays 1.5, so it falls to hours, where 36 equals 1*24+12, giving
					// "36" Hours. 90 seconds gives TotalMinutes 1.5, so it shows "90" Seconds.
					// Zero and negative spans fail every >= 1 test and end in seconds.
					if ((value.TotalDays >= 1) && (value.TotalDays == value.Days)) {
						// Text is set before the unit, so the TextChanged validation parses it
						// with the previously selected unit. The unit change then raises
						// ValueChanged only if the index actually differs.
						txtTime.Text = value.TotalDays.ToString();
						cboTime.SelectedIndex = (int)TimeUnits.Days;
					} else if ((value.TotalHours >= 1) && (value.TotalHours ==
					                                        (value.Days*24 + value.Hours))) {
						txtTime.Text = value.TotalHours.ToString();
						cboTime.SelectedIndex = (int)TimeUnits.Hours;
					} else if ((value.TotalMinutes >= 1) && (value.TotalMinutes ==
					                                          ((value.Days*24 + value.Hours)*60 + value.Minutes))) {
						txtTime.Text = value.TotalMinutes.ToString();
						cboTime.SelectedIndex = (int)TimeUnits.Minutes;
					} else {
						txtTime.Text = value.TotalSeconds.ToString();
						cboTime.SelectedIndex = (int)TimeUnits.Seconds;
					}
				} catch (Exception ex) {
					// Failures are traced and shown to the user, not rethrown.
					AFTrace.TraceEvent(ex);
					OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage(this, null, null, ex);
				}
			}
		}

		public bool ReadOnly {
			get { return _readonly; }

			set {
				// Only a real change updates the children. The text box background switches
				// between Control and Window to match the read-only state.
				if (_readonly != value) {
					_readonly = value;
					cboTime.Enabled = !_readonly;
					txtTime.ReadOnly = _readonly;
					if (_readonly) {
					    txtTime.BackColor = SystemColors.Control;
					    txtTime.Refresh();
					} else {
					    txtTime.BackColor = SystemColors.Window;
					    txtTime.Refresh();
					}
				}
			}
		}

		bool _readonly;
        public bool IsNumericAndPositive
        {
            get
            {
                return _isNumericAndPositive;
            }
        }
        /// <summary>
        /// Starts true and is recomputed on each text change and on leaving the box, from whether
        /// validation colored it yellow.
        /// </summary>
        bool _isNumericAndPositive = true;
        #endregion

        #region Designer
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cboTime = new System.Windows.Forms.ComboBox();
            this.txtTime = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // cboTime
            // 
            this.cboTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cboTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTime.FormattingEnabled = true;
            this.cboTime.Location = new System.Drawing.Point(287, 0);
            this.cboTime.Name = "cboTime";
            this.cboTime.Size = new System.Drawing.Size(87, 21);
            this.cboTime.TabIndex = 1;
            this.cboTime.SelectedIndexChanged += new System.EventHandler(this.cboTime_SelectedIndexChanged);
            // 
            // txtTime
            // 
            this.txtTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTime.Location = new System.Drawing.Point(0, 0);
            this.txtTime.Name = "txtTime";
            this.txtTime.Size = new System.Drawing.Size(281, 20);
            this.txtTime.TabIndex = 0;
            this.txtTime.Leave += new System.EventHandler(this.txtTime_Leave);
            this.txtTime.TextChanged += new System.EventHandler(this.txtTime_TextChanged);
            // 
            // TimeSpanControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtTime);
            this.Controls.Add(this.cboTime);
            this.MinimumSize = new System.Drawing.Size(139, 21);
            this.Name = "TimeSpanControl";
            this.Size = new System.Drawing.Size(374, 21);
            this.ClientSizeChanged += new System.EventHandler(this.TimeSpanControl_ClientSizeChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        #endregion

        #region Form controls

        private System.Windows.Forms.ComboBox cboTime;
        private System.Windows.Forms.TextBox txtTime;

        #endregion

        #endregion

        #region Validation

        /// <summary>
        /// Validates the time value
        /// </summary>
        private void txtTime_Leave(object sender, EventArgs e) {
			// Leaving turns empty text into "0" before validation, so an empty box reads as zero.
			// ValueChanged is raised on every leave, even if nothing changed.
			txtTime.BackColor = validateFloatValueTextBox(txtTime, true);
            _isNumericAndPositive = !(txtTime.BackColor == Color.Yellow);
            onValueChanged();
		}

        private void txtTime_TextChanged(object sender, EventArgs e)
        {
            // Typing only revalidates; it never raises ValueChanged.
            txtTime.BackColor = validateFloatValueTextBox(txtTime, false);
            _isNumericAndPositive = !(txtTime.BackColor == Color.Yellow);
        }

        private void cboTime_SelectedIndexChanged(object sender, EventArgs e) {
            onValueChanged();
        }
        #endregion

        #region UI Reactions

        private void TimeSpanControl_ClientSizeChanged(object sender, EventArgs e) {
			// Keeps the combo right-aligned and lets the text box fill the rest, less a 10-pixel
			// gap. Example: client width 374 and combo width 87 put the combo at X 287 and make
			// the text box 277 wide.
			cboTime.Location = new Point(ClientRectangle.Width - cboTime.Width, cboTime.Location.Y);
			txtTime.Width = cboTime.Location.X - 10;
		}

        #endregion

        #region Private Functions

        /// <summary>
        /// Raises ValueChanged event
        /// </summary>
        private void onValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Loads resource strings
        /// </summary>
        private void loadResourceStrings() {
			try {
				// Each enum name becomes a resource key such as "N_Days". If the resource manifest
				// is missing, the plain enum name is used.
				string[] TimeUnitNames = Enum.GetNames(typeof (TimeUnits));
				for (int i = 0; i <= TimeUnitNames.Length - 1; i++) {
					string Name;
					try {
						Name = LocalizedResources.ResourceManager.GetString("N_" + TimeUnitNames[i], LocalizedResources.Culture);
					} catch (System.Resources.MissingManifestResourceException ex) {
						AFTrace.TraceWarning(ex.Message);
						Name = TimeUnitNames[i];
					}
					cboTime.Items.Add(Name);
				}
			} catch (Exception ex) {
				// Any other failure is only traced, which can leave the combo with fewer items
				// than units.
				AFTrace.TraceEvent(ex);   
			}
		}

		/// <summary>
		/// Validates value TextBox, returns Yellow if value is invalid
		/// or out of range, Control if read-only, Window otherwise
		/// </summary>
		private Color validateFloatValueTextBox(TextBox textBox, bool isLeaving) {
			if (textBox.ReadOnly) {
				return SystemColors.Control;
			}

		    // A disabled or hidden box skips parsing and reports Window.
		    if (textBox.Enabled && textBox.Visible && !textBox.ReadOnly)
		    {
		        if (isLeaving && string.IsNullOrEmpty(textBox.Text))
		        {
		            textBox.Text = "0";
		        }
		        try
		        {
		            // Parsing goes through Value, so the selected unit applies. Any parse or
		            // overflow exception, or a negative span, yields yellow.
		            var tmpValue = this.Value;
		            if (tmpValue < TimeSpan.Zero || tmpValue > TimeSpan.MaxValue)
		            {
		                return Color.Yellow;
		            }
		            return SystemColors.Window;
		        }
                catch (Exception)
		        {
		            return Color.Yellow;
		        }
            }
            return SystemColors.Window;
        }
        #endregion
    }
}
