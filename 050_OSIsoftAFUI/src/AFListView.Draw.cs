/*
 * Customizes how the list paints its headers and cells, how it reacts to mouse, check and scroll
 * input, and how it takes part in drag and drop. The header and cell paint overrides draw by hand
 * only for icon columns, the select-all header box, indeterminate rows, read-only disabled rows
 * and a kept highlight; every other case goes back to system drawing. Mouse-down ends any in-place
 * edit and records a drag box, and mouse-up clears the drag state and raises SubitemClicked for
 * the cell under the pointer. OnItemDrag sets mDoDragStarted for the whole of DoDragDrop, so
 * GetDropEffect refuses drops that come from this same list. The drop effect is worked out again
 * on enter, over and drop, and a drop pastes either a reference or a copy.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Owner drawing (icon columns, the select-all header check box, indeterminate and disabled
    /// rows), the mouse (sub item clicks, double click, dragging) and dropping onto the list.
    /// </summary>
    public partial class AFListView : ListView, IWin32Window, IAFControlSecurity
    {
        /// <summary>
        /// Win32 message numbers for horizontal scroll, vertical scroll and the mouse wheel;
        /// WndProc ends a running in-place edit when one of them arrives.
        /// </summary>
        private const int WM_HSCROLL = 0x0114;
        private const int WM_VSCROLL = 0x0115;
        private const int WM_MOUSEWHEEL = 0x020A;

        #region Owner drawing

        /// <summary>
        /// Headers of icon columns show the icon; with <see cref="SelectAllCheckBox"/> the first
        /// header shows a check box that checks or clears all rows.
        /// </summary>
        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            ColumnHeader header = e.Header;
            // An icon column is marked by an Image stored in the header Tag; any other Tag leaves
            // image null.
            Image image = header != null ? header.Tag as Image : null;
            // The select-all box is drawn only over column 0, and only when both SelectAllCheckBox
            // and row check boxes are on.
            bool selectAll = SelectAllCheckBox && CheckBoxes && e.ColumnIndex == 0;
            if (image == null && !selectAll)
            {
                // Neither case applies, so the system draws the whole header.
                e.DrawDefault = true;
                base.OnDrawColumnHeader(e);
                return;
            }

            e.DrawBackground();
            Rectangle bounds = e.Bounds;
            if (selectAll)
            {
                CheckBoxState state = SelectAllColumnState ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
                Size glyph = CheckBoxRenderer.GetGlyphSize(e.Graphics, state);
                // The glyph sits 4 px from the left and is centred vertically: in a 24 px header
                // with a 13 px glyph, its top is bounds.Top + 5 after integer division.
                Point location = new Point(bounds.Left + 4, bounds.Top + (bounds.Height - glyph.Height) / 2);
                CheckBoxRenderer.DrawCheckBox(e.Graphics, location, state);
                // Text starts 4 px after the glyph; Math.Max keeps the width at zero rather than
                // negative when the column is narrower than the glyph.
                Rectangle textBounds = new Rectangle(location.X + glyph.Width + 4, bounds.Top, Math.Max(0, bounds.Right - location.X - glyph.Width - 4), bounds.Height);
                TextRenderer.DrawText(e.Graphics, header != null ? header.Text : string.Empty, e.Font ?? Font, textBounds,
                    SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
            else
            {
                DrawCentered(e.Graphics, image, bounds);
            }
            // The base call still raises the DrawColumnHeader event after the custom painting, so
            // handlers can paint on top.
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            // In details view the cells draw themselves (OnDrawSubItem); the other views draw as usual.
            if (View != View.Details)
            {
                e.DrawDefault = true;
            }
            // The base call raises DrawItem for subscribers in every view.
            base.OnDrawItem(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            ListViewItem item = e.Item;
            // A missing item or an out-of-range column falls back to system drawing.
            if (item == null || e.ColumnIndex < 0 || e.ColumnIndex >= Columns.Count)
            {
                e.DrawDefault = true;
                base.OnDrawSubItem(e);
                return;
            }

            // Uses the same Tag-holds-an-Image convention as the headers to recognise an icon
            // column.
            Image columnImage = Columns[e.ColumnIndex].Tag as Image;
            AFDisabledListViewItem disabled = item.Tag as AFDisabledListViewItem;
            // A row counts as indeterminate only in column 0, only with both flags on, and only
            // when IsIndeterminateTag accepts the object from GetItemTag.
            bool indeterminate = DrawIndeterminateCheckBoxes && CheckBoxes && e.ColumnIndex == 0 && IsIndeterminateTag(GetItemTag(item));
            bool grayed = disabled != null && disabled.ReadOnly;
            // Under DrawHighContrastBackground, a selected row keeps its highlight colours after
            // the list loses focus.
            bool keepHighlight = DrawHighContrastBackground && item.Selected && !Focused;

            // These are all the cases that need hand drawing, including the check box of any
            // disabled row, read-only or not; everything else is drawn by the system.
            if (columnImage == null && !grayed && !indeterminate && !keepHighlight && !(disabled != null && CheckBoxes && e.ColumnIndex == 0))
            {
                e.DrawDefault = true;
                base.OnDrawSubItem(e);
                return;
            }

            Graphics g = e.Graphics;
            Rectangle bounds = e.Bounds;
            // The first cell is given the bounds of the whole row.
            if (e.ColumnIndex == 0)
            {
                // Without this narrowing, the background fill and text of column 0 would spread
                // over the other cells of the row.
                bounds.Width = Columns[0].Width;
            }

            // Without FullRowSelect, only the first cell shows the selection colours.
            bool selected = item.Selected && (FullRowSelect || e.ColumnIndex == 0);
            Color back;
            Color fore;
            // Colours in order of priority: highlight when focused or under high contrast, then
            // the gray Control colour for an unfocused selection when HideSelection is off, then
            // the item or sub item colours.
            if (selected && (Focused || DrawHighContrastBackground))
            {
                back = SystemColors.Highlight;
                fore = SystemColors.HighlightText;
            }
            else if (selected && !HideSelection)
            {
                back = SystemColors.Control;
                fore = SystemColors.ControlText;
            }
            else
            {
                // Sub item colours apply only past column 0 and only when UseItemStyleForSubItems
                // is false; column 0 always takes the item colours.
                back = e.SubItem != null && e.ColumnIndex > 0 && !item.UseItemStyleForSubItems ? e.SubItem.BackColor : item.BackColor;
                fore = e.SubItem != null && e.ColumnIndex > 0 && !item.UseItemStyleForSubItems ? e.SubItem.ForeColor : item.ForeColor;
            }
            // Gray text wins even over the selection colours.
            if (grayed)
            {
                fore = SystemColors.GrayText;
            }

            // DrawDefault stays false here, so this fill is the only background the cell gets.
            using (SolidBrush brush = new SolidBrush(back))
            {
                g.FillRectangle(brush, bounds);
            }

            if (columnImage != null)
            {
                // Icon cells keep their image in the sub item Tag; the text is the tooltip meaning.
                DrawCentered(g, e.SubItem != null ? e.SubItem.Tag as Image : null, bounds);
                // Icon cells draw the image and no text.
                base.OnDrawSubItem(e);
                return;
            }

            Rectangle textBounds = bounds;
            if (e.ColumnIndex == 0)
            {
                // x is the running left edge: a 2 px margin, then glyph width + 4, then image
                // width + 2. With a 13 px glyph and 16 px images, the text starts at Left + 37.
                int x = bounds.Left + 2;
                if (CheckBoxes)
                {
                    CheckBoxState state;
                    // The indeterminate state wins, then the state stored on a read-only disabled
                    // row, then the plain Checked value.
                    if (indeterminate)
                    {
                        state = grayed ? CheckBoxState.MixedDisabled : CheckBoxState.MixedNormal;
                    }
                    else if (disabled != null && disabled.ReadOnly)
                    {
                        state = disabled.CheckBoxState;
                    }
                    else
                    {
                        state = item.Checked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
                    }
                    Size glyph = CheckBoxRenderer.GetGlyphSize(g, state);
                    CheckBoxRenderer.DrawCheckBox(g, new Point(x, bounds.Top + (bounds.Height - glyph.Height) / 2), state);
                    x += glyph.Width + 4;
                }

                ImageList images = SmallImageList;
                if (images != null)
                {
                    int index = item.ImageIndex;
                    // ImageIndex takes precedence; ImageKey is looked up only when the index is
                    // negative.
                    if (index < 0 && !string.IsNullOrEmpty(item.ImageKey))
                    {
                        index = images.Images.IndexOfKey(item.ImageKey);
                    }
                    if (index >= 0 && index < images.Images.Count)
                    {
                        images.Draw(g, x, bounds.Top + (bounds.Height - images.ImageSize.Height) / 2, index);
                    }
                    // The image space is reserved even when the row has no valid image, so text
                    // lines up across rows.
                    x += images.ImageSize.Width + 2;
                }
                // Math.Max keeps a narrow column from producing a negative width.
                textBounds = new Rectangle(x, bounds.Top, Math.Max(0, bounds.Right - x), bounds.Height);
            }

            // Left alignment needs no flag because Left is the default of TextRenderer.
            HorizontalAlignment alignment = Columns[e.ColumnIndex].TextAlign;
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
            if (alignment == HorizontalAlignment.Right)
            {
                flags |= TextFormatFlags.Right;
            }
            else if (alignment == HorizontalAlignment.Center)
            {
                flags |= TextFormatFlags.HorizontalCenter;
            }
            // Falls back to the control font when the chosen font is null.
            Font font = (e.SubItem != null && e.ColumnIndex > 0 && !item.UseItemStyleForSubItems ? e.SubItem.Font : item.Font) ?? Font;
            string text = e.SubItem != null ? e.SubItem.Text : item.Text;
            TextRenderer.DrawText(g, text, font, textBounds, fore, flags);

            // Drawn only on the column 0 pass, so each row gets one focus rectangle, stretched
            // over the whole row with FullRowSelect.
            if (e.ColumnIndex == 0 && item.Focused && Focused && ShowFocusCues)
            {
                Rectangle focus = FullRowSelect ? item.Bounds : bounds;
                ControlPaint.DrawFocusRectangle(g, focus, fore, back);
            }
            base.OnDrawSubItem(e);
        }

        /// <summary>
        /// Centres the image in bounds and does nothing for null; each side is clamped on its own,
        /// so a 32x32 image in a 20x18 cell is drawn at 20x18.
        /// </summary>
        private static void DrawCentered(Graphics g, Image image, Rectangle bounds)
        {
            if (image == null)
            {
                return;
            }
            int width = Math.Min(image.Width, bounds.Width);
            int height = Math.Min(image.Height, bounds.Height);
            g.DrawImage(image, new Rectangle(bounds.Left + (bounds.Width - width) / 2, bounds.Top + (bounds.Height - height) / 2, width, height));
        }

        #endregion

        #region Mouse and keyboard

        /// <summary>
        /// The select-all check box of the first header checks or clears all rows instead of sorting.
        /// </summary>
        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            // A click on the box toggles every row to the opposite of SelectAllColumnState and
            // returns before base, so no ColumnClick event (and no sorting) follows.
            if (SelectAllCheckBox && CheckBoxes && e.Column == 0)
            {
                ApplyCheckedToAllRows(!SelectAllColumnState);
                return;
            }
            base.OnColumnClick(e);
        }

        /// <summary>
        /// A click on a cell raises <see cref="SubitemClicked"/> (hosts start in-place editing there).
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // The drag state is reset on every button release, so a later mouse move cannot start
            // a drag from an old press.
            mDoDragStarted = false;
            mDragBoxFromMouseDown = Rectangle.Empty;

            // Only left clicks in details view count, and never while a label edit runs.
            if (e.Button != MouseButtons.Left || View != View.Details || mInLabelEdit)
            {
                return;
            }
            ListViewHitTestInfo info = HitTest(e.Location);
            if (info.Item == null || info.SubItem == null)
            {
                return;
            }
            // The column index comes from the position of the hit sub item, and the event is
            // raised only when that sub item is found.
            int subItem = info.Item.SubItems.IndexOf(info.SubItem);
            EventHandler<SubitemClickEventArgs> handler = SubitemClicked;
            if (handler != null && subItem >= 0)
            {
                handler(this, new SubitemClickEventArgs(info.Item, subItem));
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A click elsewhere takes the text of a running in-place edit.
            if (_editingControl != null)
            {
                EndEditing(true);
            }
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                Size dragSize = SystemInformation.DragSize;
                // The drag box is DragSize centred on the press point: a 4x4 DragSize at (100, 50)
                // gives the rectangle (98, 48, 4, 4).
                mDragStart = DateTime.Now;
                mDragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
            }
        }

        /// <summary>
        /// Double click opens the properties of the row when the list is asked to
        /// (<see cref="TreatDoubleClickAsShowProperties"/>); otherwise the host handles DoubleClick.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            // Properties open only for exactly one selected row.
            if (!TreatDoubleClickAsShowProperties || SelectedItems.Count != 1)
            {
                return;
            }
            object selection = GetItemTag(SelectedItems[0]);
            // Disabled placeholder rows have no properties to show.
            if (selection == null || selection is AFDisabledListViewItem)
            {
                return;
            }
            try
            {
                AFOperations.PerformCommand(this, AFMenu.MenuCommand.Properties, selection, AFContext, AFPath);
                // After the Properties command, the row is refreshed from the same object; any
                // failure is shown to the user instead of being thrown.
                UpdateItem(SelectedItems[0], selection);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }

        /// <summary>Rows of disabled (read-only) items cannot be checked or cleared.</summary>
        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            // Guards the index before it is used on Items.
            if (ice.Index >= 0 && ice.Index < Items.Count)
            {
                AFDisabledListViewItem disabled = Items[ice.Index].Tag as AFDisabledListViewItem;
                if (disabled != null && disabled.ReadOnly)
                {
                    // Putting NewValue back to CurrentValue cancels the change.
                    ice.NewValue = ice.CurrentValue;
                }
                else if (DrawIndeterminateCheckBoxes)
                {
                    // Checking a partly checked row makes it a plain check box again.
                    RemoveIndeterminateTag(GetItemTag(Items[ice.Index]));
                }
            }
            // The base call raises ItemCheck after the adjustment, so handlers see the corrected
            // NewValue.
            base.OnItemCheck(ice);
        }

        /// <summary>
        /// With <see cref="SyncCheckedandSelected"/> a check box selects its row (and clearing it
        /// unselects the row); the select-all header follows.
        /// </summary>
        protected override void OnItemChecked(ItemCheckedEventArgs e)
        {
            base.OnItemChecked(e);
            // Nothing is synced while mSyncing is set, or without an item.
            if (!SyncCheckedandSelected || mSyncing || e.Item == null)
            {
                return;
            }
            try
            {
                // itemChecked is true only while this code changes the selection; the finally
                // block clears it even if the change throws.
                itemChecked = true;
                if (e.Item.Selected != e.Item.Checked)
                {
                    e.Item.Selected = e.Item.Checked;
                }
            }
            finally
            {
                itemChecked = false;
            }
            // The header check box is recomputed after every checked change.
            SetSelectAllColumnState();
        }

        /// <summary>
        /// Scrolling hides a running in-place edit (its editor would stay where the cell was).
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // The edit is ended before base handles the scroll, so the editor never outlives the
            // cell it was placed over.
            if (_editingControl != null && (m.Msg == WM_HSCROLL || m.Msg == WM_VSCROLL || m.Msg == WM_MOUSEWHEEL))
            {
                EndEditing(true);
            }
            base.WndProc(ref m);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (ShowColumnVisibilityDropDown)
            {
                // Each layout pass with the drop-down enabled restarts the timer that restores the
                // column visibility button.
                StartRestoreColumnVisibilityButtonTimer();
            }
            if (labelHelp != null && labelHelp.Visible)
            {
                // The help label is resized only while it is visible, and the argument tells
                // whether added links exist.
                CheckLabelHelpSize(mAddedLinks != null && mAddedLinks.Count > 0);
            }
        }

        #endregion

        #region Drag and drop

        /// <summary>
        /// Dragging selected rows puts their objects on a data object the AF views understand.
        /// </summary>
        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            // Only left-button drags start a drag, and never during label editing.
            if (e.Button != MouseButtons.Left || mInLabelEdit)
            {
                return;
            }
            object data = GetClipboardObject();
            if (data == null || data is AFDisabledListViewItem)
            {
                return;
            }
            try
            {
                IDataObject dataObject = ClipboardHelper.GetClipboardData(data);
                if (dataObject == null)
                {
                    return;
                }
                // DoDragDrop blocks until the drop ends; the flag is set before it and cleared in
                // finally, so this list's own GetDropEffect returns None for the whole drag.
                mDoDragStarted = true;
                DragDropEffects allowed = DragDropEffects.Copy | DragDropEffects.Link;
                if (!ReadOnly && !IsSecurityReadOnly)
                {
                    // Move is offered only while the list is editable and not read-only by
                    // security.
                    allowed |= DragDropEffects.Move;
                }
                DoDragDrop(dataObject, allowed);
            }
            catch (Exception)
            {
            }
            finally
            {
                mDoDragStarted = false;
            }
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            drgevent.Effect = GetDropEffect(drgevent);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            drgevent.Effect = GetDropEffect(drgevent);
        }

        /// <summary>
        /// AF objects dropped on the list are pasted into its collection (as references with the
        /// link modifier, when the list shows elements).
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            // The effect is recomputed at drop time instead of trusting drgevent.Effect.
            DragDropEffects effect = GetDropEffect(drgevent);
            if (effect == DragDropEffects.None)
            {
                return;
            }
            try
            {
                ClipboardExportHeader header;
                object dropped = ClipboardHelper.GetClipboardContents(drgevent.Data, out header);
                if (dropped == null)
                {
                    return;
                }
                // A Link drop that has a header pastes a reference with its identity; every other
                // drop, including a Link without a header, pastes a copy.
                if (effect == DragDropEffects.Link && header != null)
                {
                    PasteClipboardAddReference(dropped, header.AFIdentity);
                }
                else
                {
                    PasteClipboardCopy(dropped);
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }

        private DragDropEffects GetDropEffect(DragEventArgs drgevent)
        {
            // Rows dragged from this list are not dropped back on it.
            if (mDoDragStarted || drgevent == null || drgevent.Data == null)
            {
                return DragDropEffects.None;
            }
            // A list that does not allow drops, is read-only, or has no collection takes nothing.
            if (!base.AllowDrop || ReadOnly || IsSecurityReadOnly || mCollection == null)
            {
                return DragDropEffects.None;
            }
            try
            {
                if (!ClipboardHelper.IsDataPresent(drgevent.Data))
                {
                    return DragDropEffects.None;
                }
                AFIdentity identity;
                Asset.AFElementType elementType;
                // The collection is used as the drop target when it is an IAFList; otherwise the
                // database is.
                object target = (object)(mCollection as IAFList) ?? GetDatabase();
                if (target == null || !ClipboardHelper.ValidDropTarget(drgevent.Data, target, out identity, out elementType))
                {
                    return DragDropEffects.None;
                }
                if (ClipboardHelper.LinkModifierIsOn(drgevent) && mCollection is Asset.AFElements && AFHelper.IsPasteReferenceIdentity(identity))
                {
                    // Link is chosen only with the link modifier on, an AFElements collection and
                    // an identity that allows references; masking with AllowedEffect turns an
                    // effect the source did not offer into None.
                    return DragDropEffects.Link & drgevent.AllowedEffect;
                }
                return DragDropEffects.Copy & drgevent.AllowedEffect;
            }
            catch (Exception)
            {
                // Any exception while the data is inspected refuses the drop.
                return DragDropEffects.None;
            }
        }

        #endregion
    }
}
