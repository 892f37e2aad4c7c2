/*
 * Draws an animated wait icon in grid cells, fills row cells with typed values, and finds rows by
 * the object in their Tag. The reset, advance and draw methods share the wait-icon state:
 * animating flag, frame index, delay stamp and active count. The image calls made here run under
 * mWaitIconLockObject. When mWaitIconFrameCount is zero or less, System.Drawing.ImageAnimator
 * steps the frames; otherwise the frame index is stepped by hand. Column-name setter overloads
 * resolve an index and forward, and several setters store the value on the row itself for group
 * rows or rows without created cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using System.Drawing;
using OSIsoft.AF.Search;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Analysis;
using System.Linq;
using System.Windows.Forms.VisualStyles;
using OSIsoft.AF.EventFrame;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Provides a control for displaying and editing data in a dataGridView.
    /// </summary>
    public partial class AFGridViewBase :
        AFPropertyPage, // inheriting from AFPropertyPage
        AF.UI.IAFControlSecurity
    {
        #region Wait Windows Support
        /// <summary>
        /// Returns the wait icon to idle so the next DrawWaitIcon starts a fresh delay period. The
        /// delay stamp is always cleared. The frame index, animating flag and active count are
        /// cleared only when an icon, its frame-changed handler and an active animation all exist.
        /// </summary>
        private void ResetWaitIcon()
        {
            // Reset the initial delay period of the wait icon
            mInitialDelayWaitIconPeriod = 0;

            if ((mWaitIcon != null) && (mImageAnimateEvent != null) && mCurrentlyAnimatingWaitIcon == true)
            {
                // Any failure while stopping is swallowed, so a reset never throws into its
                // caller.
                try
                {
                    mCurrentWaitIconFrame = 0;
                    mCurrentlyAnimatingWaitIcon = false;

                    // Reset the wait icon count
                    Interlocked.Exchange(ref mNumWaitIconsActive, 0);

                    // We thought we'd have to call ImageAnimator::UpdateFrames() manually but it appears if
                    // we call ImageAnimator::StopAnimate() instead it handles updating to the last frame.  In fact,
                    // if we do call UpdateFrames() ourselves we'll get an AV the next time the image is drawn.
                    if (mWaitIconFrameCount <= 0)
                    {
                        // Only the ImageAnimator-driven mode has an animation to stop; the
                        // hand-stepped mode only needs the flag and index reset above. The lock
                        // keeps StopAnimate from overlapping DrawWaitIcon or UpdateWaitIcon on the
                        // same image.
                        lock (mWaitIconLockObject)
                        {
                            System.Drawing.ImageAnimator.StopAnimate(mWaitIcon, mImageAnimateEvent);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Advances the hand-stepped frame index by one, wrapping around, and returns the index
        /// that was current before the step. With a frame count of 8, index 7 becomes 8, wraps to
        /// 0, and 7 is returned. With a count of zero or less nothing increments, the index is
        /// forced to 0 and 0 is returned.
        /// </summary>
        private int UpdateCurrentWaitIconFrame()
        {
            int previousWaitIconFrame = mCurrentWaitIconFrame;

            if (mWaitIconFrameCount > 0)
            {
               mCurrentWaitIconFrame++;
            }

            if (mCurrentWaitIconFrame >= mWaitIconFrameCount)
            {
                mCurrentWaitIconFrame = 0;
            }

            // A previous index at or past the frame count cannot be drawn, so 0 is returned
            // instead of an out-of-range index; index 9 with a count of 8 returns 0.
            if (previousWaitIconFrame >= mWaitIconFrameCount)
            {
                // Things can get out of whack in multi-threaded scenarios.  Reset our frame
                // index to whatever we're currently using and all should be well.
                previousWaitIconFrame = 0;
            }

            return previousWaitIconFrame;
        }

        /// <summary>
        /// Decides whether the icon should still be hidden, so short waits never show an icon.
        /// mInitialDelayWaitIconPeriod holds 0 before a period starts, the start time in UTC ticks
        /// while it runs, and DateTime.MaxValue.Ticks once it has expired.
        /// </summary>
        private bool InInitialWaitIconDelayPeriod()
        {
            bool inDelayPeriod = false;

            // On the first call the start time is stamped and the icon is hidden.
            if (mInitialDelayWaitIconPeriod == 0)
            {
                // Create a new delay period
                mInitialDelayWaitIconPeriod = DateTime.UtcNow.Ticks;
                inDelayPeriod = true;
            }
            else
            {
                // Elapsed time is checked only while the frame index is 0; with any other index
                // the method returns false and the icon is drawn.
                if (mCurrentWaitIconFrame == 0)
                {
                    if (mInitialDelayWaitIconPeriod != DateTime.MaxValue.Ticks)
                    {
                        // Ticks are 100-nanosecond units, so kInitialDelayWaitIconPeriod is
                        // compared in that unit. For a period started at tick T, a call at T plus
                        // delta returns true while delta is below the constant.
                        long timeDelta = DateTime.UtcNow.Ticks - mInitialDelayWaitIconPeriod;

                        // The period runs from the first call, so the icon appears once
                        // kInitialDelayWaitIconPeriod ticks have passed since then, however often
                        // the grid repaints in between.
                        if (timeDelta < kInitialDelayWaitIconPeriod)
                        {
                            inDelayPeriod = true;
                        }
                        else
                        {
                            // After the delay passes, the MaxValue sentinel skips the elapsed-time
                            // test on later calls until ResetWaitIcon sets the stamp back to 0.
                            mInitialDelayWaitIconPeriod = DateTime.MaxValue.Ticks;
                        }
                    }
                }
            }

            return inDelayPeriod;
        }
        
        /// <summary>
        /// OnFrameChanged sets this to true just before it invalidates the grid, marking a frame
        /// advance as pending for the next paint.
        /// </summary>
        bool UpdateTheWaitIcon { get; set; } = false;

        /// <summary>
        /// Moves the wait icon to its next frame, through ImageAnimator.UpdateFrames or through
        /// UpdateCurrentWaitIconFrame depending on mWaitIconFrameCount. It does nothing unless an
        /// icon exists and is animating, and it swallows any exception so painting can go on.
        /// </summary>
        private void UpdateWaitIcon()
        {
            if ((mWaitIcon != null) && (mCurrentlyAnimatingWaitIcon))
            {
                try
                {
                    lock (mWaitIconLockObject)
                    {
                        if (mWaitIconFrameCount <= 0)
                        {
                            System.Drawing.ImageAnimator.UpdateFrames(mWaitIcon);
                        }
                        else
                        {
                            // The previous index returned here is not needed; only the advance of
                            // mCurrentWaitIconFrame matters.
                            UpdateCurrentWaitIconFrame();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Frame-change callback with the EventHandler shape that ImageAnimator uses. It draws
        /// nothing itself: it sets UpdateTheWaitIcon and invalidates the control so the next paint
        /// shows the new frame.
        /// </summary>
        private void OnFrameChanged(Object o, EventArgs e)
        {
            // bail if we're not animating (apparently we can still get callbacks even
            // if the current object isn't being displayed in a window)
            if (mCurrentlyAnimatingWaitIcon == false)
                return;

            UpdateTheWaitIcon = true;

            this.Invalidate();
        }

        /// <summary>
        /// True if we can animate this image.  If that fails for some reason we return false and
        /// won't try drawing WaitIcons on this instance of AFGridViewBase.
        /// </summary>
        internal bool WaitIconCanAnimate
        {
            // ImageAnimator.CanAnimate returns true only for images with more than one time-based
            // frame, such as an animated GIF; a single-frame image gives false. The lock keeps the
            // check from overlapping frame updates on the same image.
            get
            {
                if (mWaitIcon != null)
                {
                    try
                    {
                        lock (mWaitIconLockObject)
                        {
                            return ImageAnimator.CanAnimate(mWaitIcon);
                        }
                    }
                    catch (System.Exception)
                    {
                        // We're here if WaitIcon ctor throws something.  Turn off our ability to draw WaitIcons.
                        return false;
                    }
                }
                // Without an icon there is nothing to animate.
                return false;
            }
        }

        /// <summary>
        /// Reads the icon size once and caches it in the static mWaitIconSize, so every grid
        /// instance shares the first size read. An empty size means it has not been read yet; while
        /// no icon exists, the empty size is returned.
        /// </summary>
        internal Size WaitIconSize
        {
            get
            {
                if ((AFGridViewBase.mWaitIconSize.IsEmpty) && (mWaitIcon != null))
                {
                    lock (mWaitIconLockObject)
                    {
                        mWaitIconSize = mWaitIcon.Size;
                    }
                }
                return mWaitIconSize;
            }
        }

        /// <summary>
        /// Paints the current wait-icon frame at position. It returns without drawing when there is
        /// no Graphics or icon, or when the icon could animate but is not animating; an icon that
        /// cannot animate is still drawn in that case. Nothing is drawn during the initial delay
        /// period, and any exception is swallowed so one failed icon does not break the paint.
        /// </summary>
        internal void DrawWaitIcon(Graphics g, Point position)
        {
            if ((g == null) || (mWaitIcon == null) || (mCurrentlyAnimatingWaitIcon == false && WaitIconCanAnimate == true))
                return;

            Image currentWaitIcon = null;

            try
            {
                // This check comes before the frame is fetched, so the first paint attempt starts
                // the delay stamp.
                if (InInitialWaitIconDelayPeriod())
                    return;

                currentWaitIcon = GetCurrentWaitIcon();

                // GetCurrentWaitIcon may return null, in which case nothing is drawn.
                if (currentWaitIcon != null) {
                    // Drawing under the same lock as UpdateFrames and StopAnimate keeps the image
                    // from changing while GDI+ reads it.
                    lock (mWaitIconLockObject)
                    {
                        g.DrawImage(currentWaitIcon, position.X, position.Y);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region To Be Documented
        /// <summary>
        /// This method is NOT supported.
        /// </summary>
        protected void InitializeCellsValue(
            AFGridViewRow row,
            int index,
            Object value
            )
        {
            // Puts the final value into a cell that showed a wait icon and turns the icon off for
            // the cell and its row, undoing SetWaitingIconCell. A null row or missing Cells
            // collection makes this a no-op; an out-of-range index is left to the Cells indexer.
            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    cell.Value = value;
                    cell.DrawWaitingIcon = false;
                    row.ContainsWaitIconCell = false;
                }
            }
        }

        /// <summary>
        /// Read-only setter that every cell setter below uses; a null cell is ignored.
        /// </summary>
        protected void SetCellReadOnly(AFGridViewCell cell, bool bReadOnly)
        {
            if (cell == null)
                return;
            cell.ReadOnly = bReadOnly;
        }

        /// <summary>
        /// This method is NOT supported.
        /// </summary>
        protected void SetWaitingIconCell(
            AFGridViewRow row,
            int index
            )
        {
            // Turns a cell into a non-selectable, read-only wait-icon placeholder and flags its
            // row as containing one, until InitializeCellsValue supplies the real value.
            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    cell.Selectable = false;
                    cell.DrawWaitingIcon = true;
                    row.ContainsWaitIconCell = true;
                    // Prepares the shared wait-icon image before any paint needs it.
                    InitializeWaitIcon();
                    SetCellReadOnly(cell, true);
                }
            }
        }

        /// <summary>
        /// Bitmap cell with no tooltip; the empty string leaves any existing tooltip in place.
        /// </summary>
        protected void SetBitmapCell(
            AFGridViewRow row,
            int index,
            int bitmapIndex,
            Object value,
            Object associatedProperty
            )
        {
            SetBitmapCell(row, index, bitmapIndex, value, associatedProperty, string.Empty);
        }

        protected void SetBitmapCell(
            AFGridViewRow row,
            int index,
            int bitmapIndex,
            Object value,
            Object associatedProperty,
            string toolTip
            )
        {
            // Shows the grid image at bitmapIndex in a non-selectable, read-only cell together
            // with value.
            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    cell.Selectable = false;
                    cell.Image = GetGridImage(bitmapIndex);
                    SetCellReadOnly(cell, true);
                    cell.Value = value;

                    // A null or empty tooltip keeps whatever tooltip the cell already has rather
                    // than clearing it.
                    if (string.IsNullOrEmpty(toolTip) == false)
                    {
                        cell.ToolTip = toolTip;
                    }

                    // With an associated property, the value is also kept in Tag; without one, Tag
                    // is left as it was.
                    if (associatedProperty != null)
                    {
                        cell.AssociatedProperty = associatedProperty;
                        cell.Tag = value;
                    }
                }
            }
        }

        /// <summary>
        /// Like SetBitmapCell without an associated property, but it sets sortValue so the column
        /// sorts by that integer instead of the displayed value.
        /// </summary>
        protected void SetAckCell(
            AFGridViewRow row,
            int index,
            int bitmapIndex,
            Object value,
            string toolTip,
            int sortValue)
        {
            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    cell.Selectable = false;
                    cell.Image = GetGridImage(bitmapIndex);
                    SetCellReadOnly(cell, true);
                    cell.Value = value;

                    if (string.IsNullOrEmpty(toolTip) == false)
                    {
                        cell.ToolTip = toolTip;
                    }

                    cell.SortValue = sortValue;
                }
            }
        }

        protected void SetAnnotationCell(
            AFGridViewRow row,
            int index,
            int bitmapIndex,
            Object value,
            object associatedProperty,
            string toolTip
            )
        {
            // The tooltip always comes from value's text and replaces the toolTip argument. A null
            // value therefore throws NullReferenceException before the row is checked, and an
            // empty text keeps the cell's existing tooltip.
            toolTip = value.ToString();

            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    cell.Selectable = false;
                    cell.Image = GetGridImage(bitmapIndex);
                    SetCellReadOnly(cell, true);
                    cell.Value = value;

                    if (string.IsNullOrEmpty(toolTip) == false)
                    {
                        cell.ToolTip = toolTip;
                    }

                    if (associatedProperty != null)
                    {
                        cell.AssociatedProperty = associatedProperty;
                        cell.Tag = value;
                    }

                    // Flags the cell as an annotation cell in addition to the bitmap settings
                    // above.
                    cell.IsAnnotationCell = true;
                }
            }
        }

        /// <summary>
        /// Column-name form: a negative index from FindColumnIndex makes the call a no-op, with no
        /// error.
        /// </summary>
        protected void SetBitmapCell(
            AFGridViewRow row,
            string columnName,
            int bitmapIndex,
            Object value,
            Object associatedProperty
            )
        {
            if (row != null)
            {
                int index = Columns.FindColumnIndex(columnName);
                if (index >= 0)
                    SetBitmapCell(row, index, bitmapIndex, value, associatedProperty);
            }
        }

        /// <summary>
        /// Tag-name cell with the tag name not cached.
        /// </summary>
        protected void SetTagCell(
            AFGridViewRow row,
            int index,
            bool bReadOnly
            )
        {
            SetTagCell(row, index, bReadOnly, false);
        }

        protected void SetTagCell(
            AFGridViewRow row,
            int index,
            bool bReadOnly,
            bool cacheTagName
            )
        {
            // A group row, or a row whose cells are not created, gets the tag-name flag on the row
            // itself; bReadOnly and cacheTagName have no effect there. Otherwise the flag, the
            // cache choice and the read-only state go on the cell at index.
            if (row != null)
            {
                if (!row.IsGroupRow && row.CellsCreated)
                {
                    AFGridViewCell cell = row.Cells[index];
                    if (cell != null)
                    {
                        cell.UseTagName = true;
                        cell.CacheTagName = cacheTagName;
                        SetCellReadOnly(cell, bReadOnly);
                    }
                }
                else
                {
                    row.UseTagName = true;
                }
            }
        }

        protected void SetTagCell(
            AFGridViewRow row,
            string columnName,
            bool bReadOnly
            )
        {
            // Column-name form; a name that gives no index does nothing.
            if (row != null)
            {
                int index = Columns.FindColumnIndex(columnName);
                if (index >= 0)
                    SetTagCell(row, index, bReadOnly);
            }
        }

        protected void SetTextCell(
            AFGridViewRow row,
            int index,
            string text,
            bool bReadOnly
            )
        {
            // Text goes into the cell at index. For a group row, or a row whose cells are not
            // created, it goes into the row's own Value.
            if (row != null)
            {
                if (!row.IsGroupRow && row.CellsCreated)
                {
                    AFGridViewCell cell = row.Cells[index];
                    if (cell != null)
                    {
                        cell.Value = text;
                        SetCellReadOnly(cell, bReadOnly);
                    }
                }
                else
                {
                    row.Value = text;
                }
            }
        }

        /// <summary>
        /// This method is NOT supported.
        /// </summary>
        protected void SetCheckCell(
            AFGridViewRow row,
            int index,
            bool check,
            bool bReadOnly
            )
        {
            // Same cell-or-row rule as SetTextCell, with a boolean value.
            if (row != null)
            {
                if (!row.IsGroupRow && row.CellsCreated)
                {
                    if (row != null && row.Cells != null)
                    {
                        AFGridViewCell cell = row.Cells[index];
                        if (cell != null)
                        {
                            cell.Value = check;
                            SetCellReadOnly(cell, bReadOnly);
                        }
                    }
                }
                else
                {
                    row.Value = check;
                }
            }
        }

        protected void SetTextCell(
            AFGridViewRow row,
            string columnName,
            string text,
            bool bReadOnly
            )
        {
            // Column-name form; a name that gives no index does nothing.
            if (row != null)
            {
                int index = Columns.FindColumnIndex(columnName);
                if (index >= 0)
                    SetTextCell(row, index, text, bReadOnly);
            }
        }

        protected void SetElementFindCell(
            AFGridViewRow row,
            int index,
            AFBaseElement element,
            bool bReadOnly
            )
        {
            // Stores the element object itself as the value, with the same cell-or-row rule.
            if (row != null)
            {
                if (!row.IsGroupRow && row.CellsCreated)
                {
                    AFGridViewCell cell = row.Cells[index];
                    if (cell != null)
                    {
                        cell.Value = element;
                        SetCellReadOnly(cell, bReadOnly);
                    }
                }
                else
                {
                    row.Value = element;
                }
            }
        }

        protected void SetElementFindCell(
            AFGridViewRow row,
            string columnName,
            AFBaseElement element,
            bool bReadOnly
            )
        {
            // Column-name form; a name that gives no index does nothing.
            if (row != null)
            {
                int index = Columns.FindColumnIndex(columnName);
                if (index >= 0)
                    SetElementFindCell(row, index, element, bReadOnly);
            }
        }


        /// <summary>
        /// Returns endTime minus startTime; an end before the start gives a negative span.
        /// </summary>
        TimeSpan GetTimeSpan(DateTime startTime, DateTime endTime)
        {
            TimeSpan retTime = endTime - startTime;

            return retTime;
        }

        /// <summary>
        /// Keeps both bounds on the cell and shows their difference as the value; 10:00 to 10:45
        /// gives a TimeSpan of 00:45:00. Group rows and rows without cells receive only the span,
        /// in row.Value.
        /// </summary>
        protected void SetEventFrameDurationCell(
            AFGridViewRow row,
            int index,
            DateTime startTime,
            DateTime endTime,
            bool bReadOnly
            )
        {
            if (row != null)
            {
                if (!row.IsGroupRow && row.CellsCreated)
                {
                    AFGridViewCell cell = row.Cells[index];
                    if (cell != null)
                    {
                        cell.IsDurationCell = true;
                        cell.StartTime = startTime;
                        cell.EndTime = endTime;
                        TimeSpan span = GetTimeSpan(startTime, endTime);
                        cell.Value = span;
                        SetCellReadOnly(cell, bReadOnly);
                    }
                }
                else
                {
                    TimeSpan span = endTime - startTime;
                    row.Value = span;
                }
            }
        }

        /// <summary>
        /// Like SetEventFrameDurationCell but for the gantt column; it can also trigger a full
        /// redraw when the range of a cell that was set before changes.
        /// </summary>
        protected void SetGanttCell(
            AFGridViewRow row,
            int index,
            DateTime startTime,
            DateTime endTime,
            bool bReadOnly
            )
        {
            if (row != null)
            {
                if (!row.IsGroupRow && row.CellsCreated)
                {
                    AFGridViewCell cell = row.Cells[index];
                    if (cell != null)
                    {
                        // A null Value means the cell was not set before, so there is no old range
                        // to compare and no redraw is considered.
                        if (cell.Value != null)
                        {
                            // Redraw when the cell's time range changed and it touches or leaves the gantt column's range
                            if (!cell.StartTime.Equals(startTime) || !cell.EndTime.Equals(endTime))
                            {
                                // This compares the cell's old times, so it must run before they
                                // are overwritten below. With the gantt column spanning 08:00 to
                                // 12:00: 08:00–09:00 moved to 08:30–09:00 redraws, because the old
                                // start equals the column start. 09:00–10:00 moved to 07:30–10:00
                                // redraws, because the new start is before the column. 09:00–10:00
                                // moved to 09:15–10:00 does not redraw.
                                if (GanttColumn.StartTime.Equals(cell.StartTime) || GanttColumn.EndTime.Equals(cell.EndTime) || GanttColumn.EndTime.Equals(cell.StartTime.AddSeconds(1)) || startTime < GanttColumn.StartTime || endTime > GanttColumn.EndTime)
                                {
                                    // We'll just redraw the whole thing, there is not much to do at this point,
                                    // since a GanttCell has changed and we can't redraw its tag chart independently
                                    RedrawCollection();
                                }
                            }
                        }
                        cell.IsGanttCell = true;
                        cell.StartTime = startTime;
                        cell.EndTime = endTime;
                        TimeSpan span = GetTimeSpan(startTime, endTime);
                        cell.Value = span;
                        SetCellReadOnly(cell, bReadOnly);
                    }
                }
                else
                {
                    TimeSpan span = endTime - startTime;
                    row.Value = span;
                }
            }
        }

        /// <summary>
        /// Date cell, with the same cell-or-row rule as the text setter.
        /// </summary>
        protected void SetDateCell(
            AFGridViewRow row,
            int index,
            DateTime date,
            bool bReadOnly
            )
        {
            if (row != null)
            {
                if (!row.IsGroupRow && row.CellsCreated)
                {
                    AFGridViewCell cell = row.Cells[index];
                    if (cell != null)
                    {
                        cell.Value = date;
                        SetCellReadOnly(cell, bReadOnly);
                    }
                }
                else
                {
                    row.Value = date;
                }
            }
        }

        protected void SetDateCell(
            AFGridViewRow row,
            string columnName,
            DateTime date,
            bool bReadOnly
            )
        {
            // Column-name form; a name that gives no index does nothing.
            if (row != null)
            {
                int index = Columns.FindColumnIndex(columnName);
                if (index >= 0)
                    SetDateCell(row, index, date, bReadOnly);
            }
        }

        /// <summary>
        /// Forwards with showUnitializedCell set to false.
        /// </summary>
        protected AFGridViewCell SetValueCell(
            AFGridViewRow row,
            int index,
            Object value,
            bool bReadOnly,
            Type underlyingArrayType
            )
        {
            return SetValueCell(row, index, value, bReadOnly, underlyingArrayType, false);
        }

        /// <summary>
        /// Needs created Cells, with no row-level fallback. It returns the cell it filled so the
        /// caller can adjust it further, or null when the row, its Cells or the cell is missing.
        /// </summary>
        protected AFGridViewCell SetValueCell(
            AFGridViewRow row,
            int index,
            Object value,
            bool bReadOnly,
            Type underlyingArrayType,
            bool showUnitializedCell
            )
        {
            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    cell.Value = value;
                    cell.UnderlyingArrayType = underlyingArrayType;
                    cell.ShowUnitializedCell = showUnitializedCell;
                    // Every value cell is flagged for the URI test.
                    cell.TestForURI = true;
                    SetCellReadOnly(cell, bReadOnly);
                    return cell;
                }
            }
            return null;
        }

        protected AFGridViewCell SetValueCell(
            AFGridViewRow row,
            string columnName,
            Object value,
            bool bReadOnly,
            Type underlyingArrayType
            )
        {
            return SetValueCell(row, columnName, value, bReadOnly, underlyingArrayType, false);
        }

        /// <summary>
        /// Returns null when the row is null or the name gives no index.
        /// </summary>
        protected AFGridViewCell SetValueCell(
            AFGridViewRow row,
            string columnName,
            Object value,
            bool bReadOnly,
            Type underlyingArrayType,
            bool showUnitializedCell
            )
        {
            if (row != null)
            {
                int index = Columns.FindColumnIndex(columnName);
                if (index >= 0)
                    return SetValueCell(row, index, value, bReadOnly, underlyingArrayType, showUnitializedCell);
            }
            return null;
        }

        /// <summary>
        /// Sets the value and the read-only state, and whether the combo offers a None entry.
        /// </summary>
        protected void SetAFDataReferenceComboBoxCell(
            AFGridViewRow row,
            int index,
            Object value,
            bool bReadOnly,
            bool bShowNoneEntry
            )
        {
            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    cell.Value = value;
                    SetCellReadOnly(cell, bReadOnly);
                    cell.ShowNoneEntry = bShowNoneEntry;
                }
            }
        }

        protected void SetAFDataReferenceComboBoxCell(
            AFGridViewRow row,
            string columnName,
            Object value,
            bool bReadOnly,
            bool bShowNoneEntry
            )
        {
            if (row != null)
            {
                int index = Columns.FindColumnIndex(columnName);
                if (index >= 0)
                    SetAFDataReferenceComboBoxCell(row, index, value, bReadOnly, bShowNoneEntry);
            }
        }

        /// <summary>
        /// Wraps type in an AFType for the type dropdown. For enumeration types, the enumeration
        /// set comes from the TypeQualifier of the row's Tag (an attribute or an attribute
        /// template). It is used only when AFHelper.AFValid accepts it.
        /// </summary>
        protected void SetTypesDropDownCell(
            AFGridViewRow row,
            int index,
            Type type,
            bool bReadOnly
            )
        {
            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    AFType afType = new AFType(type);

                    if (type == typeof(AFEnumerationValue) || type == typeof(AFEnumerationSet))
                    {
                        AFAttribute attr = row.Tag as AFAttribute;
                        AFEnumerationSet attrSet = null;

                        if (attr != null && attr.TypeQualifier is AFEnumerationSet)
                        {
                            attrSet = attr.TypeQualifier as AFEnumerationSet;
                        }

                        // The template check comes second, so a set found here replaces any set
                        // found so far.
                        AFAttributeTemplate template = row.Tag as AFAttributeTemplate;
                        if (template != null && template.TypeQualifier is AFEnumerationSet)
                        {
                            attrSet = template.TypeQualifier as AFEnumerationSet;
                        }
                        if (AFHelper.AFValid(attrSet))
                        {
                            afType.OriginalObject = attrSet;
                        }
                    }

                    // Set for every type, enumeration or not, before the AFType becomes the cell
                    // value.
                    afType.UseAnythingForObject = true;
                    cell.Value = afType;
                    SetCellReadOnly(cell, bReadOnly);
                }
            }
        }

        /// <summary>
        /// Overload that takes an explicit typeQualifier; an attribute template in the row's Tag
        /// still takes precedence over it.
        /// </summary>
        protected void SetTypesDropDownCell(
            AFGridViewRow row,
            int index,
            Type type,
            object typeQualifier,
            bool bReadOnly
            )
        {
            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    AFType afType = new AFType(type);

                    if (type == typeof(AFEnumerationValue) || type == typeof(AFEnumerationSet))
                    {
                        AFEnumerationSet attrSet = null;
                        if (typeQualifier is AFEnumerationSet)
                        {
                            attrSet = typeQualifier as AFEnumerationSet;
                        }

                        AFAttributeTemplate template = row.Tag as AFAttributeTemplate;
                        if (template != null && template.TypeQualifier is AFEnumerationSet)
                        {
                            attrSet = template.TypeQualifier as AFEnumerationSet;
                        }
                        if (AFHelper.AFValid(attrSet))
                        {
                            afType.OriginalObject = attrSet;
                        }
                    }

                    afType.UseAnythingForObject = true;
                    cell.Value = afType;
                    SetCellReadOnly(cell, bReadOnly);
                }
            }
        }
        /// <summary>
        /// The not-applicable display follows the read-only state, so read-only time-zone cells
        /// show not applicable.
        /// </summary>
        protected void SetTimeZoneCell(
            AFGridViewRow row,
            int index,
            Object timeZone,
            bool bReadOnly
            )
        {
            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    cell.Value = timeZone;
                    SetCellReadOnly(cell, bReadOnly);
                    cell.ShowNotApplicable = bReadOnly;
                }
            }
        }

        /// <summary>
        /// A None entry is offered only while the value is null, so a cell without a unit can show
        /// None.
        /// </summary>
        protected void SetUOMDropDownCell(
            AFGridViewRow row,
            int index,
            Object value,
            bool bReadOnly
            )
        {
            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    cell.ShowNoneEntry = (value == null) ? true : false;
                    cell.Value = value;
                    SetCellReadOnly(cell, bReadOnly);
                }
            }
        }

        /// <summary>
        /// Shows the categories as the string from CategoriesListDlg.GetCategoriesString. When that
        /// string is null, the cell keeps its previous value but read-only is still applied.
        /// </summary>
        protected void SetAFCategoriesDialogCell(
           AFGridViewRow row,
           int index,
           Object value,
           bool bReadOnly
           )
        {
            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    string catsString = CategoriesListDlg.GetCategoriesString(value);
                    if (catsString != null)
                    {
                        cell.Value = catsString;
                    }
                    SetCellReadOnly(cell, bReadOnly);
                }
            }

        }

        /// <summary>
        /// Shows the element type as text while Tag keeps the AFElementType itself, so the enum can
        /// be read back without parsing the text.
        /// </summary>
        protected void SetElementTypeCell(
            AFGridViewRow row,
            int index,
            AFElementType type,
            bool bReadOnly
            )
        {
            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    cell.Value = AFElementTypeCtrl.GetElementTypesString(type);
                    cell.Tag = type;
                    SetCellReadOnly(cell, bReadOnly);
                }
            }
        }

        /// <summary>
        /// Full form; the shorter overloads pass showAnyEntry as false.
        /// </summary>
        protected void SetAFTypeComboBoxCell(
            AFGridViewRow row,
            int index,
            Object value,
            bool readOnly,
            bool showNoneEntry,
            bool showAnyEntry
            )
        {
            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    cell.Value = value;
                    SetCellReadOnly(cell, readOnly);
                    cell.ShowNoneEntry = showNoneEntry;
                    cell.ShowAnyEntry = showAnyEntry;
                }
            }
        }
        protected void SetAFTypeComboBoxCell(
            AFGridViewRow row,
            int index,
            Object value,
            bool bReadOnly,
            bool bShowNoneEntry
            )
        {
            // Forwards with showAnyEntry false; the callee repeats this row check.
            if (row != null && row.Cells != null)
            {
                SetAFTypeComboBoxCell(row, index, value, bReadOnly, bShowNoneEntry, false);
            }
        }


        protected void SetAFTypeComboBoxCell(
            AFGridViewRow row,
            string columnName,
            Object value,
            bool bReadOnly,
            bool bShowNoneEntry
            )
        {
            // Column-name form; a name that gives no index does nothing.
            if (row != null)
            {
                int index = Columns.FindColumnIndex(columnName);
                if (index >= 0)
                    SetAFTypeComboBoxCell(row, index, value, bReadOnly, bShowNoneEntry);
            }
        }

        /// <summary>
        /// This method is NOT supported.
        /// </summary>
        protected void SetDataReferenceComboBoxCell(
            AFGridViewRow row,
            int index,
            Object value,
            bool bReadOnly,
            bool bShowNoneEntry,
            bool bShowNotApplicable
            )
        {
            // Sets the value and read-only state, plus the None and not-applicable entry flags.
            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    cell.Value = value;
                    SetCellReadOnly(cell, bReadOnly);
                    cell.ShowNoneEntry = bShowNoneEntry;
                    cell.ShowNotApplicable = bShowNotApplicable;
                }
            }
        }

        /// <summary>
        /// Unlike the other combo setters, a null value leaves the cell's current value in place
        /// instead of clearing it.
        /// </summary>
        protected void SetComboBoxCell(
            AFGridViewRow row,
            int index,
            Object value,
            bool bReadOnly,
            bool bShowNoneEntry,
            bool bShowNotApplicable
            )
        {
            if (row != null && row.Cells != null)
            {
                AFGridViewCell cell = row.Cells[index];
                if (cell != null)
                {
                    if (value != null)
                        cell.Value = value;
                    SetCellReadOnly(cell, bReadOnly);
                    cell.ShowNoneEntry = bShowNoneEntry;
                    cell.ShowNotApplicable = bShowNotApplicable;
                }
            }
        }

        protected void IntializeRow(
            AFGridViewRow row,
            object tag
            )
        {
            // Forwards with cell creation turned on.
            IntializeRow(row, tag, true);
        }

        /// <summary>
        /// Prepares a row for appending. Its Value and RowIndex become the current Rows.Count,
        /// which matches its position only if it is added at the end before any other row. With 12
        /// rows present, the new row gets index 12.
        /// </summary>
        protected void IntializeRow(
            AFGridViewRow row,
            object tag,
            bool bCreateCells
            )
        {
            if (row != null)
            {
                row.GridView = this;
                int currentRowIndex = Rows.Count;
                row.Value = currentRowIndex;
                row.RowHeaderVisible = RowHeaderVisible;
                row.Width = ShiftWidth;
                // Passing false leaves Cells unassigned, so the cell-or-row setters decide where a
                // value goes based on the row's CellsCreated state.
                if (bCreateCells)
                    row.Cells = Columns.CreateCells();
                row.RowIndex = currentRowIndex;
                row.Tag = tag;
                row.Height = RowHeight;
            }
        }

        protected ArrayList FindTagRowIndex(
            object inTag
            )
        {
            // Returns every matching index, not just the first.
            return FindTagRowIndex(inTag, false);
        }

        /// <summary>
        /// Returns the first row, from just before nearRowIndex onward, whose Tag matches inTag by
        /// AFHelper.AFObjectsEqual, or null. Rows before that start point are never checked. A
        /// saved index of 5 starts the scan at 4; a saved index of 0 becomes -1 and is clamped to
        /// 0.
        /// </summary>
        protected AFGridViewRow FindSavedTagRow(object inTag, int nearRowIndex)
        {
            // Say we have a list of items in the group by display.  With multi-threading it's possible for
            // a row to switch groups in this window between the time we enumerated the set of rows we need
            // to update and the time we get around to updating the rows first time around.
            // If that happens then the row index we saved for the row is no longer in the selected nearRowIndex
            // so the target row is somewhere else in the Rows collection.  (This can also happen during initial
            // filling the grid in a group by display.)
            nearRowIndex--;
            if (nearRowIndex < 0)
                nearRowIndex = 0; // 0 is good range start when searching forward

            // Walk from nearRowIndex to the end of our rows collection to find the target.
            // dodge the potential of FindTagRowIndex returning multiple matches by breaking
            // out of the loop the instant we find the first row that has our tag.
            int rowCount = Rows.Count;
            // Rows and its count are read once before the loop, so rows appended during the scan
            // are not visited.
            AFGridViewRows rows = Rows;
            for (int i = nearRowIndex; i < rowCount; i++)
            {
                AFGridViewRow row = rows[i];
                if (row != null)
                {
                    if (AFHelper.AFObjectsEqual(inTag, row.Tag))
                    {
                        return row;
                    }
                }
            }

            return null;
        }

        ArrayList FindTagRowIndex(
             OSIsoft.AF.Modeling.AFPort inPort,
             bool bFindFirstAndStop
             )
        {
            // Port search over this grid's Rows, limited to RowCount.
            return FindTheTagRowIndex(inPort, bFindFirstAndStop, Rows, RowCount);
        }

        /// <summary>
        /// Matches rows by port ID rather than by object reference, scanning from rowCount-1 down
        /// to 0, so indexes come out in descending order. It returns null for a null port or when
        /// nothing matches, never an empty list.
        /// </summary>
        protected static ArrayList FindTheTagRowIndex(
             OSIsoft.AF.Modeling.AFPort inPort,
             bool bFindFirstAndStop,
             AFGridViewRows rows,
             int rowCount
             )
        {
            if (inPort == null)
                return null;

            ArrayList oArray = new ArrayList();
            // A count of int.MinValue is treated as 0, so the loop never runs and null is
            // returned.
            if (rowCount == int.MinValue)
                rowCount = 0;
            int length = rowCount;

            for (int index = length - 1; index >= 0; index--)
            {
                AFGridViewRow row = rows[index];
                // Rows whose Tag is not a port are skipped.
                OSIsoft.AF.Modeling.AFPort port = row.Tag as OSIsoft.AF.Modeling.AFPort;

                if (port != null)
                {
                    if (object.Equals(port.ID, inPort.ID))
                    {
                        oArray.Add(index);
                        if (bFindFirstAndStop == true)
                        {
                            break;
                        }
                    }
                }
            }

            if (oArray.Count > 0)
            {
                return oArray;
            }

            return null;
        }

        /// <summary>
        /// Finds the indexes of the rows whose tag matches. When attribute values are displayed,
        /// an attribute is matched by its element.
        /// </summary>
        protected ArrayList FindTagRowIndex(
             object inTag,
             bool bFindFirstAndStop
             )
        {
            // Passes the grid's attribute-display settings, so attributes are matched by their
            // element while attribute values are shown.
            return FindTagRowIndex(inTag,
                        bFindFirstAndStop,
                        Rows,
                        DisplayAttributeValues,
                        DisplayTheAttributeValueColumns);
        }

        /// <summary>
        /// Core search. It returns row indexes in descending order, or null when a non-list tag
        /// matches nothing. A list tag, or an empty row collection, gives an empty list instead, so
        /// callers must handle both null and empty results.
        /// </summary>
        private static ArrayList FindTagRowIndex(
             object inTag,
             bool bFindFirstAndStop,
             AFGridViewRows rows,
             bool displayAttributeValues,
             bool displayTheAttributeValueColumns
             )
        {
            ArrayList oArray = new ArrayList();

            //First see if it is an IList, if so walk it
            if (inTag is IList)
            {
                IList listTags = inTag as IList;
                if (listTags == null || listTags.Count <= 0)
                    return oArray;

                // Each list item is searched on its own and the results are joined. With
                // bFindFirstAndStop there is at most one index per item: items matching rows [9,4]
                // and [2] give [9,4,2], or [9,2] with stop.
                foreach (var oTag in listTags)
                {
                    ArrayList oSubArray = FindTagRowIndex(oTag, bFindFirstAndStop, rows, displayAttributeValues, displayTheAttributeValueColumns);
                    if (oSubArray != null && oSubArray.Count > 0)
                    {
                        oArray.AddRange(oSubArray);
                    }
                }
                return oArray;
            };

            if (rows == null || rows.Count <= 0)
                return oArray;

            // Ports are matched by ID through the static port search, which returns null on no
            // match.
            if (inTag is OSIsoft.AF.Modeling.AFPort)
            {
                // try to find the matching index using port identifier (ID) rather than comparing the objects.
                return FindTheTagRowIndex(inTag as OSIsoft.AF.Modeling.AFPort, bFindFirstAndStop, rows, rows.Count);
            }

            int length = rows.Count;
            // Either flag is enough. In those displays an attribute is replaced by its element, so
            // the attribute finds its element's row; an attribute without an element is matched as
            // itself.
            if ((displayAttributeValues | displayTheAttributeValueColumns) == true)
            {
                // try to find the matching index using the element of the attribute rather than the attribute itself.
                AFAttribute inAfAttribute = inTag as AFAttribute;
                if (inAfAttribute != null)
                {
                    if (inAfAttribute.Element != null)
                        inTag = inAfAttribute.Element;
                }
            }

            // Reverse scan; with bFindFirstAndStop the highest matching index wins.
            for (int index = length - 1; index >= 0; index--)
            {
                AFGridViewRow row = rows[index];
                if (row != null)
                {
                    object oAFObject = row.Tag;
                    if (AFHelper.AFObjectsEqual(inTag, oAFObject))
                    {
                        oArray.Add(index);
                        if (bFindFirstAndStop == true)
                        {
                            break;
                        }
                    }
                }
            }

            if (oArray.Count > 0)
            {
                return oArray;
            }
            return null;
        }

        /// <summary>
        /// reverse search the collection to find the appropraite row pointing to the tag.
        ///  the last row created is the first to search because a new item is added at the end of rows.
        ///  This is normally just a lot faster than searching from the beginning
        ///  instead of calling this directly, for possibilty of multiple occurrences, use FindTagRowIndex.
        /// check for null before using
        /// </summary>
        protected AFGridViewRow FindTheTagRow(
             object inTag
             )
        {
            // An index is used only when ValidRow accepts it; otherwise null is returned.
            AFGridViewRow oRow = null;
            int index = this.FindTheTagRowIndex(inTag);
            if (ValidRow(index) == true)
                oRow = Rows[index];
            return oRow;
        }
        protected int FindTheTagRowIndex(
             object inTag
             )
        {
            // Returns the highest matching index, or -1 when nothing matches; if rows 2 and 7 both
            // match, the result is 7. For a list tag, it is the index found for the first item
            // that has a match.
            ArrayList rc = FindTagRowIndex(inTag, true);
            if (rc != null && rc.Count > 0)
            {
                return (int)rc[0];
            }
            return -1;
        }

        /// <summary>
        /// remove rows from our gridview based on matching the row index
        /// </summary>
        /// <param name="rowIndexes"></param>
        protected void RemoveRows(ArrayList rowIndexes)
        {
            // The same index list is applied to FilterRows and then to NonFilterRows, skipping any
            // collection that is null or empty; a null or empty index list does nothing.
            if (rowIndexes != null
                && rowIndexes.Count > 0)
            {
                if (FilterRows != null && FilterRows.Count > 0)
                    RemoveRows(rowIndexes, FilterRows);
                if (NonFilterRows != null && NonFilterRows.Count > 0)
                    RemoveRows(rowIndexes, NonFilterRows);
            }
        }
        #endregion
    }
}
