using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF.UI.Dialog
{
    /// <summary>
    /// A dialog that provides an AutoComplete dropdown functionality
    /// Fo a text edit control.
    /// </summary>
    internal class AFAutoCompleteDropdownDlg : Form
    {
        /// <summary>
        /// Caps the preferred height at 20 rows. More items are reached by scrolling.
        /// </summary>
        internal const int kMaximumItemCount = 20;
        private const int kPageCount = 10;

        public delegate void SelectedIndexChangedHandler(object sender, EventArgs e);

        private bool mListBoxMousePressed = false;

        private System.ComponentModel.IContainer components;
        private AFListBox listBox;

        /// <summary>
        /// Logical cursor, kept apart from the list box selection. -1 means nothing is highlighted
        /// or the cursor moved past an end.
        /// </summary>
        private int mSelectedIndex = -1;

        /// <summary>
        /// Drives PageCount, which is half this value. GetPreferredSize uses the constant instead.
        /// </summary>
        protected int mMaximumItemCount = kMaximumItemCount;

        /// <summary>
        /// Ctor
        /// </summary>
        public AFAutoCompleteDropdownDlg()
        {
            InitializeComponent();

            listBox.DoubleClick += new EventHandler(listBox_DoubleClick);
            listBox.SelectedIndexChanged += new EventHandler(listBox_SelectedIndexChanged);
        }

        /// <summary>
        /// Holds whether the form's listbox has the mouse pressed
        /// </summary>
        protected bool ListBoxMousePressed
        {
            get { return mListBoxMousePressed; }
            set { mListBoxMousePressed = value; }
        }

        /// <summary>
        /// Selection changed event
        /// </summary>
        [Description("Event Handler when selected index has changed in the list.")]
        [Category("AF")]
        public event SelectedIndexChangedHandler SelectedIndexChanged;

        /// <summary>
        /// Raises the selected Index Changed event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            // Fire the event if there is one.
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, e);
        }

        /// <summary>
        /// Selected index changed event
        /// </summary>
        private void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Note this change
            SelectedIndex = ListSelectedIndex;

            // SelectedIndex is updated before the event is raised, so handlers already see the new
            // index.
            OnSelectedIndexChanged(e);
        }

        /// <summary>
        /// Item has been double clicked event
        /// </summary>
        private void listBox_DoubleClick(object sender, EventArgs e)
        {
            // A double-click in the list is raised as the dropdown form's own DoubleClick.
            OnDoubleClick(e);
        }
        
        private StringList mOriginalList;

        /// <summary>
        /// Original list used to filter.
        /// </summary>
        protected StringList OriginalList
        {
            get
            {
                return mOriginalList;
            }
            set
            {
                mOriginalList = value;
            }
        }

        /// <summary>
        /// Do not allow the listbox to respond to the three different
        /// message, we give enough notifications to this guy anyway
        /// </summary>
        internal void EatWndProc(ref Message m)
        {
            // Hands the message to the list box for processing in its place.
            listBox.EatWndProc(ref m);
        }

        /// <summary>
        /// Does the autocomplete list contain the passed in string?
        /// </summary>
        /// <param name="str">search string</param>
        /// <returns>true if found; false if not</returns>
        public bool AutoCompleteContains(string str)
        {
            // Null or empty input never matches, even if the list holds such entries.
            if (string.IsNullOrEmpty(str))
                return false;

            if (mOriginalList == null || mOriginalList.Count <= 0)
                return false;

            return mOriginalList.Contains(str);
        }

        /// <summary>
        /// Sets the AutoComplete list
        /// </summary>
        /// <param name="list"></param>
        public void SetAutoCompleteList(StringList list)
        {
            // The visible list is emptied and stays empty until MatchesEntry loads the filtered
            // items.
            OriginalList = list;
            listBox.Items.Clear();

            SelectedIndex = -1;
        }

        /// <summary>
        /// Clears the autocomplete list
        /// </summary>
        public void ClearAutoComplete()
        {
            // Unlike SetAutoCompleteList, this leaves SelectedIndex unchanged.
            OriginalList = null;
            listBox.Items.Clear();
        }

        /// <summary>
        /// Determines if the mouse pointer is over this dropdown
        /// </summary>
        /// <param name="pt">The mouse pointer in screen coords</param>
        /// <returns>True or False depending on whether its over this dropdown</returns>
        internal bool ContainsPoint(Point pt)
        {
            return listBox.ContainsPoint(pt);
        }

        /// <summary>
        /// Determines if the mouse is over the vertical scrollbar
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        internal bool VerticalScrollbarContainsPoint(Point pt)
        {
            return listBox.VerticalScrollbarContainsPoint(pt);
        }

        /// <summary>
        /// Sets the listbox with the given list
        /// </summary>
        private void LoadTheListBox(StringList list)
        {
            listBox.Items.Clear();

            if (list == null || list.Count <= 0)
                return;

            foreach (string s in list)
            {
                // Empty strings are dropped. The list box has Sorted set, so items appear in
                // alphabetical order whatever order the source list has.
                if(!string.IsNullOrEmpty(s))
                    listBox.Items.Add(s);
            }
        }

        /// <summary>
        /// Returns the Item Count in the listbox within the popup
        /// </summary>
        public int ItemCount
        {
            get { return listBox.Items.Count; }
        }

        /// <summary>
        /// Sets the prefered form size
        /// </summary>
        /// <param name="proposedSize"></param>
        /// <returns></returns>
        public override System.Drawing.Size GetPreferredSize(Size proposedSize)
        {
            Size size = listBox.GetPreferredSize(proposedSize);

            // Example: 35 items give 20 rows, and 5 items of 13 px give 5 * 13 + 4 = 69 px. An
            // empty list gives 1 * 0 + 4 = 4 px, because ListItemHeight is 0 when empty.
            int height = (listBox.Items.Count > kMaximumItemCount) ? kMaximumItemCount : listBox.Items.Count;
            if (height <= 0)
                height = 1;
            size.Height = (height * ListItemHeight) + 4;

            return size;
        }
        
        /// <summary>
        /// OnVisibleChanged
        /// </summary>
        /// <param name="e"></param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if(! this.Visible)
            {
                // Hiding resets both selections, so the next time it is shown nothing is
                // highlighted.
                ListSelectedIndex = -1;
                SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Selected Index - the index last selected
        /// </summary>
        protected int SelectedIndex
        {
            get
            {
                return mSelectedIndex;
            }
            set
            {
                mSelectedIndex = value;
            }
        }

        /// <summary>
        /// Item Height
        /// </summary>
        private int ListItemHeight
        {
            get
            {
                if (listBox.Items.Count > 0)
                    return listBox.ItemHeight;
                else
                     return 0;
            }
        }

        /// <summary>
        /// Selected Index
        /// </summary>
        private int ListSelectedIndex
        {
            get
            {
                // Returns -1 unless exactly one item is selected.
                if (listBox.SelectedIndices.Count == 1)
                    return listBox.SelectedIndices[0];

                return -1;
            }
            set
            {
                listBox.SelectedIndices.Clear();

                // An out-of-range value, including -1, leaves the selection cleared. Any failure
                // from Add is ignored and has the same result.
                if ((value >= 0) && (value < listBox.Items.Count))
                {
                    try
                    {
                        listBox.SelectedIndices.Add(value);
                    }
                    catch (Exception)
                    {

                    }
                }
            }

        }

        /// <summary>
        /// The current selection
        /// </summary>
        public string CurrentSelection
        {
            get 
            {
                string selectedString = string.Empty;

                // Returns an empty string, not null, when nothing is selected.
                if (ListSelectedIndex >= 0)
                    selectedString = listBox.Items[ListSelectedIndex].ToString();

                return selectedString;
            }
        }

        private bool mCorrectPipeSymbol;

        /// <summary>
        /// Sets whether to correct the PIpe symbol or not
        /// </summary>
        internal bool CorrectPipeSymbol
        {
            get
            {
                return mCorrectPipeSymbol;
            }
            set
            {
                mCorrectPipeSymbol = value;
            }
        }

        private bool mAllowMatchAllCheck;

        internal bool AllowMatchAllCheck
        {
            get
            {
                return mAllowMatchAllCheck;
            }
            set
            {
                mAllowMatchAllCheck = value;
            }
        }

        private const string kMatchesAll = "*";

        internal const string kMatchAll = "*";

        /// <summary>
        /// Does this string match this object
        /// </summary>
        /// <param name="text"></param>
        /// <param name="str"></param>
        /// <param name="caseInsensitive"> comparison criterion </param>
        /// <returns>true if this string segment matches the object completely</returns>
        private bool MatchesObject(string text, string str, bool caseInsensitive)
        {
            // Two empty values match each other. Only one empty value never matches.
            if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(str))
                return true;

            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(str))
                return false;

            // When AllowMatchAllCheck is set, an exact "*" pattern matches every non-empty text.
            if (AllowMatchAllCheck && str.Equals(kMatchesAll, System.StringComparison.Ordinal))
                return true;

            // check if the string starts with our preferred comparison
            // InvariantComparison does not work here. So just CurrentCulture 
            // or CurrentCultureIgnoreCase
            var comparisonResult = (caseInsensitive)
                ? System.StringComparison.CurrentCultureIgnoreCase
                : System.StringComparison.CurrentCulture;

            // Pipe correction is applied only to the pattern, not to the list entries.
            if (CorrectPipeSymbol)
                str = SelectAttributeTemplatesDialog.CorrectPipeSymbol(str);

            // Prefix match only. For example, "Tem" matches "Temperature" but not "AirTemp".
            if (text.StartsWith(str, comparisonResult))
                return true;

            return false;
        }

        /// <summary>
        /// Searches the original list looking for things that start with the passed in string
        /// </summary>
        /// <param name="str"></param>
        /// <param name="caseInsensitive"></param>
        public bool ListEntryStartsWith(string str, bool caseInsensitive)
        {
            if (string.IsNullOrEmpty(str))
                return false;

            if (mOriginalList == null || mOriginalList.Count <= 0)
                return false;

            int count = mOriginalList.Count;
            for (int i = 0; i < count; i++)
            {
                string text = mOriginalList[i];
                if (string.IsNullOrEmpty(text))
                    continue;

                if (MatchesObject(text, str, caseInsensitive))
                    return true;
            }

            return false;
        }

        internal static string MatchAll
        {
            get
            {
                return kMatchesAll;
            }
        }
        /// <summary>
        /// Searches the original list looking for things that start with the passed in string
        /// and sets the list box with these items
        /// </summary>
        /// <param name="str"></param>
        /// <param name="caseInsensitive"></param>
        public bool MatchesEntry(string str, bool caseInsensitive)
        {
            if(string.IsNullOrEmpty(str))
                return false;

            // Here "*" selects every entry whether or not AllowMatchAllCheck is set.
            bool matchAllCheck = string.Equals(str, MatchAll, System.StringComparison.OrdinalIgnoreCase);

            if (mOriginalList == null || mOriginalList.Count <= 0)
                return false;

            int count = mOriginalList.Count;
            StringList newList = new StringList();

            bool matchesFlag = false;

            for(int i = 0; i < count; i++)
            {
                string text = mOriginalList[i];
                if(string.IsNullOrEmpty(text))
                    continue;

                if (matchAllCheck || MatchesObject(text, str, caseInsensitive))
                {
                    matchesFlag = true;
                    newList.Add(text);
                }
            }

            // The list box is reloaded even when nothing matched, which leaves it empty.
            LoadTheListBox(newList); 

            return matchesFlag;
        }

        /// <summary>
        /// Maximum Item Count
        /// </summary>
        public int MaximumItemCount
        {
            get
            {
                return mMaximumItemCount;
            }
            set
            {
                mMaximumItemCount = value;

            }
        }

        /// <summary>
        /// Page of text
        /// </summary>
        private int PageCount
        {
            get
            {
                // With the default maximum of 20, Page Up and Page Down move 10 items.
                return MaximumItemCount / 2;
            }
        }
        /// <summary>
        /// Selects the next amount in the list
        /// </summary>
        private int Next(int currentSelectedIndex, int increment)
        {
            // Returns -1 when the logical index is already on the last item, and clears the
            // highlight. Returns 0 when nothing is highlighted. Otherwise it moves by increment
            // and stops at the last item: with 15 items, index 8 and increment 10 give 14. On an
            // empty list the last index is -1, so a cursor at -1 returns -1.
            int indexAtBottom = listBox.Items.Count - 1;

            // Check to see if we're already at the bottom of the list
            int currentIndex = SelectedIndex;
            if (currentIndex == indexAtBottom)
            {
                ListSelectedIndex = -1;
                return -1;
            }

            // Nothing highlighted in list
            if (currentSelectedIndex < 0 || currentIndex < 0)
                return 0;

            // Moving to the next index
            currentIndex += increment;

            // Has the user moved past the size of the index?
            if (currentIndex > indexAtBottom)
                currentIndex = indexAtBottom;

            return currentIndex;
        }

        /// <summary>
        /// Selects the prior amount in the list
        /// </summary>
        /// <param name="currentSelectedIndex"></param>
        /// <param name="decrement"></param>
        /// <returns></returns>
        private int Prior(int currentSelectedIndex, int decrement)
        {
            // Check to see if we're already at the top of the list
            int itemCount = listBox.Items.Count;
            // Returns -1 when the logical index is at 0, and clears the highlight. When nothing is
            // highlighted it jumps to the last item. Otherwise it moves back and stops at 0: index
            // 12 with decrement 10 gives 2, and index 5 gives 0.
            int indexAtBottom = itemCount - 1;

            int currentIndex = SelectedIndex;
            if (currentIndex == 0)
            {
                ListSelectedIndex = -1;
                return -1;
            }

            // Nothing highlighted in list - so highlight bottom
            if (currentSelectedIndex < 0 || currentIndex < 0)
                return indexAtBottom;

            // Handles a logical index that is beyond the list, as can happen after refiltering
            // shrinks the list.
            if (currentIndex >= itemCount)
            {
                if (currentSelectedIndex != indexAtBottom)
                    currentIndex = indexAtBottom;
                else
                    currentIndex = indexAtBottom - decrement;
            }
            else
                currentIndex -= decrement;

            if (currentIndex < 0)
                currentIndex = 0;

            return currentIndex;
        }

        /// <summary>
        /// Key states for selecting an item from the dropdown
        /// </summary>
        public enum SelectionState 
        { 
            EmptyList, 
            InvalidKey, 
            PastTop, 
            PastBottom, 
            Selected 
        };

        /// <summary>
        /// Selects the next or prior item in the list, given the key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns>True if valid key, false if invalid</returns>
        public bool SelectEntry(Keys key, out SelectionState state)
        {
            // While hidden no key is handled and the selection stays unchanged.
            if (!this.Visible)
            {
                state = SelectionState.InvalidKey;
                return false;
            }

            state = SelectionState.Selected;

            int currentSelectedIndex = ListSelectedIndex;
            int itemCount = listBox.Items.Count;

            // For navigation keys, EmptyList can be overwritten below by PastTop or PastBottom.
            // For any other key it is overwritten by InvalidKey.
            if (itemCount <= 0)
                state = SelectionState.EmptyList;

            // Check to see if the key is valid
            bool valid = true;
            switch (key)
            {
                case Keys.Next:
                    SelectedIndex = Next(currentSelectedIndex, PageCount);
                    break;

                case Keys.Prior:
                    SelectedIndex = Prior(currentSelectedIndex, PageCount);
                    break;

                case Keys.Up:
                    SelectedIndex = Prior(currentSelectedIndex, 1);
                    break;

                case Keys.Down:
                    SelectedIndex = Next(currentSelectedIndex, 1);
                    break;

                default:
                    state = SelectionState.InvalidKey;
                    valid = false;
                    break;
            }

            // Select the item in the list
            if (valid)
            {
                if (SelectedIndex < 0)
                    state = SelectionState.PastTop;
                else if (SelectedIndex >= itemCount)
                    state = SelectionState.PastBottom;

                // The list box follows the logical index. An out-of-range index just clears its
                // selection.
                ListSelectedIndex = SelectedIndex;
            }
            return valid;
        }

        /// <summary>
        /// Highlights the item closest to the given cursor
        /// </summary>
        public int HighlightItem(System.Drawing.Point screenPoint)
        {
            return listBox.HighlightItem(screenPoint);
        }

        /// <summary>
        /// Is the text passed in the only text in the box?
        /// </summary>
        /// <param name="text"></param>
        public bool ContainsThisTextOnly(string text)
        {
            return listBox.ContainsThisTextOnly(text);
        }

        /// <summary>
        /// Checks whether the window handles have been created.
        /// </summary>
        internal void DisplayWindowHandles()
        {
            if (!this.IsHandleCreated)
                return;

            if (!listBox.IsHandleCreated)
                return;
        }

        /// <summary>
        /// Gets the list box, if its handle has been created.
        /// </summary>
        /// <returns></returns>
        internal Control GetListBox()
        {
            // Returns null until both the form handle and the list box handle exist.
            if (!this.IsHandleCreated)
                return null;

            if (!listBox.IsHandleCreated)
                return null;

            return listBox;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFAutoCompleteDropdownDlg));
            this.listBox = new OSIsoft.AF.UI.Dialog.AFListBox();
            this.SuspendLayout();
            // 
            // listBox
            // 
            resources.ApplyResources(this.listBox, "listBox");
            this.listBox.Name = "listBox";
            this.listBox.Sorted = true;

            // 
            // AFAutoCompleteDropdownDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.listBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AFAutoCompleteDropdownDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
