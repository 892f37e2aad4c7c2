/*
 * Adds word completion to an AF text box. AFAutoCompleteTextBoxCtrl forwards text, focus and key
 * events to AutoCompleteSupport, which owns the suggestion drop down. A word is the text between
 * the caret and the last word-end character before it. The drop down opens by itself or on
 * Ctrl+Space, and its keys are taken before the text box sees them. When an entry is accepted, the
 * AutoCompleteChanging handler can replace it. The entry then takes the word's place, while a flag
 * keeps that edit from reopening the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Dialog;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// An AF text box that offers the entries of a list (<see cref="SetAutoCompleteList"/>) in a drop
    /// down while the user types the current word.
    /// </summary>
    public class AFAutoCompleteTextBoxCtrl : AFTextBoxCtrl
    {
        /// <summary>
        /// Holds all completion state. This control only forwards events to it and re-raises its
        /// AutoCompleteChanging event.
        /// </summary>
        private readonly AutoCompleteSupport mAutoComplete;

        public AFAutoCompleteTextBoxCtrl()
        {
            mAutoComplete = new AutoCompleteSupport(this);
            // Re-raises the helper's event through the virtual method, so derived controls and
            // subscribers both see it with this control as sender.
            mAutoComplete.AutoCompleteChanging += delegate (object sender, AutoCompleteChangingArgs e) { OnAutoCompleteChanging(e); };
        }

        /// <summary>Raised before a suggestion replaces the word being typed; the handler may give other text.</summary>
        public event EventHandler<AutoCompleteChangingArgs> AutoCompleteChanging;

        /// <summary>
        /// Handlers may set OverrideString on e to change the text inserted.
        /// </summary>
        protected virtual void OnAutoCompleteChanging(AutoCompleteChangingArgs e)
        {
            EventHandler<AutoCompleteChangingArgs> handler = AutoCompleteChanging;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>The entries offered while typing.</summary>
        public void SetAutoCompleteList(StringList list)
        {
            mAutoComplete.SetAutoCompleteList(list);
        }

        /// <summary>The characters that end a word; only the word after the last of them is completed.</summary>
        public void SetAutoCompletionCharacters(HashSet<char> autoCompletionCharacters)
        {
            mAutoComplete.SetAutoCompletionCharacters(autoCompletionCharacters);
        }

        /// <summary>The drop down opens by itself as the user types (otherwise with Ctrl+Space).</summary>
        [DefaultValue(false)]
        public bool DoBackgroundAutoComplete
        {
            get { return mAutoComplete.DoBackgroundAutoComplete; }
            set { mAutoComplete.DoBackgroundAutoComplete = value; }
        }

        /// <summary>Tab moves down the open drop down instead of leaving the box.</summary>
        [DefaultValue(false)]
        public bool UseTabKeyAsDropdownNavigation
        {
            get { return mAutoComplete.UseTabKeyAsDropdownNavigation; }
            set { mAutoComplete.UseTabKeyAsDropdownNavigation = value; }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Runs after the base so the helper reads the new text. It also runs when an accepted
            // entry is written, but the helper ignores that edit.
            mAutoComplete.TextChanged();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // The drop down stays open when focus went to it by a mouse click on it.
            mAutoComplete.LostFocus();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Keys the helper uses, such as Escape, Enter and the arrows while the list is open,
            // are consumed here and never reach the text box.
            if (mAutoComplete.ProcessKey(keyData))
                return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // While the list is open, Tab, Up and Down count as input keys. This stops the form
            // from using Tab to move focus before the helper sees it.
            if (mAutoComplete.DropDownVisible && (keyData == Keys.Tab || keyData == Keys.Up || keyData == Keys.Down))
                return true;
            return base.IsInputKey(keyData);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the drop down form, which is not a child control of the box.
            if (disposing)
                mAutoComplete.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The drop down of suggestions shared by the auto-complete text boxes: it finds the word before the
    /// caret, shows the entries that start with it under the box, and puts the chosen entry in place of
    /// the word.
    /// </summary>
    internal sealed class AutoCompleteSupport : IDisposable
    {
        /// <summary>
        /// The box whose text and caret are read and rewritten.
        /// </summary>
        private readonly TextBoxBase mTextBox;
        /// <summary>
        /// Created lazily by DropDown and created again if it was disposed.
        /// </summary>
        private AFAutoCompleteDropdownDlg mDropDown;
        private StringList mList;
        /// <summary>
        /// Empty by default, and then the word runs from the start of the text to the caret.
        /// </summary>
        private HashSet<char> mWordEnds = new HashSet<char>();
        /// <summary>
        /// True while Accept writes the text, so TextChanged does not reopen the list.
        /// </summary>
        private bool mAccepting;

        internal AutoCompleteSupport(TextBoxBase textBox)
        {
            mTextBox = textBox;
        }

        internal event EventHandler<AutoCompleteChangingArgs> AutoCompleteChanging;

        internal bool DoBackgroundAutoComplete { get; set; }

        internal bool UseTabKeyAsDropdownNavigation { get; set; }

        internal bool DropDownVisible
        {
            // A disposed form counts as hidden, so every use of mDropDown after this check is on a
            // live form.
            get { return mDropDown != null && !mDropDown.IsDisposed && mDropDown.Visible; }
        }

        internal void SetAutoCompleteList(StringList list)
        {
            // An open drop down gets the new list as well. One created later takes mList when it
            // is made.
            mList = list;
            if (mDropDown != null)
                mDropDown.SetAutoCompleteList(list);
        }

        internal void SetAutoCompletionCharacters(HashSet<char> characters)
        {
            // Null resets to no word-end characters, which keeps WordStart from failing.
            mWordEnds = characters ?? new HashSet<char>();
        }

        private AFAutoCompleteDropdownDlg DropDown
        {
            get
            {
                if (mDropDown == null || mDropDown.IsDisposed)
                {
                    mDropDown = new AFAutoCompleteDropdownDlg();
                    mDropDown.SetAutoCompleteList(mList);
                    // Double-clicking an entry accepts it, just as Enter does.
                    mDropDown.DoubleClick += delegate { Accept(); };
                }
                return mDropDown;
            }
        }

        /// <summary>The start of the word before the caret.</summary>
        private int WordStart
        {
            // Scans back from the caret to just after the nearest word-end character. For example,
            // with text "a+bc", the caret at 4 and word ends {'+'}, the scan stops at the '+' at
            // index 1, so the start is 2 and the word is "bc".
            get
            {
                string text = mTextBox.Text ?? string.Empty;
                // The caret is clamped so a stale SelectionStart can't index past the text.
                int caret = Math.Min(mTextBox.SelectionStart, text.Length);
                int start = caret;
                while (start > 0 && !mWordEnds.Contains(text[start - 1]))
                    start--;
                return start;
            }
        }

        private string CurrentWord
        {
            get
            {
                string text = mTextBox.Text ?? string.Empty;
                int start = WordStart;
                int caret = Math.Min(mTextBox.SelectionStart, text.Length);
                return text.Substring(start, caret - start);
            }
        }

        internal void TextChanged()
        {
            // Nothing is shown without entries or focus, or while an accepted entry is being
            // written.
            if (mAccepting || mList == null || mList.Count == 0 || !mTextBox.Focused)
                return;
            // When background completion is off, typing only refreshes a list already opened by
            // Ctrl+Space.
            if (DoBackgroundAutoComplete || DropDownVisible)
                ShowMatches();
        }

        private void ShowMatches()
        {
            string word = CurrentWord;
            AFAutoCompleteDropdownDlg dropDown = DropDown;
            // Hides the list when there is no word, or when the drop down's MatchesEntry or
            // ContainsThisTextOnly check rejects the word.
            if (string.IsNullOrEmpty(word) || !dropDown.MatchesEntry(word, true) || dropDown.ContainsThisTextOnly(word))
            {
                Hide();
                return;
            }

            // Placed just under the box's bottom-left corner in screen coordinates, and at least
            // 150 pixels wide.
            Point location = mTextBox.PointToScreen(new Point(0, mTextBox.Height));
            dropDown.Location = location;
            dropDown.Width = Math.Max(mTextBox.Width, 150);
            if (!dropDown.Visible)
            {
                // Shown owned by the box's form, when there is one. Focus then goes back to the
                // box so typing continues there.
                Form owner = mTextBox.FindForm();
                if (owner != null)
                    dropDown.Show(owner);
                else
                    dropDown.Show();
                mTextBox.Focus();
            }
        }

        internal void Hide()
        {
            if (DropDownVisible)
                mDropDown.Hide();
        }

        internal void LostFocus()
        {
            // Control.MousePosition is in screen coordinates, so a click that lands on the drop
            // down does not close it.
            if (DropDownVisible && !mDropDown.ContainsPoint(Control.MousePosition))
                Hide();
        }

        /// <summary>Handles the keys that move in or close the drop down; true when the key was used.</summary>
        internal bool ProcessKey(Keys keyData)
        {
            // Ctrl+Space is always consumed, even when there is nothing to show.
            if (keyData == (Keys.Control | Keys.Space))
            {
                if (mList != null && mList.Count > 0)
                    ShowMatches();
                return true;
            }
            // Every other key is handled only while the list is open; otherwise the box gets it as
            // usual.
            if (!DropDownVisible)
                return false;

            AFAutoCompleteDropdownDlg.SelectionState state;
            switch (keyData)
            {
                case Keys.Escape:
                    Hide();
                    return true;
                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                    // The selection state given back is not used here.
                    mDropDown.SelectEntry(keyData, out state);
                    return true;
                case Keys.Tab:
                    // Tab accepts the entry unless Tab navigation is on, in which case it moves
                    // down like the Down key.
                    if (!UseTabKeyAsDropdownNavigation)
                        return Accept();
                    mDropDown.SelectEntry(Keys.Down, out state);
                    return true;
                case Keys.Enter:
                    return Accept();
            }
            return false;
        }

        /// <summary>Puts the highlighted entry in place of the word being typed.</summary>
        private bool Accept()
        {
            // Reads the selection before hiding, then hides the list even when nothing is
            // selected. Returning false lets Enter or Tab go on to the box.
            if (!DropDownVisible)
                return false;
            string selection = mDropDown.CurrentSelection;
            Hide();
            if (string.IsNullOrEmpty(selection))
                return false;

            AutoCompleteChangingArgs args = new AutoCompleteChangingArgs(selection);
            EventHandler<AutoCompleteChangingArgs> handler = AutoCompleteChanging;
            if (handler != null)
                handler(mTextBox, args);
            // For example, with text "x+ab c", the caret at 4, word ends {'+'} and the entry
            // "abcd", the start is 2. The new text is "x+" + "abcd" + " c", which gives "x+abcd
            // c", and the caret goes to 6. Text after the caret is kept.
            string replacement = args.OverrideString ?? selection;

            string text = mTextBox.Text ?? string.Empty;
            int start = WordStart;
            int caret = Math.Min(mTextBox.SelectionStart, text.Length);
            try
            {
                // Setting Text raises TextChanged again, so the flag is set first and is always
                // cleared, even if setting the text throws.
                mAccepting = true;
                mTextBox.Text = text.Substring(0, start) + replacement + text.Substring(caret);
                mTextBox.SelectionStart = start + replacement.Length;
                mTextBox.SelectionLength = 0;
            }
            finally
            {
                mAccepting = false;
            }
            return true;
        }

        public void Dispose()
        {
            // Sets the field to null so DropDown makes a new form if it is used again.
            if (mDropDown != null)
                mDropDown.Dispose();
            mDropDown = null;
        }
    }
}
