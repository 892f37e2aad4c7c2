#region
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
#endregion

namespace OSIsoft.PB.TimeRangeCtrl
{
    /// <summary>
    /// ToolTipFloat creates a automatically resizable tooltip
    /// which can contain very long strings, wrapping the text to
    /// avoid running off edge of screen
    /// </summary>
    public class ToolTipFloat : Form
    {
        /// <summary>
        /// sets the location and text of slider tool tip
        /// </summary>
        /// <param name="pcontrol">control</param>
        /// <param name="sCaption">is text of tool tip</param>
        [SuppressMessage("Design", "CA1031:Do not catch general exception types.", MessageId = "CA1031", Justification = "Will be looked at later.")]
        public void SetToolTip(System.Windows.Forms.Control pcontrol, string sCaption)
        {
            //Find where cursor is
            Show();
            // The left edge starts 6 px left of the pointer. Width is not used here, so widening
            // later does not move it.
            int x = System.Windows.Forms.Cursor.Position.X - 6;
            // The tip sits 4 px above the pointer. With Height 30 and the pointer at Y 100, y is
            // 100 - 34 = 66.
            int y = System.Windows.Forms.Cursor.Position.Y - (Height + 4);
            // Near the top of the screen the tip would start above Y 0, so it drops 12 px below
            // the pointer instead. With Height 30, a pointer at Y 20 gives 52.
            if (System.Windows.Forms.Cursor.Position.Y < (Height + 4))
            {
                y = System.Windows.Forms.Cursor.Position.Y + 12;
            }
            //Calculate size of text
            SizeF size = CreateGraphics().MeasureString(sCaption, Font);
            //Resize tooltip frame if text bigger than normal box size
            //  Size the text box and background to match
            if (size.Width > 148)
            {
                // A caption measured wider than 148 px gets the wider frame. The label and
                // background image must change together with the form width so the image still
                // fits the frame.
                Width = 196;
                labToolTipText.Width = 176;
                BackgroundImage = Resource.ToolTipFlowLarger;
            }
            else
            {
                // Otherwise the standard 160 px frame is restored, because a form reused after a
                // long caption would stay wide.
                Width = 160;
                labToolTipText.Width = 150;
                BackgroundImage = Resource.ToolTipFlow;
            }

			//Position and set text
            Location = new System.Drawing.Point(x, y);
            labToolTipText.Text = sCaption;
        }

        /// <summary>
        /// sets/gets tool tip text
        /// </summary>
        public string ShowText
        {
            get
            {
                return labToolTipText.Text;
            }
            set
            {
                labToolTipText.Text = value;
            }
        }


        /// <value>
        /// Set/Get the cursor position as of mouse down
        /// </value>
        public Point CursorPos
        {
            get
            {
                return mCursorPos;
            }
            set
            {
                mCursorPos = value;
            }
        }

        /// <value>
        /// Set/Get the cursor position relative to the client form as of mouse down
        /// </value>
        public Point ClientPos
        {
            get
            {
                return mClientPos;
            }
            set
            {
                mClientPos = value;
            }
        }

        /// <value>
        /// mCursorPos stores the cursor position
        /// </value>
        private Point mCursorPos = new Point(0, 0);

        /// <value>
        /// mClientPos stores the Cursor position relative to the parent client form as of mouse down
        /// </value>
        private Point mClientPos = new Point(0, 0);

        /// <summary>
        /// constructor for tooltip float form
        /// </summary>
        public ToolTipFloat()
        {
            InitializeComponent();
            // CursorPos starts as the pointer position at construction, until the caller sets it.
            CursorPos = new Point(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            ClientPos = new Point(0, 0);
        }

        /// <value>
        /// container for tool tip components
        /// </value>
        private System.ComponentModel.IContainer components;

        /// <value>
        /// tool tip lable text
        /// </value>
        private System.Windows.Forms.Label labToolTipText;

        /// <summary>
        /// designer required dispose method
        /// </summary>
        /// <param name="disposing">see designer source</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// designer required method
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolTipFloat));
            this.labToolTipText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labToolTipText
            // 
			this.labToolTipText.BackColor = Color.FromArgb(0xff, 0xff, 0xe1);
			resources.ApplyResources(this.labToolTipText, "labToolTipText");
            this.labToolTipText.Name = "labToolTipText";
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(0xff, 0xff, 0xe1);
            this.BackgroundImage = Resource.ToolTipFlow;
            this.ControlBox = false;
            this.Controls.Add(this.labToolTipText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ToolTipFloat";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.SystemColors.Window;
            this.ResumeLayout(false);

        }
    }
}
