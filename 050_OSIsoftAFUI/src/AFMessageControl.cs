/*
 * Shows a message in a read-only text box and keeps its alignment readable. Setting Text copies
 * the value into the box and then CheckCenteredState measures it: text that fits the box width is
 * centered, and wider text is left aligned. The same check runs again each time the control
 * becomes visible, and only once a window handle exists. Measurement adds the width of one "W" to
 * the text width; that width is measured once and cached. On load the box's font is switched to a
 * bold style.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Read-only control that displays a message.
    /// </summary>
    internal class AFMessageControl : System.Windows.Forms.UserControl
    {
        #region " Attributes "

        /// <summary>
        /// Zero means not measured yet; MeasureDisplayStringSize fills it on its first call, and
        /// nothing in this class resets it, so a later font change keeps the first width.
        /// </summary>
        private int mSingleCharacterWidth = 0;
        private System.Windows.Forms.TextBox txtError;

        #endregion

        #region " Constructors "

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public AFMessageControl()
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            InitializeComponent();
        }
        #endregion

        #region " Properties "

        [Localizable(true)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Null becomes empty so that base.Text and the box always hold the same string.
                if (value == null)
                    value = string.Empty;
                base.Text = value;
                this.txtError.Text = value;

                // Example: a box 200 wide, text measured at 150, and "W" at 12 gives 162, so the
                // text is centered; text at 195 gives 207, so it is left aligned.
                CheckCenteredState();
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
                CheckCenteredState();
        }

        protected void CheckCenteredState()
        {
            // Without a handle there is nothing to measure against yet; OnVisibleChanged runs this
            // check again once the control is shown.
            if (!this.IsHandleCreated)
                return;
            Graphics g = null;
            // Any failure while measuring is ignored and leaves the current alignment in place.
            try
            {
                g = this.txtError.CreateGraphics();
                Size textSize = MeasureDisplayStringSize(g, this.txtError.Text, this.txtError.Font, this.txtError.Size);
                if (textSize.Width > this.txtError.Width)
                {
                    this.txtError.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
                }
                else
                {
                    this.txtError.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // The Graphics object is released in every case, including when measuring failed.
                if (g != null)
                {
                    g.Dispose();
                    g = null;
                }
            }
        }
        #endregion

        #region " Properties "

        /// <summary>
        /// Gets the length of a single character.
        /// </summary>
        protected int SingleCharacterWidth
        {
            get { return mSingleCharacterWidth; }
            set { mSingleCharacterWidth = value; }
        }

        /// <summary>
        /// Computes the width and height that would be needed to hold a given 
        /// string with a given font at a given size.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <param name="maxSize"></param>
        /// <returns></returns>
        protected Size MeasureDisplayStringSize(Graphics graphics,
                                                string text,
                                                Font font,
                                                Size maxSize)
        {
            // Check for Null
            if (graphics == null || text == null || font == null)
                return new Size(0, 0);

            // A null graphics, text or font has already returned 0 by 0, so this is only reached
            // with real input.
            Size size = DrawingHelper.MeasureNonRenderDisplayStringSize(graphics,
                                                                        text,
                                                                        font,
                                                                        maxSize);

            // Do a very simple adjustment in case Graphics measurement is not
            // exact at the last line.
            if (SingleCharacterWidth <= 0)
            {
                // This one-character width is the margin added to every result, which makes the
                // centering check slightly cautious.
                Size charSize = DrawingHelper.MeasureNonRenderDisplayStringSize(graphics,
                                                                                "W",
                                                                                font, maxSize);
                SingleCharacterWidth = charSize.Width;
            }

            // Add a character size
            size.Width += SingleCharacterWidth;
            return size;
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                // The request for a bold style is wrapped so that a failure leaves the default
                // font in use and does not stop the load.
                this.txtError.Font = AFTextBoxCtrl.GetNewStyle(this.txtError.Font, FontStyle.Bold);
            }
            catch (System.Exception)
            {
            }
        }
        
        #region " Component Designer generated code "

        /// <summary>
        /// Disposes any components used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released here, and only on an explicit dispose; the base
            // class handles the rest.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFMessageControl));
            this.txtError = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtError
            // 
            resources.ApplyResources(this.txtError, "txtError");
            this.txtError.Name = "txtError";
            this.txtError.ReadOnly = true;
            // 
            // AFMessageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.txtError);
            this.DoubleBuffered = true;
            this.Name = "AFMessageControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
