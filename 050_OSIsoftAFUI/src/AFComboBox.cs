using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The combo box of the AF user interface. It lists AF objects (or resource items) by name, keeps
    /// the chosen object as <see cref="AFSelection"/>, knows whether the user is editing it, commits the
    /// edit on Enter or on a choice and cancels it on Escape, raising <see cref="Commit"/> and
    /// <see cref="CancelEdit"/> the way the other editing controls do, and can be read-only.
    /// </summary>
    public class AFComboBox : ComboBox
    {
        private bool mReadOnly;
        private bool mEditing;
        private string mReadOnlyText;
        private string mTextCue;
        private object mInitialObject;

        public event CommitEventHandler Commit;
        public event CancelEditEventHandler CancelEdit;

        /// <summary>The tool tip of the box (derived boxes show the whole text of a shortened entry in it).</summary>
        protected readonly ToolTip toolTip = new ToolTip();

        public AFComboBox()
        {
            FormattingEnabled = true;
            TextCueColor = SystemColors.GrayText;
            VisibleChoice = true;
        }

        #region state

        /// <summary>The chosen object, or null.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object AFSelection
        {
            get
            {
                object item = SelectedItem;
                ComboResourceItem resourceItem = item as ComboResourceItem;
                if (resourceItem != null && !ReturnComboResourceItem)
                    return resourceItem.Tag;
                return item;
            }
            set
            {
                bool initializing = Initializing;
                Initializing = true;
                try
                {
                    int index = -1;
                    for (int i = 0; i < Items.Count && index < 0; i++)
                    {
                        object item = Items[i];
                        ComboResourceItem resourceItem = item as ComboResourceItem;
                        if (Equals(item, value) || (resourceItem != null && Equals(resourceItem.Tag, value)))
                            index = i;
                    }
                    SelectedIndex = index;
                    if (index < 0 && value != null && DropDownStyle != ComboBoxStyle.DropDownList)
                        Text = AFHelper.GetName(value);
                    mInitialObject = value;
                    mEditing = false;
                }
                finally
                {
                    Initializing = initializing;
                }
            }
        }

        /// <summary>What the user chose or typed: the chosen object, else the text.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object EditedObject
        {
            get { return SelectedIndex >= 0 ? AFSelection : (object)Text; }
            set { AFSelection = value; }
        }

        /// <summary>The text the user chose or typed.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string EditedObjectString
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>The grid cell the box edits as a grid's cell editor (a derived box that is an <see cref="IGridControl"/>).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFGridViewCell Cell { get; set; }

        /// <summary>Whether the box is shown (a grid places only a shown editor over its cell).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Active
        {
            get { return Visible; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PreventEditingSet { get; set; }

        public void CancelTheEditing()
        {
            CancelTheEdit();
        }

        /// <summary>Locks the box against the user's changes (as <see cref="ReadOnly"/>, but it keeps its tab stop).</summary>
        public void PreventChanges(bool bPrevent)
        {
            mReadOnly = bPrevent;
        }

        public void RefreshControl()
        {
        }

        public void SelectAllText()
        {
            SelectAll();
        }

        /// <summary>Whether the user changed the value since it was set.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Editing
        {
            get { return mEditing; }
        }

        public void SetEditing(bool editing)
        {
            mEditing = editing;
        }

        /// <summary>True while the value is set by code, so the change is not taken as an edit.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Initializing { get; set; }

        /// <summary>True until a value is set.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Uninitialized { get; set; } = true;

        /// <summary>Whether the user may not change the value; the text stays readable.</summary>
        [DefaultValue(false)]
        public virtual bool ReadOnly
        {
            get { return mReadOnly; }
            set
            {
                mReadOnly = value;
                TabStop = !value || DropDownStyle != ComboBoxStyle.DropDownList;
                Invalidate();
            }
        }

        /// <summary>Text shown instead of the value while read-only (for example "several values").</summary>
        public void SetReadOnlyText(string readOnlyText)
        {
            mReadOnlyText = readOnlyText;
            if (DropDownStyle != ComboBoxStyle.DropDownList)
                Text = readOnlyText;
        }

        public void ClearReadOnlyText()
        {
            mReadOnlyText = null;
        }

        /// <summary>Text shown in grey while the box is empty.</summary>
        public string TextCue
        {
            get { return mTextCue; }
            set
            {
                mTextCue = value;
                Invalidate();
            }
        }

        public Color TextCueColor { get; set; }

        public bool CommitOnEnterKey { get; set; } = true;

        /// <summary>With <see cref="CommitOnEnterKey"/>, Enter commits only while editing.</summary>
        public bool CommitOnEnterKeyOnlyOnEditing { get; set; }

        public bool IgnoreCancelKey { get; set; }

        /// <summary>Whether leaving the box while editing cancels the edit.</summary>
        public bool IssueCancelIfEditing { get; set; }

        /// <summary>Whether the choices drop down as soon as the box gets the focus.</summary>
        public bool DropImmediately { get; set; }

        /// <summary>Whether the box offers its choices (otherwise it only shows its text).</summary>
        public bool VisibleChoice { get; set; }

        /// <summary>Whether <see cref="AFSelection"/> returns resource items themselves rather than their values.</summary>
        public bool ReturnComboResourceItem { get; set; }

        /// <summary>Whether time values are converted between local and universal time.</summary>
        public bool ConvertBetweenLocalAndUniversalTime { get; set; }

        /// <summary>Whether time values are kept as AF times.</summary>
        public bool UseAFTime { get; set; }

        /// <summary>Element type of the array value the box edits, if any.</summary>
        public Type UnderlyingArrayType { get; set; }

        /// <summary>Whether the box is the editing control of a grid cell.</summary>
        public bool GridViewBase { get; set; }

        #endregion

        #region filling

        /// <summary>Fills the box with the objects of the list, shown by name.</summary>
        public void InitializeObject(IList list)
        {
            InitializeCombo(list, null);
        }

        /// <summary>
        /// Shows a value: a list fills the box; a Boolean offers True and False and chooses the value;
        /// anything else is chosen among the choices (or shown as text).
        /// </summary>
        public void InitializeObject(object inObj)
        {
            IList list = inObj as IList;
            if (list != null)
            {
                InitializeObject(list);
                return;
            }
            if (inObj is bool && !HoldsBooleanChoices())
            {
                InitializeCombo(new object[] { new ComboResourceItem(true), new ComboResourceItem(false) }, inObj);
                return;
            }
            AFSelection = inObj;
            Uninitialized = false;
        }

        private bool HoldsBooleanChoices()
        {
            foreach (object item in Items)
            {
                ComboResourceItem resourceItem = item as ComboResourceItem;
                if (!((resourceItem != null ? resourceItem.Tag : item) is bool))
                    return false;
            }
            return Items.Count > 0;
        }

        public void InitializeCombo(IList list, object selected)
        {
            bool initializing = Initializing;
            Initializing = true;
            try
            {
                BeginUpdate();
                Items.Clear();
                if (list != null)
                    foreach (object item in list)
                        if (item != null)
                            Items.Add(item);
                EndUpdate();
                Uninitialized = false;
                AFSelection = selected;
            }
            finally
            {
                Initializing = initializing;
            }
        }

        /// <summary>
        /// Sorts the list by name before the caller adds its objects to the box; the entries the box already
        /// holds, such as an "All" entry added first, stay.
        /// </summary>
        public void PrepareSort(IEnumerable list)
        {
            IAFList afList = list as IAFList;
            if (afList != null)
                afList.Sort(new SimpleSorter(false));
        }

        public void ClearList()
        {
            bool initializing = Initializing;
            Initializing = true;
            Items.Clear();
            Text = string.Empty;
            Initializing = initializing;
            Uninitialized = true;
        }

        public void UpdateSelectedIndex(int index)
        {
            bool initializing = Initializing;
            Initializing = true;
            SelectedIndex = index < Items.Count ? index : -1;
            Initializing = initializing;
        }

        public void SetFocus()
        {
            if (CanFocus)
                Focus();
        }

        /// <summary>Closes the drop-down list; true when it was open.</summary>
        public bool ForceDropDownClose()
        {
            if (!DroppedDown)
                return false;
            DroppedDown = false;
            return true;
        }

        /// <summary>AF objects are listed by name unless a display member is set.</summary>
        protected override void OnFormat(ListControlConvertEventArgs e)
        {
            IAFNamedObject named = e.ListItem as IAFNamedObject;
            if (named != null && string.IsNullOrEmpty(DisplayMember))
                e.Value = named.Name;
            base.OnFormat(e);
        }

        #endregion

        #region editing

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

        /// <summary>Hands the edit to the <see cref="Commit"/> handlers; a failed commit keeps editing.</summary>
        protected bool CommitEdit()
        {
            CommitEventArgs args = new CommitEventArgs(Text, EditedObject, null);
            OnCommit(args);
            if (args.CommitSuccessful)
            {
                mEditing = false;
                mInitialObject = AFSelection;
            }
            return args.CommitSuccessful;
        }

        /// <summary>Puts the value the box had before the edit back.</summary>
        protected void CancelTheEdit()
        {
            AFSelection = mInitialObject;
            OnCancelEdit(EventArgs.Empty);
        }

        /// <summary>A resized box that is not being typed in shows its text from the start (Mono leaves the
        /// edit part scrolled as far as a narrower box needed).</summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (DropDownStyle != ComboBoxStyle.DropDownList && !Focused)
                Select(0, 0);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (!Initializing)
                mEditing = true;
            base.OnTextChanged(e);
        }

        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            base.OnSelectionChangeCommitted(e);
            if (!Initializing && !mReadOnly)
            {
                mEditing = true;
                CommitEdit();
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (mReadOnly)
                e.Handled = true;
            base.OnKeyPress(e);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (!mReadOnly)
            {
                if (keyData == Keys.Enter && CommitOnEnterKey && (mEditing || !CommitOnEnterKeyOnlyOnEditing))
                {
                    CommitEdit();
                    return true;
                }
                if (keyData == Keys.Escape && !IgnoreCancelKey && mEditing)
                {
                    CancelTheEdit();
                    return true;
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnDropDown(EventArgs e)
        {
            if (mReadOnly || !VisibleChoice)
            {
                BeginInvoke(new MethodInvoker(() => DroppedDown = false));
                return;
            }
            base.OnDropDown(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (DropImmediately && !mReadOnly && VisibleChoice && Items.Count > 0)
                DroppedDown = true;
        }

        protected override void OnLeave(EventArgs e)
        {
            if (IssueCancelIfEditing && mEditing)
                CancelTheEdit();
            base.OnLeave(e);
        }

        #endregion

        /// <summary>Whether a window message shows that a UI Automation client listens to the control.</summary>
        internal static bool SubscribedAutomation(Message m, ref bool subscribed)
        {
            const int WM_GETOBJECT = 0x003D;
            if (m.Msg == WM_GETOBJECT)
                subscribed = true;
            return subscribed;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
