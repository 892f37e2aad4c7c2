/*
 * A drop-down made of three child controls inside one panel: a combo box that shows a one-line
 * summary of the checked items, a checked list box that appears under it when opened, and a link
 * label under the list. Items are AFCheckedListComboBoxItem objects kept in the checked list box;
 * Add rejects duplicate tags, sorts if asked, then recomputes the sizes that opening uses. Opening
 * grows the panel to droppedDownHeight and gives the list mouse capture, so a click anywhere
 * reaches the list, which closes the panel again. Each check change passes through the list's
 * OnItemCheck, which raises ItemChecked and rebuilds the summary text, joined with Seperator and
 * cut with an ellipsis suffix to fit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Drawing;
using OSIsoft.AF.UI.Win32;

namespace OSIsoft.AF.UI
{
    internal class AFCheckedListComboBox : Panel
    {
        #region Member variables

        /// <summary>
        /// Holds the items and their check marks; it is hidden and disabled whenever the panel is
        /// closed.
        /// </summary>
        private AFCheckedListBox mbAFCheckedListBox;
        /// <summary>
        /// The always-visible part; its single item is the summary text produced by
        /// GetCheckedItemsStringWithEllipses.
        /// </summary>
        private AFComboBoxOverLoad mbAFComboBox;
        private LinkLabel mbHyperLink;
        /// <summary>
        /// Panel height while open, computed by ResizeAfterAdd and applied by CustomDropDown; it
        /// stays 0 until the first Add or ClearList that has something to clear.
        /// </summary>
        private int droppedDownHeight;
        /// <summary>
        /// Panel height while closed; the constructor and OnResize replace the initial 21 with the
        /// combo box's real height.
        /// </summary>
        private int closedHeight = 21;
        /// <summary>
        /// Link height derived from the font; HyperLinkVisible copies it into linkHeight.
        /// </summary>
        private int linkHeightFixed = 13;
        /// <summary>
        /// Starts at 0 and changes only in the HyperLinkVisible setter, so until that setter runs
        /// the layout reserves no room for the link.
        /// </summary>
        private int linkHeight;
        /// <summary>
        /// List height is checkListBoxHeight for the first row plus checkListBoxAddittionalItem per
        /// further row; with a text height of 13 these are 19 and 15, and four items give 19 + 3 *
        /// 15 = 64 pixels.
        /// </summary>
        private int checkListBoxHeight = 19;
        private int checkListBoxAddittionalItem = 15;
        protected bool mbcloseOnMouseLeave;
        protected bool mbDroppedDown;
        protected bool mbUseHyperLinkCustomEvent;
        protected bool mbHyperLinkVisible = true;
        protected bool mbReadOnly;
        protected bool mbDisabled;
        /// <summary>
        /// Starts as the current culture's list separator; the constructor appends a space when it
        /// is one character long, so "," becomes ", ".
        /// </summary>
        private string mbSeperator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
        /// <summary>
        /// True only while ResizeAfterAdd runs; CustomDropClose does nothing while it is set.
        /// </summary>
        protected bool mbInResize;
        private string mbNothingCheckedString = OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry;
        /// <summary>
        /// Shown instead of the checked items when ReadOnly is true (see UpdateComboText).
        /// </summary>
        private string mbReadOnlyString = string.Empty;
        private string mbHyperLinkText = OSIsoft.AF.UI.Properties.Resources.HYPERLINK_Set;
        /// <summary>
        /// Last text given to ComboText; SetToolTipValues also uses it as the tooltip text of the
        /// panel and the combo box.
        /// </summary>
        private string mbText = string.Empty;
        protected bool mbUninitialized = true;
        protected bool mbAutoEllipses = true;
        protected AFCheckedListComboBoxSortOption mbSortOption = AFCheckedListComboBoxSortOption.None;
        /// <summary>
        /// Shared with the nested list box, which sets the full summary text on it for the panel
        /// and the combo box.
        /// </summary>
        private ToolTip mbActiveToolTip = new ToolTip();
        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// Builds the three children and sizes them from the font; their final positions are set
        /// later by ResizeAfterAdd and OnResize.
        /// </summary>
        public AFCheckedListComboBox()
        {
            this.BackColor = Color.Transparent;
            this.Visible = true;
            mbAFComboBox = new AFComboBoxOverLoad(this);
            mbAFCheckedListBox = new AFCheckedListBox(this);
            mbHyperLink = new LinkLabel();

            this.Controls.Add(mbAFComboBox);
            this.Controls.Add(mbAFCheckedListBox);
            this.Controls.Add(mbHyperLink);

            //*******************
            //UI Components
            //*******************

            closedHeight = mbAFComboBox.Height;
            // Row heights follow the measured height of a sample string in the panel's font, using
            // the same formula as OnResize.
            int textHeight = TextRenderer.MeasureText("Test", this.Font).Height;
            checkListBoxHeight = textHeight + 6;
            checkListBoxAddittionalItem = textHeight + 2;
            linkHeightFixed = textHeight;

            mbAFComboBox.Location = this.Location;
            mbAFComboBox.Visible = true;
            mbAFComboBox.Name = "DropDown";
            mbAFComboBox.Size = new Size(this.Size.Width, closedHeight);

            // The list stays hidden and disabled until CustomDropDown shows it.
            mbAFCheckedListBox.Visible = false;
            mbAFCheckedListBox.Enabled = false;
            mbAFCheckedListBox.Size = new Size((this.Size.Width - 2), 10);
            mbAFCheckedListBox.Location = new Point(this.Location.X + 1, this.Location.Y + closedHeight);

            mbHyperLink.Name = "Set";
            mbHyperLink.Size = new Size(this.Size.Width - 2, linkHeight);
            mbHyperLink.BackColor = System.Drawing.SystemColors.Window;
            // linkHeight is still 0 here, so the link is placed directly against the bottom of the
            // list.
            mbHyperLink.Location = new Point(this.Location.X + 1, mbAFCheckedListBox.Size.Height + mbAFCheckedListBox.Location.Y - linkHeight - 2);
            mbHyperLink.Text = "Set";
            mbHyperLink.Visible = false;
            mbHyperLink.Enabled = false;

            // Leaving the link closes the panel (see MouseLeaveHyperLink); clicking it goes
            // through mbSetLink_Click.
            mbHyperLink.MouseLeave += new EventHandler(MouseLeaveHyperLink);
            mbHyperLink.Click += new EventHandler(mbSetLink_Click);

            // Adds a space after a one-character separator so joined item texts read as "A, B"
            // rather than "A,B".
            if (this.Seperator.Length == 1)
            {
                this.Seperator = this.Seperator + ' ';
            }
        }

        /// <summary>
        /// On disposing, frees the three child controls and the shared tooltip before the panel
        /// itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.CheckedListBox.Dispose();
                this.ComboBox.Dispose();
                this.HyperLink.Dispose();
                this.ActiveToolTip.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Public Methods/Properties

        /// <summary>
        /// With UseHyperLinkCustomEvent set, a link click only moves focus to the link and
        /// LinkClicked is not raised; otherwise LinkClicked is raised through Link_Click.
        /// </summary>
        private void mbSetLink_Click(object sender, EventArgs e)
        {
            if (UseHyperLinkCustomEvent) 
            {
                this.mbHyperLink.Focus();
            }
            else
            {
                Link_Click(e);
            }            
        }

        public LinkLabel HyperLink
        {
            get { return mbHyperLink; }
        }

        public string Seperator
        {
            get { return mbSeperator; }
            set { mbSeperator = value; }
        }

        /// <summary>
        /// Calls the panel's base OnMouseLeave directly, which raises the panel's MouseLeave event
        /// without running this class's OnMouseLeave override.
        /// </summary>
        private void MouseLeaveHyperLink(object sender, EventArgs e)
        {
            base.OnMouseLeave(e);
            if (this.CloseOnMouseLeave)
            {
                bool focusedOnCheckedListBox = this.CheckedListBox.Focused;

                Point pointPosition = this.mbHyperLink.PointToClient(Cursor.Position);
                // Closes only when the cursor left the link to the left, below or to the right;
                // leaving upward, back into the list, keeps the panel open.
                if (pointPosition.X <= 0 || pointPosition.Y >= this.mbHyperLink.Size.Height || 
                    (pointPosition.X >= this.mbHyperLink.Size.Width))
                {
                   this.CustomDropClose();
                   // Focus is moved back to the combo box only when the list had it, since the
                   // list is now hidden.
                   if (focusedOnCheckedListBox)
                   {
                       this.ComboBox.Focus();
                   }
                }
            }
        }

        public AFComboBoxOverLoad ComboBox
        {
            get { return mbAFComboBox; }
        }

        public AFCheckedListBox CheckedListBox
        {
            get { return mbAFCheckedListBox; }
        }

        /// <summary>
        /// Returns early on an empty list, so clearing an empty list neither resizes nor repaints.
        /// </summary>
        public void ClearList()
        {
            if (this.CheckedListBox.Items.Count == 0)
            {
                return;                
            }
            this.CheckedListBox.Items.Clear();            
            this.ResizeAfterAdd();
            this.ComboBox.Invalidate();            
        }

        /// <summary>
        /// An item whose Tag Equals the tag of an item already present is silently ignored.
        /// </summary>
        public void Add(AFCheckedListComboBoxItem Item)
        {
            if (ItemTagAlreadyPresent(Item.Tag))
            {
                return;
            }

            // IsAdding makes the list's OnItemCheck let the initial check state through without
            // raising ItemChecked; it stays set through the sort, which re-adds every item.
            CheckedListBox.IsAdding = true;
            // mIndex records the insertion position; after a sort the Index property finds the
            // real position by scanning tags.
            Item.mIndex = CheckedListBox.Items.Add(Item, Item.CheckedState);
            SortItems(CheckedListBox, SortOption);
            // The parent link is set only after the item is in the list, so the item's Checked and
            // CheckedState setters start driving the list box from here on.
            Item.mAFCheckedListComboBoxParent = this;
            CheckedListBox.IsAdding = false;
            this.ResizeAfterAdd();
            this.ComboBox.Invalidate();
        }

        /// <summary>
        /// Compares with Equals, so two distinct objects that are equal count as duplicates here,
        /// unlike the reference comparisons in GetItemIndex and GetItemFromTag.
        /// </summary>
        private bool ItemTagAlreadyPresent(object Tag)
        {
            foreach (AFCheckedListComboBoxItem item in CheckedListBox.Items)
            {
                if (item.Tag.Equals(Tag))
                {
                    return true;
                }                
            }

            return false;
        }

        /// <summary>
        /// Sorts by copying the items out, sorting the copy, then clearing and re-adding them; None
        /// leaves the current order untouched.
        /// </summary>
        private void SortItems(CheckedListBox objectCollection, AFCheckedListComboBoxSortOption SortOption)
        {
            if (SortOption == AFCheckedListComboBoxSortOption.None)
            {
                return;
            }

            List<AFCheckedListComboBoxItem> tmpArrayList = new List<AFCheckedListComboBoxItem>();
            foreach (object objTmp in objectCollection.Items)
            {
                tmpArrayList.Add((AFCheckedListComboBoxItem) objTmp);
            }

            switch (SortOption)
            {
                case AFCheckedListComboBoxSortOption.TagAscending:
                    {
                        tmpArrayList.Sort(delegate(AFCheckedListComboBoxItem a, AFCheckedListComboBoxItem b)
                        {
                            // Tags are compared through their ToString values with string
                            // CompareTo, so the tags 10 and 9 sort as "10" before "9".
                            return a.Tag.ToString().CompareTo(b.Tag.ToString());
                        });
                        break;
                    }
                case AFCheckedListComboBoxSortOption.TagDescending:
                    {
                        tmpArrayList.Sort(delegate(AFCheckedListComboBoxItem a, AFCheckedListComboBoxItem b)
                        {
                            return b.Tag.ToString().CompareTo(a.Tag.ToString());
                        });
                        break;
                    }
                case AFCheckedListComboBoxSortOption.TextAscending:
                    {
                        tmpArrayList.Sort(delegate(AFCheckedListComboBoxItem a, AFCheckedListComboBoxItem b)
                        {
                            return a.Text.ToString().CompareTo(b.Text.ToString());
                        });
                        break;
                    }
                case AFCheckedListComboBoxSortOption.TextDescending:
                    {
                        tmpArrayList.Sort(delegate(AFCheckedListComboBoxItem a, AFCheckedListComboBoxItem b)
                        {
                            return b.Text.ToString().CompareTo(a.Text.ToString());
                        });
                        break;
                    }
            }
            
            // Clearing drops the list box's check marks, so they are restored below from each
            // item's own Checked and CheckedState fields, not from the marks the list box showed
            // before.
            objectCollection.Items.Clear();
            int k = 0;
            foreach (AFCheckedListComboBoxItem objTmp in tmpArrayList)
            {
                objectCollection.Items.Add(objTmp);
                // Only items whose Checked flag is true get their state reapplied at position k;
                // every other item comes back unchecked.
                if (objTmp.Checked)
                {
                    objectCollection.SetItemCheckState(k, objTmp.CheckedState);
                }                
                k++;
            }
        }

        /// <summary>
        /// Lays out the list and link at panel-relative positions below the combo box and computes
        /// the open height; the closed panel keeps its size.
        /// </summary>
        private void ResizeAfterAdd()
        {
            mbInResize = true;

            // With closedHeight 21, three items, default row sizes and linkHeight 13: list height
            // 19 + 2 * 15 = 49, droppedDownHeight 21 + 49 + 13 + 1 = 84, link at y = 84 - 13 - 1 =
            // 70, right under the list.
            CheckedListBox.Size = new Size(this.Width - 2, checkListBoxHeight + ((CheckedListBox.Items.Count - 1) * checkListBoxAddittionalItem));
            droppedDownHeight = closedHeight + CheckedListBox.Size.Height + linkHeight + 1;
            
            CheckedListBox.Location = new Point(1, closedHeight);
            mbHyperLink.Location = new Point(1, droppedDownHeight - linkHeight - 1);

            mbInResize = false;
        }

        /// <summary>
        /// Tags are matched by reference (== on object), so a boxed value or an equal but distinct
        /// object gives -1.
        /// </summary>
        public int GetItemIndex(AFCheckedListComboBoxItem Item)
        {
            if (this.CheckedListBox != null && Item != null)
            {
                for (int i = 0; i < CheckedListBox.Items.Count; i++)
                {
                    if (Item.Tag == ((AFCheckedListComboBoxItem)CheckedListBox.Items[i]).Tag)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Same reference comparison as GetItemIndex, starting from a bare tag; -1 when nothing
        /// matches.
        /// </summary>
        public int GetItemIndexFromTag(Object Tag)
        {
            if (this.CheckedListBox != null)
            {
                for (int i = 0; i < CheckedListBox.Items.Count; i++)
                {
                    if (Tag == ((AFCheckedListComboBoxItem) CheckedListBox.Items[i]).Tag)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the first item whose Tag is the same object, or null.
        /// </summary>
        public AFCheckedListComboBoxItem GetItemFromTag(Object Tag)
        {
            if (this.CheckedListBox != null)
            {
                for (int i = 0; i < CheckedListBox.Items.Count; i++)
                {
                    if (Tag == ((AFCheckedListComboBoxItem) CheckedListBox.Items[i]).Tag)
                    {
                        return (AFCheckedListComboBoxItem) CheckedListBox.Items[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Out-of-range indexes, negative or past the end, give null instead of an exception.
        /// </summary>
        public AFCheckedListComboBoxItem GetItem(int Index)
        {
            if ((Index<0) || (Index>=this.CheckedListBox.Items.Count))
            {
                return null;
            }
            return (AFCheckedListComboBoxItem) this.CheckedListBox.Items[Index];            
        }

        /// <summary>
        /// Opens the panel; it does nothing while read-only or while there are no items to show.
        /// </summary>
        internal void CustomDropDown()
        {
            if (ReadOnly)
            {
                return;
            }
            if (CheckedListBox.Items.Count == 0)
            {
                return;
            }
            
            // Growing the panel to droppedDownHeight is what makes the list and link visible,
            // since they lie below closedHeight.
            this.Size = new Size(this.Width, droppedDownHeight);

            this.CheckedListBox.Visible = true;
            this.CheckedListBox.Enabled = true;

            if (mbHyperLinkVisible)
            {
                HyperLink.Visible = true;
                HyperLink.Enabled = true;                
            }

            CheckedListBox.Focus();
            CheckedListBox.Select();
            if (CheckedListBox.Items.Count > 0)
            {                
                // The first item is selected so arrow keys start from the top of the list.
                CheckedListBox.SelectedIndex = 0;
            }
            DroppedDown = true;
            // With capture, clicks outside the list still arrive at the list's OnMouseDown, which
            // closes the panel; OnMouseCaptureChanged takes capture back while DroppedDown stays
            // true.
            CheckedListBox.Capture = true;
            this.ActiveToolTip.RemoveAll();
            this.Invalidate();
        }
        /// <summary>
        /// Closes the panel; skipped while read-only or while ResizeAfterAdd is running.
        /// </summary>
        internal void CustomDropClose()
        {
            if (ReadOnly)
            {
                return;
            }
            if (mbInResize)
            {
                return;
            }
            this.Size = new Size(this.Width, closedHeight);

            this.CheckedListBox.Visible = false;
            this.CheckedListBox.Enabled = false;
            if (HyperLinkVisible)
            {
                HyperLink.Visible = false;
                HyperLink.Enabled = false;
            }
            // DroppedDown is cleared before capture is released so the list's
            // OnMouseCaptureChanged does not take capture back.
            DroppedDown = false;
            CheckedListBox.Capture = false;
            this.Invalidate();
            // The parent is repainted because the area the open panel covered has to be drawn
            // again.
            this.Parent.Invalidate();

        }

        /// <summary>
        /// While open, a highlight-coloured border is drawn around the whole panel.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (DroppedDown)
            {
                Rectangle toDraw = ClientRectangle;

                ControlPaint.DrawBorder(e.Graphics, toDraw, SystemColors.Highlight, ButtonBorderStyle.Solid);    
            }
        }
        /// <summary>
        /// Re-measures row heights when the combo box height has changed, then resizes the children
        /// to the new width and refits the summary text.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            if (closedHeight != mbAFComboBox.Height)
            {
                closedHeight = mbAFComboBox.Height;
                int textHeight = TextRenderer.MeasureText("Test", this.Font).Height;
                checkListBoxHeight = textHeight + 6;
                checkListBoxAddittionalItem = textHeight + 2;
                linkHeightFixed = textHeight;
            }

            mbAFComboBox.Size = new Size(this.Size.Width, closedHeight);

            mbAFCheckedListBox.Size = new Size(this.Width - 2, checkListBoxHeight + ((mbAFCheckedListBox.Items.Count - 1) * checkListBoxAddittionalItem));
            mbHyperLink.Size = new Size(this.Size.Width - 2, linkHeight);

            // The link sits directly under the list here; droppedDownHeight is not recomputed by a
            // resize.
            mbHyperLink.Location = new Point(1, mbAFCheckedListBox.Location.Y + mbAFCheckedListBox.Size.Height);
            base.OnResize(eventargs);
            // Rebuilds the text so the ellipsis cut matches the new width.
            this.ComboText = ComboBox.GetCheckedItemsStringWithEllipses();
            this.Invalidate();
            mbAFComboBox.Invalidate();
        }

        /// <summary>
        /// With CloseOnMouseLeave set, leaving the panel closes it and gives focus to the combo
        /// box; pending tooltips are cleared in every case.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (this.CloseOnMouseLeave)
            {
                bool focusedOnCheckedListBox = this.CheckedListBox.Focused;
                CustomDropClose();
                if (focusedOnCheckedListBox)
                {
                    this.ComboBox.Focus();                    
                }
                this.ComboBox.Focus();
            }
            this.ActiveToolTip.RemoveAll();
        }

        /// <summary>
        /// Focus given to the panel is passed on to the combo box.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            mbAFComboBox.Focus();
        }

        /// <summary>
        /// Disabled turns the combo box's Enabled off, so the panel shows the combo box's tooltip
        /// text itself, just below the combo box.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            if (Disabled)
            {
                String toolTipText = ActiveToolTip.GetToolTip(this.ComboBox);
                ActiveToolTip.Show(toolTipText, this.ComboBox, 0, this.ComboBox.Height);
            }
        }

        /// <summary>
        /// Down and Right open the panel and mark the key handled.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Right)
            {
                CustomDropDown();
                e.Handled = true;
            }            
            base.OnKeyDown(e);
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised from the list's OnItemCheck before the list box applies the change, so handlers
        /// read the new value from NewValue.
        /// </summary>
        public event System.EventHandler<ItemCheckEventArgs> ItemChecked;
        public virtual void Item_Checked(ItemCheckEventArgs e)
        {
            if (ItemChecked != null)
            {
                ItemChecked(this, e);
            }
        }

        /// <summary>
        /// Raised by a link click unless UseHyperLinkCustomEvent is set.
        /// </summary>
        public event System.EventHandler<EventArgs> LinkClicked;
        public virtual void Link_Click(EventArgs e)
        {
            if (LinkClicked != null)
            {
                LinkClicked(this, e);
            }
        }

        #endregion

        #region Nested class - AFComboBoxOverLoad
        /// <summary>
        /// Combo box whose only item is the summary text; mouse clicks and the Down key open and
        /// close the panel instead of a native drop-down.
        /// </summary>
        internal class AFComboBoxOverLoad : AFComboBox
        {
            private AFCheckedListComboBox parent;
            private String mbElipses = OSIsoft.AF.UI.Properties.NonTranslatable.LINK_DotDotDot;
            public AFComboBoxOverLoad(AFCheckedListComboBox AFCBparent)
            {
                parent = AFCBparent;
            }
            
            /// <summary>
            /// Each paint replaces the single item with freshly fitted text and sets the tooltip to
            /// the full text, so a shortened summary can still be read in full.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                Items.Clear();
                String text = GetCheckedItemsStringWithEllipses();
                Items.Add(text);
                toolTip.SetToolTip(this, parent.CheckedListBox.GetCheckedItemsString());
                this.SelectedIndex = 0;
                base.OnPaint(e);
            }

            /// <summary>
            /// e, when given, is a pending check change that counts as already applied, because the
            /// list box has not stored it yet when ItemCheck fires.
            /// </summary>
            internal string GetCheckedItemsStringWithEllipses(ItemCheckEventArgs e = null)
            {
                // This call also assigns the untruncated text to parent.ComboText, so callers that
                // assign the returned text afterwards replace it with the shortened version.
                string tmpText = parent.CheckedListBox.GetCheckedItemsString(e);

                if (parent.AutoEllipses)
                {
                    Font ftFont = this.Font;
                    // The usable width leaves room equal to the width of a vertical scroll bar.
                    int iWidth = this.ClientRectangle.Size.Width - SystemInformation.VerticalScrollBarWidth;
                    int iTxtWidth = TextRenderer.MeasureText(tmpText, ftFont).Width;
                    if (iTxtWidth > iWidth)
                    {
                        tmpText += mbElipses;

                        // If the suffix alone does not fit, only the suffix is returned.
                        if (iWidth < TextRenderer.MeasureText(mbElipses, ftFont).Width)
                            return mbElipses;

                        // Removes the character just before the suffix, one at a time; with a
                        // 3-character suffix on a 14-character string the first removal is at
                        // index 10. The check above makes the loop stop at the latest when only
                        // the suffix is left, so the index never goes negative.
                        while (iTxtWidth > iWidth)
                        {
                            tmpText = tmpText.Remove(tmpText.Length - (mbElipses.Length + 1), 1);
                            iTxtWidth = TextRenderer.MeasureText(tmpText, ftFont).Width;
                        }
                    }
                }

                return tmpText;
            }
            protected override void OnMouseDown(MouseEventArgs e)
            {
                DropOrDontDrop(e);
            }

            /// <summary>
            /// Toggles the panel: opens it when closed, otherwise closes it and keeps focus on the
            /// combo box; nothing happens while read-only.
            /// </summary>
            private void DropOrDontDrop(MouseEventArgs e = null)
            {
                if (parent.ReadOnly)
                {
                    return;
                }
                if (!parent.DroppedDown)
                {
                    if (e != null)
                    {
                        // The base mouse-down handling runs only when opening from a real mouse
                        // event.
                        base.OnMouseDown(e);
                    }
                    parent.CustomDropDown();
                }
                else
                {
                    parent.CustomDropClose();                    
                    this.Focus();                                        
                }
                this.Invalidate();
            }

            /// <summary>
            /// With CloseOnMouseLeave set, closes only when the cursor has left the whole panel;
            /// moving from the combo box into the list keeps it open.
            /// </summary>
            protected override void OnMouseLeave(EventArgs e)
            {
                if (parent.ReadOnly)
                {
                    return;
                }
                base.OnMouseLeave(e);
                this.Invalidate();

                if (this.parent.CloseOnMouseLeave)
                {
                    bool focusedOnCheckedListBox = this.parent.CheckedListBox.Focused;
                    // Parent is the owning panel here, the same control as the parent field, cast
                    // so the cursor can be mapped into its coordinates.
                    if (this.Parent.ClientRectangle.Contains(((Panel)this.Parent).PointToClient(System.Windows.Forms.Cursor.Position)))
                    {
                        return;
                    }
                    parent.CustomDropClose();
                    if (focusedOnCheckedListBox)
                    {
                        this.parent.ComboBox.Focus();
                    }
                }
            }

            protected override void OnMouseEnter(EventArgs e)
            {
                if (parent.ReadOnly)
                {
                    return;
                }
                base.OnMouseEnter(e);
                this.Invalidate();
            }

            /// <summary>
            /// Down and Right open the panel; while read-only every key is ignored, including by
            /// the base class.
            /// </summary>
            protected override void OnKeyDown(KeyEventArgs e)
            {
                if (parent.ReadOnly)
                {
                    return;
                }
                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Right)
                {
                    parent.CustomDropDown();
                    e.Handled = true;
                }
                base.OnKeyDown(e);
            }

            /// <summary>
            /// Arrow keys, with or without Shift, count as input keys so they reach OnKeyDown
            /// instead of moving focus to another control.
            /// </summary>
            protected override bool IsInputKey(Keys keyData)
            {
                switch (keyData)
                {
                    case Keys.Left:
                    case Keys.Right:
                    case Keys.Up:
                    case Keys.Down:
                    case Keys.Shift | Keys.Left:
                    case Keys.Shift | Keys.Up:
                    case Keys.Shift | Keys.Right:
                    case Keys.Shift | Keys.Down:
                        return true;
                    default:
                        return base.IsInputKey(keyData);
                }                
            }

            /// <summary>
            /// Repaints on focus changes so the focus look is redrawn; skipped entirely while
            /// read-only.
            /// </summary>
            protected override void OnGotFocus(EventArgs e)
            {
                if (parent.ReadOnly)
                {
                    return;
                }
                this.Invalidate();
                base.OnGotFocus(e);
            }

            protected override void OnLostFocus(EventArgs e)
            {
                if (parent.ReadOnly)
                {
                    return;
                }
                this.Invalidate();
                base.OnLostFocus(e);                
            }

            /// <summary>
            /// Left empty, so the SelectedIndexChanged event is not raised when OnPaint and
            /// ComboText reset SelectedIndex to 0.
            /// </summary>
            protected override void OnSelectedIndexChanged(EventArgs e)
            {
            }

            /// <summary>
            /// For messages with code 256 and the Down key, toggles the panel and reports the
            /// message as processed so the base class does not handle it; all other messages go to
            /// the base.
            /// </summary>
            public override bool PreProcessMessage(ref Message msg)
            {
                bool bProcessed = false;
                if (msg.Msg == 256)
                {
                    Keys keyCode = (Keys)(int)msg.WParam & Keys.KeyCode;
                    switch (keyCode)
                    {
                        case Keys.Down:
                            bProcessed = true;
                            DropOrDontDrop(null);
                            break;
                        default:
                            break;
                    }
                }

                if (!bProcessed)
                {
                    bProcessed = base.PreProcessMessage(ref msg);
                }
                return bProcessed;
            }

            /// <summary>
            /// Mouse down and double click never reach the native combo box; when the panel is
            /// open, the first DropOrDontDrop closes it and the second opens it again, and when
            /// closed the single call opens it.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                switch (m.Msg)
                {
                    case 0x201: //mouse down
                    case 0x203: //doubleclick
                        if (parent.DroppedDown)
                        {
                            DropOrDontDrop();
                        }
                        DropOrDontDrop();
                        break;
                    case 0x202: //mouse up
                    default:
                        base.WndProc(ref m);
                        break;
                }
            }
        }

        #endregion
        #region Nested class - AFCheckedListBox

        /// <summary>
        /// List part of the panel: blocks check changes from outside clicks and disabled items,
        /// closes the panel on clicks outside it, and shows per-item tooltips after a hover delay.
        /// </summary>
        internal class AFCheckedListBox : CheckedListBox
        {
            private AFCheckedListComboBox parent;
            /// <summary>
            /// Set by Add around inserting and sorting so OnItemCheck passes those check changes
            /// through untouched.
            /// </summary>
            protected bool mbIsAdding = false;
            /// <summary>
            /// Set when a click lands outside the list so the check change that click would cause
            /// is reverted in OnItemCheck; cleared by a key press, a click inside the list, or
            /// hiding the list.
            /// </summary>
            private bool mbMouseOutsideControl = false;
            #region ToolTip Member Variables
            private Point lastPoint = new Point();
            private Timer timer = new Timer();
            /// <summary>
            /// -2 means no item is tracked; -1 is what IndexFromPoint returns when the cursor is
            /// over no item, so the two are kept apart.
            /// </summary>
            private const int ttIndexDefaultValue = -2;
            private int ttIndex = ttIndexDefaultValue;
            private bool listening;
            /// <summary>
            /// Hover delay in milliseconds before an item's tooltip appears; it is the timer
            /// interval.
            /// </summary>
            private int timeToShow = 1000;
            private ToolTip toolTip1 = new ToolTip();
            /// <summary>
            /// The item tooltip appears 10 pixels right of and below the cursor.
            /// </summary>
            private Point toolTipOffset = new Point(10, 10);
            #endregion

            /// <summary>
            /// CheckOnClick makes one click toggle an item instead of first selecting it.
            /// </summary>
            public AFCheckedListBox(AFCheckedListComboBox afccbParent)
            {
                parent = afccbParent;
                this.InitializeComponent();
                this.CheckOnClick = true;
            }

            public bool IsAdding
            {
                get { return mbIsAdding; }
                set { mbIsAdding = value; }
            }

            /// <summary>
            /// Turns off the list box's own sorting, since order comes from SortItems, hides the
            /// list, and wires the hover timer to timeEvent.
            /// </summary>
            private void InitializeComponent()
            {
                this.SuspendLayout();
                this.BorderStyle = BorderStyle.None;
                this.FormattingEnabled = true;
                this.Name = "AFCheckedListBox";
                this.Sorted = false;
                this.ResumeLayout(false);
                this.Visible = false;

                timer.Interval = timeToShow;
                timer.Tick += new EventHandler(this.timeEvent);
            }

            /// <summary>
            /// The hover timer is disposed together with the list box.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                timer.Dispose();
            }

            /// <summary>
            /// A key press, such as Space toggling an item, counts as input from inside the list.
            /// </summary>
            protected override void OnKeyPress(KeyPressEventArgs e)
            {
                mbMouseOutsideControl = false;
                base.OnKeyPress(e);
            }

            /// <summary>
            /// Checks run in order: an outside click reverts the change, adding lets it through
            /// silently, a disabled item reverts it; only then is ItemChecked raised and the text
            /// rebuilt.
            /// </summary>
            protected override void OnItemCheck(ItemCheckEventArgs e)
            {
                if (mbMouseOutsideControl)
                {
                    e.NewValue = e.CurrentValue;
                    base.OnItemCheck(e);
                    return;
                }
                if (IsAdding)
                {
                    base.OnItemCheck(e);
                    return;
                }
                if (e.Index>=0 && e.Index<Items.Count && !((AFCheckedListComboBoxItem)Items[e.Index]).Enabled)
                {
                    // The item is not enabled so don't update the value for it.
                    e.NewValue = e.CurrentValue;
                    base.OnItemCheck(e);
                    return;
                }
                parent.Item_Checked(e);
                parent.ComboBox.Invalidate();
                // Passes e so the summary already includes the change the list box is about to
                // apply.
                parent.ComboText = parent.ComboBox.GetCheckedItemsStringWithEllipses(e);
                base.OnItemCheck(e);
            }

            /// <summary>
            /// Any visibility change forgets the tracked tooltip item; hiding also clears the
            /// outside-click flag.
            /// </summary>
            protected override void OnVisibleChanged(EventArgs e)
            {
                ttIndex = ttIndexDefaultValue;
                base.OnVisibleChanged(e);
                if (this.Visible)
                {
                    this.Invalidate();
                }
                else
                {                    
                    mbMouseOutsideControl = false;
                }
            }

            /// <summary>
            /// While open the list holds capture, so every click arrives here. A click outside the
            /// panel closes it and returns focus to the combo box if the list had it; a click
            /// inside the panel but outside the list, on the combo box or link, closes it too.
            /// Either way the base handler is skipped.
            /// </summary>
            protected override void OnMouseDown(MouseEventArgs e)
            {
                Point point = Cursor.Position;

                if (!parent.ClientRectangle.Contains(parent.PointToClient(point)))
                {
                    mbMouseOutsideControl = true;
                    bool focused = parent.CheckedListBox.Focused;
                    parent.CustomDropClose();
                    if (focused)
                    {
                        parent.ComboBox.Focus();
                    }
                    return;
                }
                else if(!this.ClientRectangle.Contains(this.PointToClient(Cursor.Position)))
                {
                    mbMouseOutsideControl = true;
                    parent.CustomDropClose();
                    return;
                }
                mbMouseOutsideControl = false;
                base.OnMouseDown(e);
            }

            /// <summary>
            /// While DroppedDown is true, capture is taken back whenever it moves away, so outside
            /// clicks keep reaching OnMouseDown.
            /// </summary>
            protected override void OnMouseCaptureChanged(EventArgs e)
            {
                base.OnMouseCaptureChanged(e);
                if (parent.DroppedDown)
                {
                    OSIsoft.AF.UI.Win32.User32.SetCapture(this.Handle);
                }
            }

            /// <summary>
            /// Stops the hover timer; tooltip state is reset only when the cursor is really outside
            /// the list.
            /// </summary>
            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);
                timer.Stop();
                if (!this.ClientRectangle.Contains(PointToClient(Control.MousePosition)))
                {
                    listening = false;
                    ttIndex = ttIndexDefaultValue;
                    RefreshToolTip();
                }
                

                // With CloseOnMouseLeave set, closes only if the cursor has also left the panel,
                // returning focus to the combo box when the list had it.
                if (this.parent.CloseOnMouseLeave)
                {
                    bool focusedOnCheckedListBox = this.Focused;
                    if (this.Parent.ClientRectangle.Contains(((Panel)this.Parent).PointToClient(System.Windows.Forms.Cursor.Position)))
                    {
                        return;
                    }
                    parent.CustomDropClose();
                    if (focusedOnCheckedListBox)
                    {
                        parent.ComboBox.Focus();
                    }
                }
            }

            /// <summary>
            /// When the cursor moves from a shown item to another, the tooltip is hidden and the
            /// timer restarted; e.g. tooltip on item 2, cursor to item 3: ttIndex becomes -2 and
            /// item 3's tooltip appears one tick later. Nothing happens while no item is tracked.
            /// </summary>
            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (listening)
                {
                    int listIndex = this.IndexFromPoint(this.PointToClient(Control.MousePosition));

                    if (listIndex != ttIndex)
                    {
                        if (ttIndex != -1 && ttIndex != ttIndexDefaultValue)
                        {
                            RefreshToolTip();

                            lastPoint = e.Location;
                            ttIndex = ttIndexDefaultValue;
                            timer.Stop();
                            timer.Start();
                        }
                    }
                }
            }

            /// <summary>
            /// Indexes outside the item range are left to the base drawing.
            /// </summary>
            protected override void OnDrawItem(DrawItemEventArgs e)
            {
                if (e.Index<0 || e.Index>=Items.Count)
                {
                    base.OnDrawItem(e);
                    return;
                }

                bool itemEnabled = ((AFCheckedListComboBoxItem)Items[e.Index]).Enabled;
                if (itemEnabled)
                {
                    base.OnDrawItem(e);
                }
                else
                {
                    // Disabled items are drawn with the inactive caption colour as text colour.
                    DrawItemEventArgs newArgs = new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, e.Index, e.State, SystemColors.InactiveCaption, e.BackColor);
                    base.OnDrawItem(newArgs);
                }

                // Over the base drawing, a check box glyph is drawn at the item's corner: mixed
                // for indeterminate items in every case, and checked or unchecked glyphs only for
                // disabled items, each only when ComboBoxRenderer.IsSupported.
                if (GetItemCheckState(e.Index) == CheckState.Indeterminate)
                {
                    if (ComboBoxRenderer.IsSupported)
                    {
                        if (itemEnabled)
                        {
                            CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(e.Bounds.Location.X+1, e.Bounds.Location.Y+1), System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal);
                        }
                        else
                        {
                            CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(e.Bounds.Location.X+1, e.Bounds.Location.Y+1), System.Windows.Forms.VisualStyles.CheckBoxState.MixedDisabled);
                        }
                    }
                }
                else if (GetItemCheckState(e.Index) == CheckState.Checked)
                {
                    if (ComboBoxRenderer.IsSupported && !itemEnabled)
                    {
                        CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(e.Bounds.Location.X + 1, e.Bounds.Location.Y + 1), System.Windows.Forms.VisualStyles.CheckBoxState.CheckedDisabled);
                    }
                }
                else
                {
                    if (ComboBoxRenderer.IsSupported && !itemEnabled)
                    {
                        CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(e.Bounds.Location.X + 1, e.Bounds.Location.Y + 1), System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedDisabled);
                    }                    
                }
            }

            /// <summary>
            /// Joins the texts of checked items with the separator; with A checked, B unchecked, C
            /// checked and ", " this builds "A, C, " and trims it to "A, C". Indeterminate items
            /// are left out, and no checked item gives NothingCheckedString.
            /// </summary>
            public string GetCheckedItemsString(ItemCheckEventArgs e = null)
            {
                StringBuilder ToReturn = new StringBuilder("");
                for (int i = 0; i < Items.Count; i++)
                {
                    // For the item named by a pending change, e.NewValue is used instead of the
                    // list box's stored state.
                    if ((e!=null) && (e.Index == i))
                    {
                        if (e.NewValue == CheckState.Checked)
                        {
                            ToReturn.Append(Items[i].ToString()).Append(parent.Seperator);
                        }
                    }
                    else if (GetItemCheckState(i) == CheckState.Checked)
                    {
                        ToReturn.Append(Items[i].ToString()).Append(parent.Seperator);
                    }
                }
                if (ToReturn.Length > 0)
                {
                    ToReturn.Remove(ToReturn.Length - parent.Seperator.Length, parent.Seperator.Length);
                }
                else
                {
                    ToReturn.Append(parent.NothingCheckedString);
                }
                // Side effect: the untruncated text becomes the combo text and then the tooltip
                // text of the panel and combo box.
                parent.ComboText = ToReturn.ToString();
                SetToolTipValues();
                return ToReturn.ToString(); ;
            }

            /// <summary>
            /// Shows the hovered item's tooltip once per item; ttIndex is updated even when the
            /// item has no tooltip text, so OnMouseMove still notices the next item change.
            /// </summary>
            private void ShowToolTip()
            {
                int listIndex = this.IndexFromPoint(this.PointToClient(Control.MousePosition));
                if (listIndex > -1)
                {                    
                    if (ttIndex == listIndex)
                    {
                        return;
                    }
                    ttIndex = listIndex;
                    String toolTipText = ((AFCheckedListComboBoxItem)(this.Items[ttIndex])).ToolTip;
                    if (!String.IsNullOrEmpty(toolTipText))
                    {
                        toolTip1.Show(toolTipText, this, this.PointToClient(Cursor.Position).X + toolTipOffset.X, this.PointToClient(Cursor.Position).Y + toolTipOffset.Y);
                    }
                }
            }

            /// <summary>
            /// Hides the item tooltip and continues with a new ToolTip instance.
            /// </summary>
            private void RefreshToolTip()
            {
                toolTip1.Hide(this);
                toolTip1.RemoveAll();
                toolTip1 = new ToolTip();
            }

            private void timeEvent(object sender, EventArgs e)
            {
                ShowToolTip();
            }

            private void SetToolTipValues()
            {
                parent.ActiveToolTip.SetToolTip(this.parent, this.parent.mbText);
                parent.ActiveToolTip.SetToolTip(this.parent.ComboBox, parent.mbText);
            }

            /// <summary>
            /// Only a visible list repaints the combo box on losing focus.
            /// </summary>
            protected override void OnLostFocus(EventArgs e)
            {
                if (!Visible)
                {
                    return;
                }
                parent.ComboBox.Invalidate();
                base.OnLostFocus(e);
            }

            /// <summary>
            /// Escape returns focus to the combo box and closes the panel; the base handler has
            /// already seen the key.
            /// </summary>
            protected override void OnKeyDown(KeyEventArgs e)
            {
                base.OnKeyDown(e);
                if (e.KeyCode == Keys.Escape)
                {
                    parent.ComboBox.Focus();
                    parent.CustomDropClose();
                    e.Handled = true;
                }
            }

            protected override bool IsInputKey(Keys keyData)
            {
                switch (keyData)
                {
                    case Keys.Left:
                    case Keys.Right:
                    case Keys.Up:
                    case Keys.Down:
                    case Keys.Shift | Keys.Left:
                    case Keys.Shift | Keys.Up:
                    case Keys.Shift | Keys.Right:
                    case Keys.Shift | Keys.Down:
                        return true;
                    default:
                        return base.IsInputKey(keyData);
                }
            }

            /// <summary>
            /// Entering the list starts the hover timer and turns on tooltip tracking with no item
            /// tracked yet.
            /// </summary>
            protected override void OnMouseEnter(EventArgs e)
            {
                base.OnMouseEnter(e);
                lastPoint = PointToClient(Control.MousePosition);
                timer.Start();
                ttIndex = ttIndexDefaultValue;
                listening = true;
            }

            /// <summary>
            /// When focus leaves the visible list, the panel closes.
            /// </summary>
            protected override void OnLeave(EventArgs e)
            {
                base.OnLeave(e);
                if (!Visible)
                {
                    return;
                }
                parent.ComboBox.Invalidate();
                parent.CustomDropClose();
            }
        }

        #endregion

        #region Enums, Public Properties, and Classes

        #region AFCheckedListComboBoxSortOption enum
        /// <summary>
        /// None keeps insertion order; the others sort by the string form of Tag or Text, ascending
        /// or descending.
        /// </summary>
        public enum AFCheckedListComboBoxSortOption
        {
            None,
            TagAscending,
            TagDescending,
            TextAscending,
            TextDescending
        }
        #endregion

        #region AFCheckedListComboBoxItem Class
        /// <summary>
        /// One entry: display text, a tag that identifies it, a tooltip, check state and enabled
        /// flag; once added it is tied to its panel and its setters update the list box.
        /// </summary>
        public class AFCheckedListComboBoxItem
        {
            /// <summary>
            /// mChecked and mCheckedState are kept in step by their setters; the Indeterminate
            /// state leaves mChecked as it was.
            /// </summary>
            private bool mChecked;
            private CheckState mCheckedState;
            internal AFCheckedListComboBox mAFCheckedListComboBoxParent;
            internal bool mEnabled = true;
            /// <summary>
            /// -1 until Add stores the insertion position; Index prefers a tag scan of the parent.
            /// </summary>
            internal int mIndex = -1;
            private Object mTag = new Object();
            private string mText = String.Empty;
            private string mToolTip = String.Empty;            

            public AFCheckedListComboBoxItem(string Text, Object Tag)
            {
                mText = Text;
                mTag = Tag;
            }

            /// <summary>
            /// Checked becomes true only for CheckState.Checked, so Indeterminate gives Checked
            /// false.
            /// </summary>
            public AFCheckedListComboBoxItem(string Text, Object Tag, CheckState CheckState)
            {
                mText = Text;
                mTag = Tag;
                CheckedState = CheckState;
                if (CheckState == CheckState.Checked)
                {
                    Checked = true;
                }
                else
                {
                    Checked = false;
                }
            }

            /// <summary>
            /// A bool maps only to Checked or Unchecked, never to Indeterminate.
            /// </summary>
            public AFCheckedListComboBoxItem(string Text, Object Tag, bool Check)
            {
                mText = Text;
                mTag = Tag;
                Checked = Check;
                if (Checked)
                {
                    CheckedState = CheckState.Checked;
                }
                else
                {
                    CheckedState = CheckState.Unchecked;
                }
            }

            public AFCheckedListComboBoxItem(string Text, Object Tag, String ToolTip, bool Check)
            {
                mText = Text;
                mTag = Tag;
                mToolTip = ToolTip;
                Checked = Check;
                if (Checked)
                {
                    CheckedState = CheckState.Checked;
                }
                else
                {
                    CheckedState = CheckState.Unchecked;
                }
            }

            public AFCheckedListComboBoxItem(string Text, Object Tag, CheckState CheckState, bool Enabled)
            {
                mText = Text;
                mTag = Tag;
                CheckedState = CheckState;
                if (CheckState == CheckState.Checked)
                {
                    Checked = true;
                }
                else
                {
                    Checked = false;
                }
                mEnabled = Enabled;
            }

            public AFCheckedListComboBoxItem(string Text, Object Tag, bool Check, bool Enabled)
            {
                mText = Text;
                mTag = Tag;
                Checked = Check;
                if (Check)
                {
                    CheckedState = CheckState.Checked;
                }
                else
                {
                    CheckedState = CheckState.Unchecked;
                }
                mEnabled = Enabled;
            }

            public AFCheckedListComboBoxItem(string Text, Object Tag, String ToolTip, bool Check, bool Enabled)
            {
                mText = Text;
                mTag = Tag;
                mToolTip = ToolTip;
                Checked = Check;
                if (Check)
                {
                    CheckedState = CheckState.Checked;
                }
                else
                {
                    CheckedState = CheckState.Unchecked;
                }
                mEnabled = Enabled;
            }

            /// <summary>
            /// The list box shows, and GetCheckedItemsString joins, what this returns.
            /// </summary>
            public override string ToString()
            {
                return mText;
            }
            #region Public Properties
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [Localizable(true)]
            [DefaultValue("")]
            public String ToolTip
            {
                get { return mToolTip; }
                set { mToolTip = value; }
            }

            [DefaultValue(false)]
            [RefreshProperties(RefreshProperties.Repaint)]
            public bool Checked
            {
                get { return mChecked; }
                // Once the item has a parent, setting this also changes the list box, which raises
                // ItemCheck. CheckedState is then brought in line; its setter sees Checked already
                // matching and stops, so the two setters call each other at most once.
                set
                {
                    mChecked = value;
                    if (mAFCheckedListComboBoxParent != null)
                    {
                        AFCheckedListComboBoxParent.CheckedListBox.SetItemChecked(Index, value);
                    }
                    if (value)
                    {
                        if (CheckedState != CheckState.Checked)
                        {
                            CheckedState = CheckState.Checked;
                        }
                    }
                    else
                    {
                        if (CheckedState != CheckState.Unchecked)
                        {
                            CheckedState = CheckState.Unchecked;
                        }
                    }
                }
            }

            [DefaultValue(true)]
            [RefreshProperties(RefreshProperties.Repaint)]
            public bool Enabled
            {
                get { return mEnabled; }
                // Invalidates the parent panel, so the item must already have been added.
                set
                {
                    mEnabled = value;
                    this.AFCheckedListComboBoxParent.Invalidate();
                }
            }

            /// <summary>
            /// Setting Indeterminate updates the list box but keeps Checked as it was; Checked and
            /// Unchecked also set Checked to match.
            /// </summary>
            [DefaultValue(false)]
            [RefreshProperties(RefreshProperties.Repaint)]
            public CheckState CheckedState
            {
                get { return mCheckedState; }
                set
                {
                    mCheckedState = value;
                    if (mAFCheckedListComboBoxParent != null)
                    {
                        AFCheckedListComboBoxParent.CheckedListBox.SetItemCheckState(Index, value);
                    }
                    if (value == CheckState.Checked)
                    {
                        if (!Checked)
                        {
                            Checked = true;
                        }
                    }
                    else
                    {
                        if (value == CheckState.Unchecked)
                        {
                            if (Checked)
                            {
                                Checked = false;
                            }
                        }
                    }
                }
            }

            [Browsable(false)]
            public int Index
            {
                // Finds the item's position by scanning the parent's items for the same Tag
                // object; without a parent, or if nothing matches, the stored mIndex is returned.
                get
                {
                    if (AFCheckedListComboBoxParent != null)
                    {
                        for (int i = 0; i < AFCheckedListComboBoxParent.Items.Length; i++)
                        {
                            if (Tag == AFCheckedListComboBoxParent.Items[i].Tag)
                            {
                                return i;
                            }
                        }
                    }
                    return mIndex;
                }
            }

            [Bindable(true)]
            [Localizable(false)]
            [DefaultValue("")]
            [TypeConverter(typeof(StringConverter))]
            public object Tag
            {
                get { return mTag; }
                // Throws when any item in the parent already has a tag that Equals the new one;
                // the scan includes this item, so assigning a tag equal to its own current one
                // also throws.
                set {
                    if(AFCheckedListComboBoxParent != null)
                    {
                        foreach(AFCheckedListComboBoxItem Item in AFCheckedListComboBoxParent.Items)
                        {
                            if (Item.Tag.Equals(value))
                            {
                                throw new Exception(OSIsoft.AF.UI.Properties.Resources.MSG_TagAlreadyUsed);
                            }
                        }
                    }
                    mTag = value; 
                }
            }

            [Localizable(true)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public string Text
            {
                get { return mText; }
                set { mText = value; }
            }

            [Browsable(false)]
            public AFCheckedListComboBox AFCheckedListComboBoxParent
            {
                get
                {
                    return mAFCheckedListComboBoxParent;
                }
            }

            #endregion
        }

        #endregion

        #region Public Properties
        
        public AFCheckedListComboBoxSortOption SortOption
        {
            get
            {
                return mbSortOption;
            }
            // Re-sorts the list only when the option actually changes; switching to None keeps the
            // current order.
            set
            {
                if (mbSortOption != value)
                {
                    mbSortOption = value;
                    SortItems(this.CheckedListBox, this.SortOption);
                }
            }
        }
         
        /// <summary>
        /// Read the next time the summary text is rebuilt; setting it repaints nothing by itself.
        /// </summary>
        public string NothingCheckedString 
        { 
            get { return mbNothingCheckedString; } 
            set { mbNothingCheckedString = value; }
        }
        
        public string ReadOnlyString
        {
            get { return mbReadOnlyString; }
            set { mbReadOnlyString = value;  }
        }
    
        /// <summary>
        /// Replaces the combo box's single item with the text, selects it and repaints; the text is
        /// shown as given, without fitting.
        /// </summary>
        public string ComboText
        {
            get { return mbText; }
            set
            {
                mbText = value;
                mbAFComboBox.Items.Clear();
                mbAFComboBox.Items.Add(mbText);
                mbAFComboBox.SelectedIndex = 0;
                mbAFComboBox.Invalidate();
            }
        }
        
        public ToolTip ActiveToolTip
        {
            get { return mbActiveToolTip; }
            // A newly assigned tooltip gets the current combo text on the combo box at once.
            set 
            { 
                mbActiveToolTip = value;
                mbActiveToolTip.SetToolTip(this.mbAFComboBox, this.ComboText);
            }
        }
        
        public bool CloseOnMouseLeave
        {
            get { return mbcloseOnMouseLeave; }
            set { mbcloseOnMouseLeave = value; }
        }

        /// <summary>
        /// Sets linkHeight to the font-based height or 0; the layout picks this up at the next Add
        /// or ClearList, and only a true value lets CustomDropDown show the link.
        /// </summary>
        public bool HyperLinkVisible
        {
            get { return mbHyperLinkVisible; }
            set 
            { 
                mbHyperLinkVisible = value;
                if (value)
                {
                    this.linkHeight = linkHeightFixed;
                }
                else
                {
                    this.linkHeight = 0;
                }
            }
        }
        
        public bool UseHyperLinkCustomEvent
        {
            get { return mbUseHyperLinkCustomEvent; }
            set { mbUseHyperLinkCustomEvent = value; }
        }
        
        /// <summary>
        /// Keeps the link label's text in step with the stored value.
        /// </summary>
        public string HyperLinkText
        {
            get { return mbHyperLinkText; }
            set 
            { 
                mbHyperLinkText = value;
                HyperLink.Text = mbHyperLinkText;
            }
        }

        /// <summary>
        /// Setting true leaves Disabled unchanged; setting false also clears Disabled. Either way
        /// the combo box is made read-only and disabled to match, and the text becomes
        /// ReadOnlyString or the checked-items summary.
        /// </summary>
        public bool ReadOnly
        {
            get {  return mbReadOnly; }
            set 
            { 
                mbReadOnly = value;
                if (!mbReadOnly)
                {
                    mbDisabled = value;
                }
                this.ComboBox.ReadOnly = value;
                this.ComboBox.Enabled = !value;
                this.Invalidate();
                UpdateComboText();
            }
        }
        /// <summary>
        /// Mirrors ReadOnly: setting false also clears ReadOnly. Unlike ReadOnly, the text is
        /// always the checked-items summary.
        /// </summary>
        public bool Disabled
        {
            get { return mbDisabled; }
            set
            {
                mbDisabled = value;
                if (!mbDisabled)
                {
                    mbReadOnly = value;
                }                
                this.ComboBox.ReadOnly = value;                
                this.ComboBox.Enabled = !value;
                this.Invalidate();
                this.ComboText = this.ComboBox.GetCheckedItemsStringWithEllipses();
            }
        }

        public bool Uninitialized
        {
            get { return mbUninitialized; }
            set { mbUninitialized = value; }
        }

        /// <summary>
        /// Read by GetCheckedItemsStringWithEllipses; when false the summary is never shortened.
        /// </summary>
        public bool AutoEllipses
        {
            get { return mbAutoEllipses; }
            set { mbAutoEllipses = value; }
        }

        /// <summary>
        /// Set by CustomDropDown and CustomDropClose; read for the border, for toggling and for
        /// keeping mouse capture.
        /// </summary>
        public bool DroppedDown
        {
            get { return mbDroppedDown; }
            set { mbDroppedDown = value; }
        }

        /// <summary>
        /// Returns a new array in list order on each read; changing the array does not change the
        /// list, but the item objects are shared with it.
        /// </summary>
        public AFCheckedListComboBoxItem[] Items
        {
            get
            {
                AFCheckedListComboBoxItem[] ToReturn = new AFCheckedListComboBoxItem[mbAFCheckedListBox.Items.Count];
                int j = 0;
                foreach (Object Tmp in CheckedListBox.Items)
                {
                    ToReturn[j] = ((AFCheckedListComboBoxItem)Tmp);
                    j++;
                }
                return ToReturn;
            }
        }
        #endregion
        #endregion

        internal void UpdateText()
        {
            this.UpdateComboText();
        }

        /// <summary>
        /// Read-only mode shows ReadOnlyString; otherwise the fitted checked-items summary.
        /// </summary>
        private void UpdateComboText()
        {
            if (!ReadOnly)
            {
                this.ComboText = this.ComboBox.GetCheckedItemsStringWithEllipses();
            }
            else
            {
                this.ComboText = ReadOnlyString;
            }
        }
    }
}
