using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The button of the AF user interface. Besides a push button it serves as the small image button of
    /// the editing controls (find, dialog and menu buttons of a text box): it then shows an image of the
    /// small-button image list, can be hidden by its owner (<see cref="IsVisible"/>), and commits or
    /// cancels the owner's edit on Enter and Escape like the other editing controls.
    /// </summary>
    public class AFButton : Button
    {
        private int mSmallButtonImageIndex = -1;

        public event CommitEventHandler Commit;
        public event CancelEditEventHandler CancelEdit;

        /// <summary>Index of the image shown from the button's image list, or -1 for text only.</summary>
        [DefaultValue(-1)]
        public int SmallButtonImageIndex
        {
            get { return mSmallButtonImageIndex; }
            set
            {
                mSmallButtonImageIndex = value;
                if (ImageList != null && value >= 0 && value < ImageList.Images.Count)
                    ImageIndex = value;
            }
        }

        /// <summary>Whether the owner shows the button; unlike <see cref="Control.Visible"/> it holds while the owner is hidden.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsVisible
        {
            get { return mIsVisible; }
            set { Visible = value; }
        }
        private bool mIsVisible = true;

        /// <summary>Records the button's own visibility (set in code or from its owner's resources).</summary>
        protected override void SetVisibleCore(bool value)
        {
            mIsVisible = value;
            base.SetVisibleCore(value);
        }

        /// <summary>Whether the button offers a choice (a menu) rather than an action.</summary>
        public bool VisibleChoice { get; set; }

        public bool CommitOnEnterKey { get; set; }

        public bool CommitOnEnterKeyOnlyOnEditing { get; set; }

        public bool IgnoreCancelKey { get; set; }

        protected virtual void OnCommit(CommitEventArgs e)
        {
            CommitEventHandler handler = Commit;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnCancelEdit(EventArgs e)
        {
            CancelEditEventHandler handler = CancelEdit;
            if (handler != null)
                handler(this, e);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter && CommitOnEnterKey && !CommitOnEnterKeyOnlyOnEditing)
            {
                OnCommit(new CommitEventArgs(Text, Tag, null));
                return true;
            }
            if (keyData == Keys.Escape && !IgnoreCancelKey && CancelEdit != null)
            {
                OnCancelEdit(EventArgs.Empty);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
    }
}
