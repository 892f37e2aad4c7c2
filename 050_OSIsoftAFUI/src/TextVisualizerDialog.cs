/*
 * Shows a string in a rich text box for viewing or editing and returns it through EditText when OK
 * is pressed, with a word-wrap choice saved in user settings. A second mode shows the text
 * read-only with control and whitespace characters spelled out by name or code. _backupEditText
 * holds the real text while the box shows that annotated view. The flags _loadCompleted,
 * _showingControlCharacters and _ignoreTextChange keep TextChanged from treating programmatic
 * changes as user edits. OK starts disabled, is enabled by a user edit, and is disabled while
 * control characters are shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Summary description for TextVisualizerDialog.
    /// </summary>
    internal class TextVisualizerDialog : AFFormBase
    {
        #region Construction

        public TextVisualizerDialog()
        {
            InitializeComponent();
            SetDefaultRegistryKey();
        }

        protected override void AdjustTheControlsForLocalization()
        {
            // After the base adjustment, the text box is resized to end above the word-wrap box,
            // leaving room for both margins. A box at top 240, margins of 3 and 3, and a text top
            // of 12 give a height of 222.
            base.AdjustTheControlsForLocalization();

            // Adjust the text box to have the same bottom margin as the left and top margins.
            this.txtText.Height = chkWordWrap.Top - chkWordWrap.Margin.Top - this.txtText.Margin.Bottom - this.txtText.Top;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Text supplied before the dialog is shown, and the edited text after OK.
        /// </summary>
        [Localizable(true)]
        public string EditText
        {
            get { return this.mEditText; }
            set { this.mEditText = value; }
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Exceptions while loading are swallowed and the cursor is still reset. OK is disabled and
        /// _loadCompleted is set only at the end, so the TextChanged raised by filling the box is
        /// ignored.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                this.Cursor = Cursors.WaitCursor;

                this.chkWordWrap.Checked = UserSettings.GetBool(this.RegistryKey, kWordWrapKey, this.chkWordWrap.Checked);
                this.txtText.WordWrap = this.chkWordWrap.Checked;

                if (EditText != null)
                {
                    this.txtText.Text = EditText;
                    _backupEditText = EditText;
                }

                // Passing false keeps the box editable unless the form's own ReadOnly is set.
                SetTextBoxReadOnly(this.ReadOnly);
            }
            catch (Exception)
            {
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }

            this.btnOK.Enabled = false;
            _loadCompleted = true;
        }

        #endregion

        #region Event Handlers

        private void chkWordWrap_CheckedChanged(object sender, EventArgs e)
        {
            // The choice is saved at once, so the next dialog starts with it.
            UserSettings.SaveBool(this.RegistryKey, kWordWrapKey, this.chkWordWrap.Checked);
            this.txtText.WordWrap = this.chkWordWrap.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // OK has DialogResult set, so the form closes after this runs and callers read
            // EditText after the dialog returns.
            EditText = this.txtText.Text;
        }

        private void txtText_TextChanged(object sender, EventArgs e)
        {
            // Text set during loading, while the annotated view is shown, or during a restore is
            // not a user edit and must not enable OK or overwrite the backup.
            if (_loadCompleted == false)
            {
                return;
            }

            if (_showingControlCharacters)
            {
                return;
            }

            if (_ignoreTextChange)
            {
                return;
            }

            this.btnOK.Enabled = this.chkShowControlCharacters.Checked == false;
            if (this.txtText.ReadOnly == false)
            {
                _textAltered = true;
                // Keeping the backup current lets the plain view restore the latest edit after the
                // annotated view is toggled off.
                _backupEditText = this.txtText.Text.ToString();
            }
        }


        /// <summary> This handles the visualization logic for deciding how to present the control characters in string.</summary>
        private void chkShowControlCharacters_CheckedChanged(object sender, EventArgs e)
        {
            if (_loadCompleted == false)
            {
                return;
            }

            // The backup is captured here and restored in finally, so neither the restore nor the
            // annotated view can replace the real text.
            string backupText = _backupEditText;
            bool ignoreResetFlag = false;

            try
            {
                // OK becomes enabled when leaving the annotated view only if the user had edited
                // the text.
                this.btnOK.Enabled = (_textAltered && (this.chkShowControlCharacters.Checked == false));
                _showingControlCharacters = this.chkShowControlCharacters.Checked;

                if (_showingControlCharacters == false)
                {
                    _ignoreTextChange = true;
                    ignoreResetFlag = true;
                    this.txtText.Text = _backupEditText;
                    SetTextBoxReadOnly(false);
                }
                else
                {
                    // On this path _ignoreTextChange stays set after the handler returns; only the
                    // restore path clears it.
                    _ignoreTextChange = true;
                    DisplayControlCharacters();
                }
            }
            catch (Exception exception)
            {
                DisplayErrorMessage(exception);
                // Unchecking re-raises this handler, which restores the plain text.
                this.chkShowControlCharacters.Checked = false;
            }
            finally
            {
                _backupEditText = backupText;
                if (ignoreResetFlag)
                {
                    _ignoreTextChange = false;
                }
            }
        }


        /// <summary>Toggling the word wrap allows the text box to be redrawn when the readonly state has changed.</summary>
        private void SetTextBoxReadOnly(bool readOnly)
        {
            // The form's ReadOnly always wins; the box is read-only if either flag is set.
            this.txtText.ReadOnly = this.ReadOnly | readOnly;
            this.txtText.WordWrap = !this.txtText.WordWrap;
            this.txtText.WordWrap = !this.txtText.WordWrap;
        }


        /// <summary>Logic for determining if a character is considered a control character or not. </summary>
        private static bool IsControlCharacter(char character)
        {
            // Whitespace counts as well, so ordinary spaces and other Unicode spaces are annotated
            // along with control codes.
            return char.IsControl(character) || char.IsWhiteSpace(character);
        }


        private void DisplayControlCharacters()
        {
            // Each annotated character is replaced as follows. A space becomes the ASCII_SPACE
            // resource. A code below 33 found in _defaultMapping becomes its map name in angle
            // brackets, with a line break kept after a newline. Other codes below 33 show the
            // name, two backslashes and a three-digit decimal code. Anything else shows the
            // character itself and its code, so a non-breaking space gives "(160)". An end-of-text
            // marker closes the text.
            BuildCharacterMap();

            // The box is made read-only before the annotated text is written, so that text cannot
            // be edited.
            SetTextBoxReadOnly(true);
            string backupText = _backupEditText ?? string.Empty;

            try
            {
                System.Text.StringBuilder sb = new StringBuilder();

                foreach (char c in backupText)
                {
                    int value = (int)c;
                    if (!IsControlCharacter(c))
                    {
                        sb.Append(c);
                    }
                    else if (c == '\x0020')
                    {
                        sb.AppendFormat("{0}", Properties.Resources.ASCII_SPACE);
                    }
                    else if (value >= 0 && value < _characterMap.Count)
                    {
                        if (_defaultMapping.Contains(c))
                        {
                            sb.AppendFormat("<{0}>", _characterMap[value]);
                            if (c == '\n')
                                sb.AppendLine();
                        }
                        else
                        {
                            sb.AppendFormat("<{0}(\\\\{1:000})>", _characterMap[value], (int)c);
                        }
                    }
                    else
                    {
                        sb.AppendFormat("<{0}({1})>", c, (int)c);
                    }
                }
                sb.AppendFormat("<{0}>", Properties.Resources.TEXTV_EndOfText);

                this.txtText.Text = sb.ToString();
            }
            catch (Exception exception)
            {
                DisplayErrorMessage(exception);
                this.chkShowControlCharacters.Checked = false;
            }
        }

        /// <summary>
        /// Fills the static tables once and shares them across instances. _characterMap has 33
        /// entries indexed by character code, so entry n names code n for 0 through 32.
        /// </summary>
        private static void BuildCharacterMap()
        {
            if (_defaultMapping == null)
            {
                _defaultMapping = new HashSet<char>() {'\n', '\r', '\t', '\u001B', '\x0020'};
            }

            if (_characterMap == null)
            {
                _characterMap = new List<string>()
                {
                    NonTranslatable.ASCII_NUL,
                    NonTranslatable.ASCII_SOH,
                    NonTranslatable.ASCII_STX,
                    NonTranslatable.ASCII_ETX,
                    NonTranslatable.ASCII_EOT,
                    NonTranslatable.ASCII_ENQ,
                    NonTranslatable.ASCII_ACK,
                    NonTranslatable.ASCII_BEL,
                    NonTranslatable.ASCII_BS,
                    NonTranslatable.ASCII_TAB,
                    NonTranslatable.ASCII_LF,
                    NonTranslatable.ASCII_VT,
                    NonTranslatable.ASCII_FF,
                    NonTranslatable.ASCII_CR,
                    NonTranslatable.ASCII_SO,
                    NonTranslatable.ASCII_SI,
                    NonTranslatable.ASCII_DLE,
                    NonTranslatable.ASCII_DC1,
                    NonTranslatable.ASCII_DC2,
                    NonTranslatable.ASCII_DC3,
                    NonTranslatable.ASCII_DC4,
                    NonTranslatable.ASCII_NAK,
                    NonTranslatable.ASCII_SYN,
                    NonTranslatable.ASCII_ETB,
                    NonTranslatable.ASCII_CAN,
                    NonTranslatable.ASCII_EM,
                    NonTranslatable.ASCII_SUB,
                    NonTranslatable.ASCII_ESC,
                    NonTranslatable.ASCII_FS,
                    NonTranslatable.ASCII_GS,
                    NonTranslatable.ASCII_RS,
                    NonTranslatable.ASCII_US,
                    Properties.Resources.ASCII_SPACE
                };
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextVisualizerDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkWordWrap = new System.Windows.Forms.CheckBox();
            this.txtText = new System.Windows.Forms.RichTextBox();
            this.chkShowControlCharacters = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // chkWordWrap
            // 
            resources.ApplyResources(this.chkWordWrap, "chkWordWrap");
            this.chkWordWrap.Checked = true;
            this.chkWordWrap.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkWordWrap.Name = "chkWordWrap";
            this.chkWordWrap.UseVisualStyleBackColor = true;
            this.chkWordWrap.CheckedChanged += new System.EventHandler(this.chkWordWrap_CheckedChanged);
            // 
            // txtText
            // 
            this.txtText.AcceptsTab = true;
            resources.ApplyResources(this.txtText, "txtText");
            this.txtText.AutoWordSelection = true;
            this.txtText.DetectUrls = false;
            this.txtText.Name = "txtText";
            this.txtText.TextChanged += new System.EventHandler(this.txtText_TextChanged);
            // 
            // chkShowControlCharacters
            // 
            resources.ApplyResources(this.chkShowControlCharacters, "chkShowControlCharacters");
            this.chkShowControlCharacters.Name = "chkShowControlCharacters";
            this.chkShowControlCharacters.UseVisualStyleBackColor = true;
            this.chkShowControlCharacters.CheckedChanged += new System.EventHandler(this.chkShowControlCharacters_CheckedChanged);
            // 
            // TextVisualizerDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.chkShowControlCharacters);
            this.Controls.Add(this.txtText);
            this.Controls.Add(this.chkWordWrap);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TextVisualizerDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region fields
        /// <summary>
        /// Settings name, under the form's RegistryKey, that holds the word-wrap choice.
        /// </summary>
        private const string kWordWrapKey = "WordWrapKey";

        private string mEditText;

        /// <summary>Used as bak-up if showing control charaters in visualizer.</summary>
        private string _backupEditText;

        /// <summary>Used to keep track of the text properly since TextChanged commands will interrupt setting of the text - related to supressEvents</summary>
        /// <remarks>See: http://stackoverflow.com/questions/14475446/richtextbox-suppressing-textchanged-event </remarks>
        private bool _loadCompleted;

        /// <summary>Prevent the user from accidently overwriting the data with this form.</summary>
        private bool _textAltered;

        /// <summary>Check if the textChanged event should be ignored from user input.</summary>
        private bool _ignoreTextChange;

        /// <summary> This is a simple mapping parallel to the control characters.</summary>
        private static List<string> _characterMap;

        /// <summary>
        /// Characters shown by name alone, without a numeric code.
        /// </summary>
        private static HashSet<char> _defaultMapping;

        /// <summary> This is used to keep track if we're already in show control character mode.</summary>
        private bool _showingControlCharacters;

        #region Windows Form Designer fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chkWordWrap;
        private System.Windows.Forms.RichTextBox txtText;
        private System.Windows.Forms.CheckBox chkShowControlCharacters;
        #endregion
        #endregion

    }
}
