/*
 * Shows a question dialog with a read-only message, up to three radio choices that can each have
 * an editable text box beside them, and an optional apply-to-all checkbox, then reports the picked
 * choice. Callers set captions, defaults and the two visibility maps before showing it. OnLoad
 * copies those settings into the controls, checks the starting radio, hides unwanted radios and
 * text boxes, and then runs DoLayout to size the buttons, text boxes, message and form. Clicking
 * OK reads the checked radio back into UserChoiceSelection. mOnLoadCompleted makes typing in a
 * choice's text box select that choice only after loading is done.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF.UI.Dialog
{
    internal partial class AskWithRadioChoicesDialog : AFMessageBoxBase
    {
        /// <summary>
        /// Unknown means no choice has been made yet. ApplyUserChoice replaces it with
        /// DefaultUserChoice, and if that is also Unknown it checks radio A.
        /// </summary>
        internal enum UserChoice
        {
            Unknown = 0,
            ChoiceA = 1,
            ChoiceB = 2,
            ChoiceC = 3,
        };
       
        private Size mButtonRightSpacing; //Width is gap between the right side of cancel button and the right side of the form. Height is the gap between bottom of cancel button and bottom of form
        /// <summary>
        /// Gap between OK's right edge and Cancel's left edge, measured once from the designer
        /// layout. DoLayout budgets three of these gaps plus two buttons, and
        /// AdjustOKCancelButtonLocation uses one to place OK left of Cancel.
        /// </summary>
        protected int mButtonDividerDistance;
        /// <summary>
        /// The group's left offset and right clearance are recorded in the constructor and added
        /// around the widest row when DoLayout widens the form.
        /// </summary>
        private int mGroupLeftMargin;
        private int mGroupRightMargin;
        /// <summary>
        /// Null or empty means every radio is shown. A choice with no entry also stays shown. The
        /// dictionary is created on first use by SetChoiceVisibility.
        /// </summary>
        private Dictionary<UserChoice, bool> mChoiceVisibility;
        /// <summary>
        /// Unlike the radio map, null, empty or a missing key all mean the text box stays hidden.
        /// </summary>
        private Dictionary<UserChoice, bool> mChoiceTextVisibility;
        /// <summary>
        /// Written by GetUserChoice on OK or directly by the caller. If it is still Unknown at
        /// load, ApplyUserChoice copies the default into it.
        /// </summary>
        private UserChoice mUserChoice; //this is the return value of the dialog
        private UserChoice mDefaultUserChoice; //default user choice option
        /// <summary>
        /// The caption fields below are copied into the controls only in OnLoad, so changing them
        /// after the dialog has loaded does not change what is shown.
        /// </summary>
        private string mChoiceAText;
        private string mChoiceBText;
        private string mChoiceCText;
        private string mApplyToAllText;
        private bool mApplyToAllCheckboxVisible;
        /// <summary>
        /// Stays false until the last step of OnLoad, so text set on the choice boxes during setup
        /// does not change the checked radio.
        /// </summary>
        private bool mOnLoadCompleted = false;

        /// <summary>
        /// Spacing is measured right after InitializeComponent and before any resize, so later
        /// layout can restore the designer's gaps.
        /// </summary>
        public AskWithRadioChoicesDialog()
        {
            InitializeComponent();

            //record size and margins
            mButtonRightSpacing = new Size(ClientSize.Width - this.btnCancel.Right, ClientSize.Height - this.btnCancel.Bottom);
            mButtonDividerDistance = this.btnCancel.Left - this.btnOK.Right;
            // SetStandardIcon is inherited from AFMessageBoxBase.
            SetStandardIcon(MessageBoxIcon.Question);

            // subscribe to textbox text-changed
            this.txtChoiceA.TextChanged += new System.EventHandler(this.txtChoiceA_TextChanged);
            this.txtChoiceB.TextChanged += new System.EventHandler(this.txtChoiceB_TextChanged);
            this.txtChoiceC.TextChanged += new System.EventHandler(this.txtChoiceC_TextChanged);

            // Left is a client coordinate, and the right clearance is taken from the outer Width.
            // DoLayout adds both around the content width.
            this.mGroupLeftMargin = this.groupBoxChoices.Left;
            this.mGroupRightMargin= this.Width - this.groupBoxChoices.Right;
        }

        // textbox text-changed handler
        private void txtChoiceC_TextChanged(object sender, EventArgs e)
        {
            // Ignored during setup. For example, a caller presetting ChoiceCTextBox must not
            // override the radio that ApplyUserChoice selects. After load, typing selects C.
            if(!mOnLoadCompleted) {
                return;
            }

            // check the C radio button
            this.radioChoiceC.Checked = true;
        }

        // textbox text-changed handler
        private void txtChoiceB_TextChanged(object sender, EventArgs e)
        {
            // Same guard as for C: text set before load leaves the selection alone.
            if (!mOnLoadCompleted)
            {
                return;
            }

            // check the B radio button
            this.radioChoiceB.Checked = true;
        }

        // textbox text-changed handler
        private void txtChoiceA_TextChanged(object sender, EventArgs e)
        {
            // Same guard. After load, editing box A checks radio A.
            if (!mOnLoadCompleted)
            {
                return;
            }

            // check the A radio button
            this.radioChoiceA.Checked = true;
        }

        /// <summary>
        /// Call before the dialog loads, because OnLoad and DoLayout read this map. A repeated call
        /// for the same choice overwrites the earlier value.
        /// </summary>
        public void SetChoiceVisibility(UserChoice choice, bool visible)
        {
            if (mChoiceVisibility == null)
            {
                mChoiceVisibility = new Dictionary<UserChoice, bool>();
            }
            mChoiceVisibility[choice] = visible;
        }

        /// <summary>
        /// A true entry makes the choice's text box visible and sized in DoLayout. The entry is
        /// read only when the dialog loads.
        /// </summary>
        public void SetChoiceTextVisibility(UserChoice choice, bool visible)
        {
            if(mChoiceTextVisibility == null)
            {
                mChoiceTextVisibility = new Dictionary<UserChoice, bool>();
            }
            mChoiceTextVisibility[choice] = visible;
        }

        /// <summary>
        /// Reads and writes the text box itself. Setting it before load raises TextChanged, which
        /// the handler ignores. Setting it after load also checks radio A.
        /// </summary>
        public string ChoiceATextBox {
            get
            {
                return this.txtChoiceA.Text;
            }
            set
            {
                this.txtChoiceA.Text = value;
            }
        }

        /// <summary>
        /// Same as ChoiceATextBox, for the B box and radio.
        /// </summary>
        public string ChoiceBTextBox
        {
            get
            {
                return this.txtChoiceB.Text;
            }
            set
            {
                this.txtChoiceB.Text = value;
            }
        }

        /// <summary>
        /// Same as ChoiceATextBox, for the C box and radio.
        /// </summary>
        public string ChoiceCTextBox
        {
            get
            {
                return this.txtChoiceC.Text;
            }
            set
            {
                this.txtChoiceC.Text = value;
            }
        }

        /// <summary>
        /// Holds the value GetUserChoice stored on OK. Cancel does not update it, so after Cancel
        /// it keeps whatever it held before.
        /// </summary>
        public UserChoice UserChoiceSelection
        {
            get
            {
                // Returns the choice selected by the user while they are close
                return mUserChoice;
            }
            set
            {
                // Used as an "override" for the radio choice. Ex: User clicks OK, then later hits OK for bulk update
                mUserChoice = value;
            }
        }

        /// <summary>
        /// Used when the selection is Unknown at load, and on OK when no radio is checked.
        /// </summary>
        public UserChoice DefaultUserChoice
        {
            get
            {
                // Way for caller to get default user choice
                return mDefaultUserChoice;
            }
            set
            {
                // Way for caller to set default user choice
                mDefaultUserChoice = value;
            }
        }

        /// <summary>
        /// Caption for radio A, held in a field until OnLoad copies it.
        /// </summary>
        public string ChoiceAText
        {
            get
            {
                return mChoiceAText;
            }
            set
            {
                mChoiceAText = value;
            }
        }

        public string ChoiceBText
        {
            get
            {
                return mChoiceBText;
            }
            set
            {
                mChoiceBText = value;
            }
        }

        public string ChoiceCText
        {
            get
            {
                return mChoiceCText;
            }
            set
            {
                mChoiceCText = value;
            }
        }

        /// <summary>
        /// Checkbox caption, applied in OnLoad.
        /// </summary>
        public string ApplyToAllText
        {
            get
            {
                return mApplyToAllText;
            }
            set
            {
                mApplyToAllText = value;
            }
        }

        /// <summary>
        /// Also decides whether DoLayout moves the buttons up into the space the hidden checkbox
        /// would take.
        /// </summary>
        public bool ApplyToAllCheckboxVisible
        {
            get
            {
                return mApplyToAllCheckboxVisible;
            }
            set
            {
                mApplyToAllCheckboxVisible = value;
            }
        }

        /// <summary>
        /// Reads and writes the checkbox directly. The other apply-to-all properties are only held
        /// until load.
        /// </summary>
        public bool ApplyToAllChecked
        {
            get
            {
                return this.chkApplyToAll.Checked;
            }

            set
            {
                this.chkApplyToAll.Checked = value;
            }
        }

        /// <summary>
        /// Adds nothing to the base behavior.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Runs inside OnLoad after visibility is final. It sizes the buttons and message, widens
        /// the form for radio text and text boxes, and removes the checkbox gap. The finally block
        /// then fits the text boxes, places the buttons, sets the message height and pushes the
        /// group down. An exception stops the try part but still lets finally run.
        /// </summary>
        protected override void DoLayout()
        {
            base.DoLayout();

            // Declared outside the try so that finally can use them even when the try block fails
            // early.
            int buttonWidth = 0;
            int textBoxWidth = 0;
            List <UserChoice> visibleTextBoxes = new List<UserChoice>();

            try
            {
                // Paired with ResumeLayout in finally.
                this.SuspendLayout();
                Size preferredOKSize = btnOK.PreferredSize;
                Size preferredCancelSize = btnCancel.PreferredSize;
                // Keeps the whole Size of the wider button, which is passed to the inherited
                // CalculateTextLayout.
                Size maxButtonWidth = preferredOKSize.Width > preferredCancelSize.Width ? preferredOKSize : preferredCancelSize;
                CalculateTextLayout(txtMessage, maxButtonWidth, false);

                int maxRadioButtonWidth = radioChoiceA.Width > radioChoiceB.Width ? radioChoiceA.Width : radioChoiceB.Width;

                // Grows the form by the shortfall. For example, a 300 px radio in a 250 px group
                // adds 50 px.
                if(maxRadioButtonWidth > groupBoxChoices.Width)
                {
                    this.Width = this.Width + (maxRadioButtonWidth - groupBoxChoices.Width);
                }

                // Inset by client rectangle to get usable area of monitor
                Rectangle displayRectangle = Screen.GetWorkingArea(this.RectangleToScreen(this.ClientRectangle));

                // Start with maxButtonWidth
                buttonWidth = Math.Max(preferredOKSize.Width, preferredCancelSize.Width);
                // For example, a 6 px gap and 75 px buttons give 18 + 150 = 168. The form only
                // grows when this exceeds its width, capped at the screen's working area.
                int cumulativeWidth = 3 * mButtonDividerDistance + 2 * buttonWidth;
                if (cumulativeWidth > this.Width)
                {
                    if (cumulativeWidth > displayRectangle.Width)
                    {
                        cumulativeWidth = displayRectangle.Width;
                    }

                    // Grow the buttons so that the bottons are as wide as possible
                    buttonWidth = (cumulativeWidth - 3 * mButtonDividerDistance) / 2;

                    // Adjust width to ease the text layout
                    Size = new Size(cumulativeWidth, this.Height);
                    // Recenters after the width change so the wider form stays over its parent.
                    CenterToParent();
                }
          
                // Both buttons always get the same width.
                btnCancel.Width = buttonWidth;
                btnOK.Width = buttonWidth;
          
                // adjust label location... done after any height change to get correct base height
                this.txtMessage.Top = this.panelIcon.Top + Math.Max(0, (this.panelIcon.Height - this.txtMessage.Height) / 2);

               // adjust groupBox location
                List<UserChoice> allChoices = new List<UserChoice>();
                // Fixed A, B, C order for measuring the text boxes.
                allChoices.Add(UserChoice.ChoiceA);
                allChoices.Add(UserChoice.ChoiceB);
                allChoices.Add(UserChoice.ChoiceC);

                foreach (UserChoice choice in allChoices)
                {                   
                    // Textboxes are per radio
                    // a: property from dialog box caller
                    // b: user explicitly marked visibility true
                    // c: set an initial value

                    bool visible = TextBoxVisible(choice);
                    if (!visible) {
                        continue;
                    }

                    TextBox tb = FindTextBox(choice);
                    if (tb == null)
                    {
                        continue;
                    }

                    visibleTextBoxes.Add(choice);
                    // Box width plus margins. For example, margins of 3 and 3 with a preferred
                    // width of 100 give 106. The largest value becomes the common width.
                    int tbWidth = tb.Margin.Left + tb.PreferredSize.Width + tb.Margin.Right;
                    if (tbWidth > textBoxWidth)
                    {
                        textBoxWidth = tbWidth;
                    }
                }

                // Radio visibility here comes from IsVisible and the map, not from each control's
                // Visible property.
                Control[] radios = new Control[] { radioChoiceA, radioChoiceB, radioChoiceC };
                // Starts from the message's preferred right edge relative to panel1, so the form
                // is wide enough for the message as well as the choice rows.
                int farthestExtentX = this.txtMessage.Left + this.txtMessage.PreferredSize.Width - this.panel1.Left;

                foreach (Control radio in radios)
                {
                    if (!IsVisible(radio))
                    {
                        continue;
                    }

                    // Row width measured from the group's left. A text box adds to it below.
                    int rightEdge = radio.Width + radio.Margin.Left + radio.Margin.Right;
                 
                    // look for matching text box
                    // size and align
                    UserChoice targetChoiceResult = UserChoice.Unknown;
                    // This overload also reports which choice the radio stands for.
                    if (TextBoxVisible(radio as RadioButton, ref targetChoiceResult))
                    {
                        TextBox tb = FindTextBox(targetChoiceResult);
                        if (tb != null)
                        {
                            // For example, a 120 px radio with 3 px margins gives rightEdge 126,
                            // the box Left 129, and with a 106 px common width the row extends to
                            // 232. Vertical placement against the radio is left to
                            // DrawingHelper.CenterInVertical.
                            tb.Width = textBoxWidth;
                            tb.Visible = true;

                            tb.Left = rightEdge + tb.Margin.Left;
                            DrawingHelper.CenterInVertical(tb, radio);
                            rightEdge = rightEdge + textBoxWidth;
                        }
                    }

                    if (rightEdge > farthestExtentX)
                    {
                        farthestExtentX = rightEdge;
                    }
                }

                // Without the checkbox, the buttons move up just under the group. For example, a
                // group bottom of 150 with margins 3 and 3 puts the buttons at 156; with OK at 190
                // the form loses 34 px in both height and minimum height.
                if(!this.ApplyToAllCheckboxVisible) {
                    int newGroupBoxBottom = this.groupBoxChoices.Bottom + this.groupBoxChoices.Margin.Bottom + btnOK.Margin.Top;
                    int deltaTop = btnOK.Top - newGroupBoxBottom;
                    this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width,
                                                               this.MinimumSize.Height - deltaTop);
                    this.Height -= deltaTop;
                    btnOK.Top = newGroupBoxBottom;
                    btnCancel.Top = newGroupBoxBottom;
                }

                // Adjust width
                if (farthestExtentX > groupBoxChoices.Width)
                {
                    // The new width is the widest row plus the group margins, the group's border
                    // and the window frame. It is also set as the minimum so the user cannot
                    // shrink the form below it.
                    int frameBorderWidth = groupBoxChoices.Width - groupBoxChoices.ClientSize.Width;
                    int clientEdgeWidth = this.Width - this.ClientSize.Width;
                    int newWidth = farthestExtentX + this.mGroupLeftMargin + this.mGroupRightMargin + frameBorderWidth + clientEdgeWidth;

                    Size = new Size(newWidth, this.Height);
                    MinimumSize = new Size(newWidth, this.Height);
                }
            }

            catch (Exception)
            {
                // Returning from catch still runs the finally block, so the adjustments below
                // happen even after a layout failure.
                return;
            }

            finally
            {
                // The steps below run after ResumeLayout so they act on the resumed layout.
                this.ResumeLayout();

                // Size these outside the ResumeLayout so they are not waiting for a control event

                if (visibleTextBoxes != null && visibleTextBoxes.Count == 1)
                {
                    // A single box stretches to fill the group. Several boxes get a common width
                    // and are left-aligned.
                    AdjustSingleTextBoxWidth(visibleTextBoxes);
                }
                else if (visibleTextBoxes != null && visibleTextBoxes.Count > 0)
                {
                    AdjustTextBoxes(visibleTextBoxes, textBoxWidth);
                }

                // buttonWidth stays 0 only if the try block failed before it was set, and then the
                // buttons are not moved.
                if (buttonWidth > 0)
                {
                    AdjustOKCancelButtonLocation(buttonWidth);
                }

                // Set height of the message label
                Font font = this.txtMessage.Font;
                int stringLength = this.txtMessage.Text.Length;
                // The line index of the last character plus one gives the line count.
                int numLines = this.txtMessage.GetLineFromCharIndex(stringLength) + 1;
                int margins = this.txtMessage.Bounds.Height - this.txtMessage.ClientSize.Height;
                // Lines times the height of one space in this font, plus the border and 2 px. For
                // example, 3 lines of 15 px with a 2 px border give 49.
                this.txtMessage.Height = TextRenderer.MeasureText(" ", font).Height * numLines + margins + 2;

                // Center label vertically
                this.txtMessage.Top = this.panelIcon.Top + Math.Max(0, (this.panelIcon.Height - this.txtMessage.Height) / 2);
                // If the message, with its margin and the group's top margin, reaches past the
                // group's top, the form grows by the overlap and the group and checkbox move down
                // by the same amount.
                int msgBottomMargin = this.txtMessage.Bottom + this.txtMessage.Margin.Bottom + this.groupBoxChoices.Margin.Top;
                if(msgBottomMargin > this.groupBoxChoices.Top)
                {
                    int deltaTop = msgBottomMargin - this.groupBoxChoices.Top;
                    int newHeight = this.Height + deltaTop;
                    Size = new Size(this.Width, newHeight);
                    MinimumSize = new Size(this.Width, newHeight);
                    chkApplyToAll.Top = chkApplyToAll.Top + deltaTop;
                    this.groupBoxChoices.Top = this.groupBoxChoices.Top + deltaTop;
                }
            }
        }

        /// <summary>
        /// Stretches the message to the group's right edge when it is narrower. Cancel is placed at
        /// the recorded spacing from the client's bottom-right corner, and OK goes one divider gap
        /// to its left. Any exception is swallowed.
        /// </summary>
        private void AdjustOKCancelButtonLocation(int buttonWidth)
        {
            if (buttonWidth <= 0)
            {
                return;
            }

            try
            {
                if (this.txtMessage.Right < this.groupBoxChoices.Right)
                {
                    this.txtMessage.Width = this.groupBoxChoices.Width - this.txtMessage.Left;
                }

                this.btnCancel.Left = this.ClientRectangle.Right - this.btnCancel.Width - this.mButtonRightSpacing.Width;
                this.btnCancel.Top = this.ClientRectangle.Bottom - this.btnCancel.Height - this.mButtonRightSpacing.Height;
                // Clamped at 0 so that on a narrow form OK never starts left of the client area.
                this.btnOK.Left = Math.Max(0, this.btnCancel.Left - this.mButtonDividerDistance - buttonWidth);
                this.btnOK.Top = this.btnCancel.Top;
            }

            catch (Exception)
            {
            }

            return;
        }

        /// <summary>
        /// Widens the only visible box to the group's client width minus its left position and
        /// right margin. It never shrinks the box, because a non-positive result is ignored.
        /// </summary>
        private void AdjustSingleTextBoxWidth(List<UserChoice> visibleTextBoxes)
        {
            if (visibleTextBoxes == null || visibleTextBoxes.Count != 1)
            {
                return;
            }

            try
            {
                TextBox tb = FindTextBox(visibleTextBoxes[0]);

                if (tb != null)
                {
                    int extraSpace = this.groupBoxChoices.ClientSize.Width - tb.Left - tb.Margin.Right;
                    if (extraSpace > 0)
                    {
                        tb.Width = extraSpace;
                    }
                }
            }

            catch (Exception)
            {
                // unexpected
                return;
            }

            return;
        }

        /// <summary>
        /// With a width of 0 or less, the widest preferred width is recomputed without margins. All
        /// boxes then get that width and line up at the largest Left among them, which keeps each
        /// at or right of where DoLayout placed it.
        /// </summary>
        private void AdjustTextBoxes(List<UserChoice> visibleTextBoxes, int textBoxWidth)
        {
            if (visibleTextBoxes == null || visibleTextBoxes.Count <= 1)
            {
                return;
            }

            try
            {
                // If we didn't adjust label, possibly adjust text boxes width so all the same and text boxes are all aligned on left side
                if(textBoxWidth <= 0) {
                    foreach (UserChoice choice in visibleTextBoxes)
                    {
                        TextBox tb = FindTextBox(choice);
                        if (tb == null)
                        {
                            continue;
                        }

                        int preferredWidth = tb.PreferredSize.Width;
                        if (preferredWidth > textBoxWidth)
                        {
                            textBoxWidth = preferredWidth;
                        }
                    }
                }

                // Set TextBox properties
                int leftAlign = 0;
                // Boxes are collected first because the shared left position is known only after
                // all of them are seen.
                List<Control> controlsToLeftAlign = new List<Control>();

                foreach (UserChoice choice in visibleTextBoxes)
                {
                    TextBox tb = FindTextBox(choice);
                    if (tb == null)
                    {
                        continue;
                    }

                    controlsToLeftAlign.Add(tb);

                    if (tb.Left > leftAlign)
                    {
                        leftAlign = tb.Left;
                    }

                    tb.Width = textBoxWidth;
                }


                if (controlsToLeftAlign == null || controlsToLeftAlign.Count <= 0)
                {
                    return;
                }

                foreach (Control tb in controlsToLeftAlign)
                {
                    if (tb != null)
                    {
                        tb.Left = leftAlign;
                    }
                }
            }

            catch (Exception)
            {
                return;
            }

            return;
        }

        /// <summary>
        /// Turns the key into an AF menu command. For Copy, it puts the message text on the
        /// clipboard and consumes the key; every other key goes to the base. fHandled is set before
        /// the clipboard call, so the key is consumed even if copying throws.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode=true)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool fHandled = false;
            try
            {
                //handle copy command on this complex dialog to copy text into clipboard
                AFMenu.MenuCommand eCommand = AFMenu.KeyToCommand(keyData, true);
                if (eCommand == AFMenu.MenuCommand.Copy)
                {
                    fHandled = true;
                    ClipboardHelper.SetSimpleClipboard(this.txtMessage.Text);
                }
            }
            catch (Exception)
            {
            }

            if (fHandled)
                return true;

            fHandled = base.ProcessCmdKey(ref msg, keyData);
            return fHandled;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // DrawIcon cannot handle justification,
            // and it does not seem to handle transparent pixels correctly,
            // so we do it the hard way here
            if (mIconImage != null)
            {
                // The icon is drawn on the form surface within panelIcon's rectangle, which the
                // panel's transparent background leaves visible.
                e.Graphics.DrawIcon(mIconImage, new Rectangle(this.panelIcon.Location, this.panelIcon.Size));
            }
        }

        /// <summary>
        /// For example, a selection of Unknown with a default of C checks radio C. If both are
        /// Unknown, or the value is out of range, radio A is checked.
        /// </summary>
        private void ApplyUserChoice()
        {
            // Set the radio buttons according to the desired default choice
            if (this.UserChoiceSelection == UserChoice.Unknown)
            {
                UserChoiceSelection = DefaultUserChoice;
            }
            switch (UserChoiceSelection)
            {
                case UserChoice.ChoiceB:
                    this.radioChoiceB.Checked = true;
                    break;
                case UserChoice.ChoiceC:
                    this.radioChoiceC.Checked = true;
                    break;
                case UserChoice.Unknown:
                case UserChoice.ChoiceA:
                default:
                    this.radioChoiceA.Checked = true;
                    break;
            }
        }
        
        /// <summary>
        /// Falls back to DefaultUserChoice when no radio is checked.
        /// </summary>
        private void GetUserChoice()
        {
            // Get the users choice from the current state of the radio buttons
            if (this.radioChoiceA.Checked)
            {
                UserChoiceSelection = UserChoice.ChoiceA;
            }
            else if (this.radioChoiceB.Checked)
            {
                UserChoiceSelection = UserChoice.ChoiceB;
            }
            else if (this.radioChoiceC.Checked)
            {
                UserChoiceSelection = UserChoice.ChoiceC;
            }
            else
            {
                UserChoiceSelection = DefaultUserChoice;
            }
        }
        /// <summary>
        /// Returns false for anything that is not a RadioButton. An empty map means visible, and a
        /// radio with no entry is visible.
        /// </summary>
        private bool IsVisible(Control radio)
        {
            if (!(radio is RadioButton))
            {
                return false;
            }
            
            if (mChoiceVisibility == null || mChoiceVisibility.Count <= 0) {
                return true; //if the dictionary is empty set to the default visibility to true
            }

            bool bVisible = true; //arbitrary initial value

            UserChoice k = UserChoice.Unknown;
            if (ReferenceEquals(radio, radioChoiceA))
                k = UserChoice.ChoiceA;
            else if (ReferenceEquals(radio, radioChoiceB))
                k = UserChoice.ChoiceB;
            else if (ReferenceEquals(radio, radioChoiceC))
                k = UserChoice.ChoiceC;

            if (k != UserChoice.Unknown && mChoiceVisibility.ContainsKey(k)) {
                bVisible = mChoiceVisibility[k];
            }
            return bVisible;
        }
        /// <summary>
        /// Maps a choice to its radio and sets that radio's Visible. Unknown maps to nothing, so it
        /// returns null and changes nothing.
        /// </summary>
        private Control ChangeChoiceVisibility(UserChoice choice, bool visible) {
            Control retControl = null;
            switch (choice) {
                case UserChoice.ChoiceA:
                    retControl = radioChoiceA;
                    break;
                case UserChoice.ChoiceB:
                    retControl = radioChoiceB;
                    break;
                case UserChoice.ChoiceC:
                    retControl = radioChoiceC;
                    break;
                case UserChoice.Unknown:
                    break;
                default:
                    break;

            }
            if (retControl == null) return null;

            retControl.Visible = visible;
            return retControl;
        }
        /// <summary>
        /// Applies every map entry to its radio. The radios that are not hidden are restacked
        /// downward from radio A's original top, and the group and form shrink by the unused
        /// height. For example, with A at Y 8 and two 17 px radios with 3 px bottom margins, the
        /// needed height is 16 + 20 + 20 = 56; an 80 px client area shrinks by 24. If every radio
        /// is hidden, the group is hidden and the form loses its height plus its bottom margin.
        /// </summary>
        private void CheckChoiceVisibility(Control[] radios) {
            if (mChoiceVisibility == null || mChoiceVisibility.Count <= 0) return;
            // A null array gives an empty list, which takes the branch that hides the whole group.
            List<Control> uniqueControls = radios != null ? new List<Control>(radios) : new List<Control>();

            foreach (KeyValuePair<UserChoice, bool> item in mChoiceVisibility) {
                bool itemVisibility = item.Value;
                Control control = ChangeChoiceVisibility(item.Key, itemVisibility);
                if (control!=null && !itemVisibility) {
                    uniqueControls.Remove(control);
                }
            }

            if (uniqueControls != null && uniqueControls.Count > 0) {
                int top = radioChoiceA.Location.Y;
                // A's top offset is counted twice, once as padding above the rows and once below
                // them.
                int visibleHeight = radioChoiceA.Location.Y*2;
                foreach (Control control in uniqueControls) {
                    if (control == null) continue; //unexpected
                    control.Top = top;
                    int height = control.Height + control.Margin.Bottom;

                    visibleHeight = visibleHeight + height;
                    top = top + height;
                }

                //possibly shrink group
                int extraSpace = groupBoxChoices.ClientRectangle.Height - visibleHeight;
                if (extraSpace > 0) {
                    groupBoxChoices.Height = groupBoxChoices.Height - extraSpace;
                    this.Height = this.Height - extraSpace;
                }
            }
            else {
                this.groupBoxChoices.Visible = false;
                this.Height = this.Height - (this.groupBoxChoices.Height + this.groupBoxChoices.Margin.Bottom);
            }
        }
        /// <summary>
        /// Maps a choice to its text box. Unknown gives null, and callers skip it.
        /// </summary>
        private TextBox FindTextBox(UserChoice choice)
        {
            TextBox textBox = null; 
            switch (choice)
            {
                case UserChoice.ChoiceA:
                    textBox = this.txtChoiceA;
                    break;
                case UserChoice.ChoiceB:
                    textBox = this.txtChoiceB;
                    break;
                case UserChoice.ChoiceC:
                    textBox = this.txtChoiceC;
                    break;
                case UserChoice.Unknown:
                    break;
                default:
                    break;
            }
            return textBox;
        }
        /// <summary>
        /// Maps a choice to its radio. Unknown gives null.
        /// </summary>
        private RadioButton FindRadioButton(UserChoice choice)
        {
            RadioButton rbutton = null;
            switch (choice)
            {
                case UserChoice.ChoiceA:
                    rbutton = this.radioChoiceA;
                    break;
                case UserChoice.ChoiceB:
                    rbutton = this.radioChoiceB;
                    break;
                case UserChoice.ChoiceC:
                    rbutton = this.radioChoiceC;
                    break;
                case UserChoice.Unknown:
                    break;
                default:
                    break;
            }
            return rbutton;
        }
        /// <summary>
        /// Leaves the caller's choice untouched when the map is empty. A radio that is none of the
        /// three maps to Unknown, which is visible only if Unknown itself has a true entry.
        /// </summary>
        private bool TextBoxVisible(RadioButton radio, ref UserChoice choice) {

            if (radio == null)
            {
                return false;
            }

            if (mChoiceTextVisibility == null || mChoiceTextVisibility.Count <= 0) {
                return false; //if the dictionary is empty set to the default visibility to false
            }

            choice = UserChoice.Unknown;

            if (object.Equals(radio, this.radioChoiceA) == true) {
                choice = UserChoice.ChoiceA;
            }
            else if (object.Equals(radio, this.radioChoiceB) == true) {
                choice = UserChoice.ChoiceB;
            }
            else if (object.Equals(radio, this.radioChoiceC) == true) {
                choice = UserChoice.ChoiceC;
            }

            if(!mChoiceTextVisibility.ContainsKey(choice))
            {
                return false;
            }
            return mChoiceTextVisibility[choice];
        }

        /// <summary>
        /// A missing or false entry means hidden.
        /// </summary>
        private bool TextBoxVisible(UserChoice choice)
        {
            if (mChoiceTextVisibility == null || mChoiceTextVisibility.Count <= 0)
            {
                return false; //if the dictionary is empty set to the default visibility to false
            }

            if (!mChoiceTextVisibility.ContainsKey(choice))
            {
                return false;
            }
            return mChoiceTextVisibility[choice];
        }
        /// <summary>
        /// Unknown entries are skipped, because FindTextBox returns null for them.
        /// </summary>
        private void CheckChoiceTextVisibility() {
            if (mChoiceTextVisibility == null || mChoiceTextVisibility.Count <= 0) return;
            // Only the boxes' visibility changes: DoLayout places each visible box beside its
            // radio, and the group keeps the height CheckChoiceVisibility gave it.
            foreach (KeyValuePair<UserChoice, bool> item in mChoiceTextVisibility) {
                bool itemVisibility = item.Value;
                Control control = FindTextBox(item.Key);
                if (control != null) {
                    control.Visible = itemVisibility;
                }
            }
        }

        /// <summary>
        /// The order matters: captions and the starting radio are set first, then visibility, then
        /// DoLayout, which reads the final visibility, and only then is mOnLoadCompleted set.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            // mMessage is inherited from AFMessageBoxBase.
            this.txtMessage.Text = mMessage;

            // set labels
            this.radioChoiceA.Text = mChoiceAText;
            this.radioChoiceB.Text = mChoiceBText;
            this.radioChoiceC.Text = mChoiceCText;

            // checkbox
            this.chkApplyToAll.Visible = ApplyToAllCheckboxVisible;
            this.chkApplyToAll.Text = ApplyToAllText;

            // restore choice
            ApplyUserChoice();


            // Preserve RightToLeft anchors while changing position/size
            AnchorStyles txtAnchors = this.txtMessage.Anchor;
            // Both controls are pinned Top|Left while the form height changes, so they are not
            // moved or stretched by their usual anchors. The original anchors are restored in
            // finally.
            AnchorStyles radiosAnchors = this.groupBoxChoices.Anchor;
            try
            {
                this.txtMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                this.groupBoxChoices.Anchor = AnchorStyles.Top | AnchorStyles.Left;

                // show/hide stuff based on text
                Control[] radioButtons = new Control[] { radioChoiceA, radioChoiceB, radioChoiceC };
                CheckChoiceVisibility(radioButtons);

                CheckChoiceTextVisibility();
            }
            finally
            {
                this.groupBoxChoices.Anchor = radiosAnchors;
                this.txtMessage.Anchor = txtAnchors;
            }
            // Layout runs only after visibility is final, because DoLayout reads the visibility
            // dictionaries and ApplyToAllCheckboxVisible.
            DoLayout();

            // If radio A is hidden, focus goes to OK even when B or C is visible.
            if (this.radioChoiceA.Visible)
            {
                this.radioChoiceA.Focus();
            }
            else
            {
                this.btnOK.Focus();
            }

            base.OnLoad(e);
            // Set after base.OnLoad, so from here on, typing in a choice box checks its radio.
            mOnLoadCompleted = true;
        }

        /// <summary>
        /// btnOK carries DialogResult.OK, so the form closes after this click; the choice is
        /// captured first. Cancel has no handler, so the selection keeps its earlier value.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // set user choice before forced close
            GetUserChoice();
        }
    }
}
