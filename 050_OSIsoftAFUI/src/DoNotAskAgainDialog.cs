using System;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Yes/No/Cancel message dialog that lets the user choose not to be asked the same question again.
    /// </summary>
    /// <exclude />
    internal partial class DoNotAskAgainDialog : AFMessageBoxBase
    {
        #region Member variables
        /// <summary>
        /// Mirrors the last value set; chkAdjustments.Visible is what actually controls whether the
        /// box shows.
        /// </summary>
        private bool mAdjustmentCheckVisible = false;
        #endregion Member variables

        #region Constructors
        /// <summary>
        /// Constructor for the dialog.
        /// </summary>
        public DoNotAskAgainDialog()
        {
            InitializeComponent();
        }//end of method DoNotAskAgainDialog
        #endregion Constructors

        #region Member methods
        /// <summary>
        /// This method requests an adjustment of the controls for localization when the size changes.
        /// </summary>
        /// <param name="e">
        /// Unused.
        /// </param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Base handling runs first, then the buttons are flagged for re-centring against the
            // new width.
            AdjustControlsForLocalization = true;
        }
        /// <summary>
        /// This method centers and lays out the dialog's buttons.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();
            // Initializing is set below while the buttons move. Layout or size callbacks raised
            // meanwhile return here instead of re-entering.
            if (Initializing)
            {
                return;
            }
            // With auto layout off, the buttons keep their designer positions.
            if (!AutoLayoutChildren)
            {
                return;
            }
            try
            {
                Initializing = true;
                this.SuspendLayout();
                // The three buttons are centred as a row, in this order, across the current client
                // width.
                DrawingHelper.CenterAndLayout(new Control[] { btnYes, btnNo, btnCancel }, ClientSize.Width, true);
            }
            catch (System.Exception) { } // silent failure 
            finally
            {
                // Runs even after an exception. If Initializing were left true, every later
                // adjustment would stop at the guard above.
                this.ResumeLayout();
                Initializing = false;
            }
        }//end of method AdjustTheControlsForLocalization
        /// <summary>
        /// This method does the initial layout of the dialog at load time.
        /// </summary>
        protected override void DoLayout()
        {
            //let user know we are here.
            PlayTheAlert();
            //create a graphics instance for measuring the text.
            Graphics g = this.CreateGraphics();
            try
            {
                Size preferredControlsSize = btnYes.PreferredSize;
                CalculateTextLayout(txtMessage, preferredControlsSize);
            }
            catch (System.Exception) { } //silent failure due to problems in layout.
            finally
            {
                // Disposed whether or not the text layout succeeded.
                if (g != null)
                {
                    g.Dispose();
                    g = null;
                }
            }
        }//end of method DoLayout
        /// <summary>
        /// OnLoad is over-ridden here and the dialog's layout is called.
        /// </summary>
        /// <param name="e">
        /// Unused.
        /// </param>
        protected override void OnLoad(EventArgs e)
        {
            // Load handlers run before the message is laid out; the button adjustment is requested
            // only afterwards.
            base.OnLoad(e);
            DoLayout();
            AdjustControlsForLocalization = true;
        }
        /// <summary>
        /// Set or return a Boolean indicating whether the check box and associated styling
        /// for selecting whether or not to adjust languages are visible or not.
        /// </summary>
        public bool AdjustmentCheckVisible
        {
            get { return mAdjustmentCheckVisible; }
            set
            {
                mAdjustmentCheckVisible = value;
                chkAdjustments.Visible = value;
            }
        }
        /// <summary>
        /// Set or return a Boolean indicating whether the adjust language for regions check box.
        /// </summary>
        public bool AdjustmentChecked
        {
            get { return chkAdjustments.Checked; }
            set { chkAdjustments.Checked = value; }
        }
        /// <summary>
        /// Set or return the check boxes enabled/disabled state wherein a user can select
        /// to have the area automatically "do" something like adjust for language.
        /// </summary>
        public bool AdjustmentCheckBoxEnabled
        {
            get { return chkAdjustments.Enabled; }
            set { chkAdjustments.Enabled = value; }
        }
        /// <summary>
        /// Sets or returns the check box's text wherein the user can click the check box to 
        /// have the target application perform some action state with regards to application layout.
        /// For example, adjust controls for regional setting.
        /// </summary>
        public String AdjustmentCheckBoxText
        {
            get { return chkAdjustments.Text; }
            set { chkAdjustments.Text = value; }
        }
        /// <summary>
        /// DoNotAskMeAgain sets or returns a boolean indicating that the user does not want to be asked the same question again.
        /// </summary>
        public Boolean DoNotAskMeAgain
        {
            get 
            {
                // Reads the box directly, so the answer stays available after the dialog closes
                // until it is disposed.
                return chkDontAskAgain.Checked; 
            }
            set
            {
                chkDontAskAgain.Checked = value;
            }
        }
        /// <summary>
        /// This method sets the message (main) text area of the dialog with the input message.
        /// </summary>
        /// <param name="message">
        /// The main message text to be displayed for the dialog.
        /// </param>
        public void SetMessage(String message)
        {
            if (message == null)
            {
                // Null is shown as an empty message.
                message = String.Empty;
            }
            txtMessage.Text = message;
        }
        #endregion Member methods
    }//end of class
}//end of namespace
