using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Text;

using OSIsoft.AF;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Multi-select dropdown control.
    /// Displays the selections as comma separated text for easy modification.
    /// The selections can be map to possible values or kept as is.
    /// </summary>
    public class MultiSelectDropDownCtrl : AFBaseUserControl, IAdvancedSearchControl
    {
        /// <summary>
        /// Create MultiSelectDropDownCtrl control.
        /// </summary>
        public MultiSelectDropDownCtrl()
        {
            this.InitializeComponent();

            // hook up to the textbox events. We need these events for getting/setting values.
            this.textField.TextChanged += new EventHandler(this.textField_TextChanged);
            // Both events run the same handler. The checkmarks are resynced, and this control's
            // TextChanged is raised, once for each of them.
            this.textField.BeforeTextChanged += new AFTextBoxCtrl.BeforeTextChangedEventHandler(this.textField_TextChanged);
        }

        /// <summary>
        /// Gets the textbox displaying the selections.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFTextBoxCtrl TextField
        {
            get {return this.textField; }
        }

        /// <summary>
        /// We do not want this control created with dirtycontrols.
        /// </summary>
        /// <param name="control"></param>
        protected override void AddControlDirtyEvent(Control control)
        {
        }

        /// <summary>
        /// Overridden to set the height.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // The requested height is ignored and always comes from the child controls, so layout
            // or the designer can change only position and width.
            height = this.GetHeight();
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// Gets the height of the control.
        /// </summary>
        /// <returns></returns>
        private int GetHeight()
        {
            // Button height, plus 2 with visual styles, but never less than the textbox. A 21
            // button with visual styles gives 23; a 25 textbox would give 25.
            int height = this.btnDropDown.Height;

            if (this.RenderWithVisualStyles)
            {
                height = this.btnDropDown.Height + 2;
            }

            if (this.textField.Height > height)
            {
                height = this.textField.Height;
            }

            return height;
        }

        /// <summary>
        /// If the user edits the text, see if the textbox description matches any of the checkmark items.
        /// Update the checkmarks.
        /// </summary>
        private void textField_TextChanged(object sender, EventArgs e)
        {
            // SetText raises mUpdatingTheTextbox while it writes, so text the control produced
            // itself is not parsed back into checkmarks. With UpdateChecks false, edits never
            // touch the checkmarks.
            if (this.UpdateChecks && !this.mUpdatingTheTextbox)
            {
                // Passes updateText false. Typed names that match no menu item stay in the text,
                // and only matching items get checked.
                this.InitializeCheckmarks(GetStringList(this.Text), false);
            }

            this.OnTextChanged(e);
        }

        /// <summary>
        /// Gets or sets  a value indicating whether the checkmarks should be updated after the user closes the dropdown form.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool UpdateChecks
        {
            get { return this.mUpdateChecks; }
            set { this.mUpdateChecks = value; }
        }

        /// <summary>
        /// Set or get the text contained in the textbox portion of this control.
        /// </summary>
        [Localizable(true)]
        public override string Text
        {
            get {return this.textField.Text;}
            set {this.textField.Text = value;}
        }      

        /// <summary>
        /// Create context menu strip dropdown.
        /// </summary>
        internal AFContextMenuStrip CreateContextMenuStrip(System.Collections.IList list, bool includeChecks)
        {
            AFContextMenuStrip contextMenuDropDown = AFMenuDropDown.CreateContextMenuStrip(
                "mContextMenuDropDown", list, includeChecks, this);

            // The click handler is attached only when a strip was created; a null result is
            // returned as is.
            if (contextMenuDropDown != null)
            {
                contextMenuDropDown.ItemClicked += new ToolStripItemClickedEventHandler(this.contextMenuDropDown_ItemClicked);
            }

            return contextMenuDropDown;
        }

        /// <summary>
        /// By default, the selection values can be a delimiter separated text.
        /// You can control what the delimiter is by setting this value.
        /// </summary>
        internal static string DelimiterString
        {
            get
            {
                // The field is static, so a value set by any control applies to every instance in
                // the process. That includes the semicolon set by MultiSelectPIServerCtrl.
                // Assigning null brings back the resource default on the next read.
                if (mDelimiterString == null)
                {
                    mDelimiterString = Properties.Resources.LABEL_CommaFollowedBySpace;
                }
                return mDelimiterString;
            }
            set { mDelimiterString = value; }
        }

        /// <summary>
        /// By default, the selection values can be a comma separated text.
        /// </summary>
        internal static string GetCommaSeparatedText(StringList list)
        {
            return GetDelimiterSeparatedText(list, DelimiterString);
        }

        /// <summary>
        /// By default, the selection values can be a comma separated text.
        /// You can control what the delimiter is by passing in what you want to use.
        /// </summary>
        internal static string GetDelimiterSeparatedText(StringList list, string delimiter)
        {
            // Each value is trimmed and blank values are skipped, so delimiters never double up:
            // "a ", " ", "b" with "; " gives "a; b". A null or empty list gives an empty string.
            if (list == null || list.Count <= 0)
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();

            foreach (string item in list)
            {
                string trimmed = item.Trim();
                if (!string.IsNullOrEmpty(trimmed))
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(delimiter);
                    }
                    sb.Append(trimmed);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// By default, the selection values can be a comma separated text.
        /// </summary>
        internal static StringList GetStringList(string commaSeparatedString)
        {
            return GetStringList(commaSeparatedString, DelimiterString);
        }

        /// <summary>
        /// By default, the selection values can be a comma separated text.
        /// You can control what the delimiter is by passing in what you want to use.
        /// </summary>
        internal static StringList GetStringList(string delimiterSeparatedString, string delimiter)
        {
            // Returns null, not an empty list, for empty input, a blank delimiter or no entries.
            // It can still return a list of zero when every entry is whitespace (" ; " gives
            // none), so callers test both null and Count.
            if (string.IsNullOrEmpty(delimiterSeparatedString))
            {
                return null;
            }

            // make sure to trim the delimiter for splitting.
            string delimiterForSplitting = delimiter.Trim();
            if (string.IsNullOrEmpty(delimiterForSplitting))
            {
                return null;
            }

            // Splits on each character of the trimmed delimiter, not on the whole string, so a
            // multi-character delimiter breaks the text at any one of its characters. With "; "
            // the split is on ";" alone: "a;b ; c" gives "a", "b", "c".
            string[] stringList = delimiterSeparatedString.Split(delimiterForSplitting.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (stringList == null || stringList.Length == 0)
            {
                return null;
            }

            StringList newList = new StringList();
            foreach (string eachString in stringList)
            {
                string newString = eachString.Trim();
                if (!string.IsNullOrEmpty(newString))
                {
                    newList.Add(newString);
                }
            }

            return newList;
        }

        /// <summary>
        /// User selected an item from the context menu.
        /// </summary>
        private void contextMenuDropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (!this.UpdateChecks)
            {
                return;
            }

            ToolStripMenuItem clickedItem = e.ClickedItem as ToolStripMenuItem;

            if (clickedItem != null)
            {
                // check it.
                clickedItem.Checked = !clickedItem.Checked;

                AFContextMenuStrip menu = sender as AFContextMenuStrip;
                
                if (menu != null)
                {
                    StringList allCheckedValues = new StringList();

                    // get the allCheckedValues from the menu.
                    foreach (ToolStripMenuItem item in menu.Items)
                    {
                        if (item != null && item.Checked)
                        {
                            allCheckedValues.Add(item.Text);
                        }
                    }

                    // The text is written without mUpdatingTheTextbox, so TextChanged parses it
                    // back into checkmarks. It was built from the checked items, so the result
                    // matches. Entries follow menu order, not click order.
                    this.textField.Text = GetCommaSeparatedText(allCheckedValues);
                }
            }
        }

        /// <summary>
        /// Set the context menu to be used when hitting the dropdown button.
        /// Also initializes the checkmarks, if any, on the context menu.
        /// </summary>
        internal void SetContextMenu(AFContextMenuStrip contextMenuDropDown, string initiallyChecked)
        {
            if (contextMenuDropDown == null || this.btnDropDown == null)
            {
                return;
            }
            
            // The menu must be attached first because InitializeCheckmarks reads it from the
            // button. A null menu is ignored, and any earlier menu stays.
            this.btnDropDown.DropDownContextMenuStrip = contextMenuDropDown;

            this.InitializeCheckmarks(initiallyChecked, true);
        }

        /// <summary>
        /// Checks the given comma separated items.
        /// Searches the items contained in the context menu dropdown.
        /// </summary>
        internal void InitializeCheckmarks(string initiallyChecked, bool updateText)
        {
            StringList list = GetStringList(initiallyChecked);
            this.InitializeCheckmarks(list, updateText);
        }

        /// <summary>
        /// Checks the given StringList.
        /// Searches the items contained in the context menu dropdown.
        /// </summary>
        internal void InitializeCheckmarks(StringList checkedList, bool updateText)
        {
            ContextMenuStrip dropDown = this.btnDropDown.DropDownContextMenuStrip;
            // With no menu attached nothing changes, not even the text.
            if (dropDown == null)
            {
                return;
            }

            StringList allCheckedNames = new StringList();

            // A null or empty list clears every checkmark; with updateText the text is emptied
            // too.
            if (checkedList != null && checkedList.Count > 0)
            {
                foreach (ToolStripItem item in dropDown.Items)
                {
                    ToolStripMenuItem menuItem = item as ToolStripMenuItem;

                    if (menuItem != null)
                    {
                        // Matching ignores case, and the text rebuilt below takes each name from
                        // its menu item, so a typed "piserver1" shows as spelled in the menu.
                        // Names with no menu item drop out of the text, and duplicates collapse to
                        // one.
                        menuItem.Checked = checkedList.Contains(menuItem.Text, StringComparison.OrdinalIgnoreCase);
                        if (menuItem.Checked)
                        {
                            allCheckedNames.Add(menuItem.Text);
                        }
                    }
                }
            }
            else
            {
                // none checked.
                foreach (ToolStripItem item in dropDown.Items)
                {
                    ToolStripMenuItem menuItem = item as ToolStripMenuItem;

                    if (menuItem != null)
                    {
                        menuItem.Checked = false;
                    }
                }
            }

            if (updateText)
            {
                this.SetText(allCheckedNames);
            }
        }

        /// <summary>
        /// Set the given StringList as comma separated text in the textbox.
        /// </summary>
        private void SetText(StringList checkedItems)
        {
            try
            {
                // The flag stays raised for the whole write so textField_TextChanged skips
                // reparsing. The finally block clears it even after the early return or an
                // exception.
                this.mUpdatingTheTextbox = true;

                if (checkedItems == null || checkedItems.Count <= 0)
                {
                    this.textField.Text = string.Empty;
                    return;
                }

                string displayText = GetCommaSeparatedText(checkedItems);

                // display the checked items comma separated.
                this.textField.Text = displayText;
            }
            catch (System.Exception)
            {
            }
            finally
            {
                this.mUpdatingTheTextbox = false;
            }
        }

        /// <summary>
        /// Set the context menu to be used when hitting the dropdown button.
        /// </summary>
        internal void SetContextMenu(AFContextMenuStrip contextMenuDropDown)
        {
            this.SetContextMenu(contextMenuDropDown, string.Empty);
        }

        /// <summary>
        /// Flag to indicate that the control that the controls needs to relaout.
        /// </summary>
        protected bool RelayOutTheControls
        {
            [DebuggerStepThrough]
            get
            {
                return this.mRelayOutTheControls;
            }
            set
            {
                this.mRelayOutTheControls = value;
                if (value)
                {
                    this.SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Get called when the font changes.  We need to laoyout since the size of the fount may change.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Deferred to the post-process pass, where ExecutePostProcessEvent runs
            // RelayoutControls once however many changes were flagged.
            this.RelayOutTheControls = true;
        }

        /// <summary>
        /// Position the textbox and dropdown button.
        /// </summary>
        protected void RelayoutControls()
        {
            // While hidden, layout is deferred by raising the flag again, which schedules another
            // post-process pass. The work happens once the control is visible.
            if (!this.Visible)
            {
                this.RelayOutTheControls = true;
                return;
            }

            // offset the textbox by half of the height difference to the button.
            int buttonHeight = this.btnDropDown.Height;
            // Half the height difference, floored by integer division and clamped at zero: button
            // 23 and textbox 20 give 1.
            int height = Math.Max(0, (buttonHeight - this.textField.Height) / 2);
            this.textField.Location = new System.Drawing.Point(0, height);
            // The textbox gets the width the button leaves. A client width of 200 with a 21-wide
            // button gives 179, and the button sits at X 179. The value is clamped at zero when
            // the control is narrower than the button.
            int workingWidth = Math.Max(0, (this.ClientSize.Width - this.btnDropDown.Width));

            // align the button to the right.
            this.btnDropDown.Location = new System.Drawing.Point(workingWidth, 0);
            this.textField.Width = workingWidth;

            // vertically center the textbox in the control rectangle.
            DrawingHelper.CenterInVertical(this.textField, this.ClientRectangle);

            // vertically center the btn.
            DrawingHelper.CenterInVertical(this.btnDropDown, this.ClientRectangle);
        }

        /// <summary>
        /// Resized, need to relayout to match.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Resizing lays out at once rather than through the post-process flag.
            this.RelayoutControls();
        }

        /// <summary>
        /// Gets or sets the text cue.
        /// </summary>
        [DefaultValue(null)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets the text used as the text cue for the control.")]
        [Category("AF")]
        [Localizable(true)]
        public string TextCue
        {
            // The getter returns the value last assigned here, not one read back from the textbox.
            get { return this.mTextCue; }
            set
            {
                this.mTextCue = value;
                this.textField.TextCue = value;
            }
        }        

        /// <summary>
        /// Gets or sets the text cue color.
        /// </summary>
        [DefaultValue(typeof(Color), "InactiveCaptionText")]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets the text color of the text cue.")]
        [Category("AF")]
        public Color TextCueColor
        {
            get
            {
                return this.mTextCueColor;
            }
            set
            {
                this.mTextCueColor = value;
                this.textField.TextCueColor = value;
            }
        }

        /// <summary>
        /// Post process event happen at interval in the event cycle.
        /// </summary>
        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();

            try
            {
                if (this.RelayOutTheControls)
                {
                    // The flag is cleared before the relayout because RelayoutControls sets it
                    // again while the control is hidden. Clearing it afterwards would drop that
                    // request.
                    this.RelayOutTheControls = false;
                    this.RelayoutControls();
                }
            }
            catch (System.Exception)
            {
            }
        }

        #region IAdvancedSearchControl Members

        /// <summary>
        /// Gets or sets the SearchString (Query) to be parsed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public string SearchString
        {
            // The query goes through the textbox's EditedObjectString, not its Text.
            get { return this.textField.EditedObjectString; }
            set {this.textField.EditedObjectString = value;}
        }

        /// <summary>
        /// Gets or sets the length of the selection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public int SelectionLength
        {
            get { return this.mSelectionLength; }
            set { this.mSelectionLength = value; }
        }

        /// <summary>
        /// Gets or sets the start of the selection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public int SelectionStart
        {
            get { return this.mSelectionStart; }
            set { this.mSelectionStart = value; }
        }



        #endregion IAdvancedSearchControl Members

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
      if( disposing && (this.components != null) )
      {
        this.components.Dispose();
      }
      base.Dispose( disposing );
    }


    #region Implementation

    #region Windows Form Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiSelectDropDownCtrl));
            this.textField = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.btnDropDown = new OSIsoft.AF.UI.AFDropDownButtonCtrl();
            this.SuspendLayout();
            // 
            // textField
            // 
            this.textField.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textField, "textField");
            this.textField.Name = "textField";
            // 
            // btnDropDown
            // 
            resources.ApplyResources(this.btnDropDown, "btnDropDown");
            this.btnDropDown.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDropDown.BackColor = System.Drawing.Color.Transparent;
            this.btnDropDown.ButtonText = global::OSIsoft.AF.UI.Properties.Resources.String2;
            this.btnDropDown.Name = "btnDropDown";
            this.btnDropDown.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.btnDropDown);
            this.Controls.Add(this.textField);
            this.Name = "MultiSelectDropDownCtrl";
            this.ResumeLayout(false);
            this.PerformLayout();

    }
    #endregion Windows Form Designer generated code

    #region Data
        /// <summary>
        /// Indicates whether the control should update the checkmarks.
        /// </summary>
        private bool mUpdateChecks;

        /// <summary>
        /// By default, we use the comma separated text as the values in the selection.
        /// </summary>
        private static string mDelimiterString;

        /// <summary>
        /// Set when we want to update the textbox with native text.
        /// </summary>
        private bool mUpdatingTheTextbox = false;

        /// <summary>
        /// Flag to indicate that the control that the controls needs to relaout.
        /// </summary>
        private bool mRelayOutTheControls;

        /// <summary>
        /// The current text cue string.
        /// </summary>
        private string mTextCue;

        /// <summary>
        /// The current text cue color.
        /// </summary>
      private Color mTextCueColor = SystemColors.InactiveCaptionText;

        /// <summary>
        /// The explicitly specified selection length.
        /// </summary>
        private int mSelectionLength;

        /// <summary>
        /// The explicitly specified selection start.
        /// </summary>
        private int mSelectionStart;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The textbox displaying the selections.
        /// </summary>
        private AFTextBoxCtrl textField;

        /// <summary>
        /// The button showing the dropdown menu.
        /// </summary>
        private AFDropDownButtonCtrl btnDropDown;
        #endregion Data
    #endregion Implementation


    }
}
