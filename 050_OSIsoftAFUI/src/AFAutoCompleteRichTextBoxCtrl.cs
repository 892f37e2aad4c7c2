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
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// An AF rich text box (the search text of the simple search) that offers the entries of a list in
    /// a drop down while the user types the current word.
    /// </summary>
    public class AFAutoCompleteRichTextBoxCtrl : AFRichTextBoxCtrl
    {
        private readonly AutoCompleteSupport mAutoComplete;

        public AFAutoCompleteRichTextBoxCtrl()
        {
            mAutoComplete = new AutoCompleteSupport(this);
            mAutoComplete.AutoCompleteChanging += delegate (object sender, AutoCompleteChangingArgs e) { OnAutoCompleteChanging(e); };
        }

        /// <summary>Raised before a suggestion replaces the word being typed; the handler may give other text.</summary>
        public event EventHandler<AutoCompleteChangingArgs> AutoCompleteChanging;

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
            mAutoComplete.TextChanged();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            mAutoComplete.LostFocus();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (mAutoComplete.ProcessKey(keyData))
                return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            if (mAutoComplete.DropDownVisible && (keyData == Keys.Tab || keyData == Keys.Up || keyData == Keys.Down))
                return true;
            return base.IsInputKey(keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                mAutoComplete.Dispose();
            base.Dispose(disposing);
        }
    }
}
