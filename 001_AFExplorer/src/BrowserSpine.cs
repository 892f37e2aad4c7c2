using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;

namespace AFExplorer
{
    [Designer(typeof(ParentControlDesigner))]
    internal partial class BrowserSpine : AFBaseUserControl, NavigatorParent
    {
        /// <summary>
        /// Floor for the upper panel's height in pixels; SetPane1MinSize, SetSplitterDistance,
        /// GetPanel1MinSize and GetAvailablePanel1Height all clamp to it, and OnLoad adds the
        /// overflow height to it for the split container's minimum size.
        /// </summary>
        const Int32 kMinimumPanel1Height = 100;

        /// <summary>
        /// Master list of every item the spine manages, whichever strip it is on. It stays null
        /// until the first add or OnLoad, and MaxToolStripCount is its count, so it caps how many
        /// buttons the navigator may show.
        /// </summary>
        private List<ToolStripItem> mButtons = null;

        /// <summary>
        /// Set only while the user drags the splitter; it switches GetAvailablePanel1Height to the
        /// real lower-panel height and widens which overflow items may return, and
        /// HandleLayoutAdjustment clears it after one button adjustment.
        /// </summary>
        private Boolean mUserMovedSplitter;
        /// <summary>
        /// Backing fields for the deferred-work flags; each public or protected setter that stores
        /// true also calls SetPostProcessEvent, and HandleLayoutAdjustment or
        /// HandlePostProcessEvent clears them once acted on.
        /// </summary>
        private Boolean mDoTheSplitterAdjustment;
        private Boolean mInitializeTheSplitter;
        private Boolean mInitializingSplitter;
        private Boolean mDoTheAlternateLayout;
        private Boolean mAdjustTheToolStripButtons;
        /// <summary>
        /// Placement reason per item; null until UpdateItemState or UpdateItems fills it, and
        /// UpdateItems replaces it wholesale. Items with no entry read as InNavigator in
        /// GetItemState but count as neither movable nor growable.
        /// </summary>
        private Dictionary<ToolStripItem, MovableItemState> mItemState;

        public BrowserSpine()
        {
            // Dock is set before InitializeComponent so the child layout runs against a filling
            // control.
            Dock = DockStyle.Fill;
            InitializeComponent();
            const Int32 kdHeight = 21;
            // The header is fixed at 21 pixels passed through ScaleInt, keeping the width it got
            // from resources.
            stripHeader.Size = new System.Drawing.Size(stripHeader.Size.Width, kdHeight.ScaleInt());

            // Only an image size still 16 wide is replaced: the navigator adopts the header's size
            // passed through ScaleSize, while the overflow strip scales its own, so sizes set to
            // other widths in resources are kept.
            if (stripNavigator.ImageScalingSize.Width == 16)
            {
                stripNavigator.ImageScalingSize = stripHeader.ImageScalingSize.ScaleSize();
            }

            if (toolStripOverflow.ImageScalingSize.Width == 16)
            {
                toolStripOverflow.ImageScalingSize = toolStripOverflow.ImageScalingSize.ScaleSize();
            }

            if (stripNavigator != null)
            {
                stripNavigator.CausesValidation = true;
            }

            // Starting lower-panel minimum is the overflow strip's height, so the lower panel can
            // always hold that strip.
            splitNavigator.Panel2MinSize = toolStripOverflow.Height;

            // Keeps the navigator's bottom line and the lower-panel minimum in step with whether
            // the overflow strip shows.
            toolStripOverflow.VisibleChanged += toolStripOverflow_VisibleChanged;
            // SplitterMoving is raised as the user drags, not when code assigns SplitterDistance,
            // so it alone marks a user-driven split.
            splitNavigator.SplitterMoving += splitNavigator_SplitterMoving;
            toolStripOverflow.BackColor = System.Windows.Forms.ProfessionalColors.MenuStripGradientBegin;
        }


        /// <summary>
        /// This appends an item to the list of items
        /// </summary>
        /// <param name="item">An item to add to the navigator bar</param>
        private void AddToNavigatorStrip(ToolStripItem item)
        {
            if (item == null)
                return;
            // An item must already be registered and on neither strip, so one item never appears
            // on both strips; Add calls AddItem first, so mButtons is not null here for a non-null
            // item.
            if (mButtons.Contains(item) == true && stripNavigator.Items.Contains(item) == false && toolStripOverflow.Items.Contains(item) == false)
                stripNavigator.Items.Add(item);
        }

        /// <summary>
        /// This appends an item to the list of items at the specified 
        /// index
        /// </summary>
        /// <param name="index">A valid index value into the list of items</param>
        /// <param name="item">An item to add to the navigator bar</param>
        private void InsertToNavigatorStrip(int index, ToolStripItem item)
        {
            if (item == null)
                return;
            // Same placement rule as AddToNavigatorStrip, with the index Insert also used for
            // mButtons.
            if (mButtons.Contains(item) == true && stripNavigator.Items.Contains(item) == false && toolStripOverflow.Items.Contains(item) == false)
                stripNavigator.Items.Insert(index, item);
        }

        /// <summary>
        /// This removed the item from the navigation area
        /// </summary>
        /// <param name="item">The item to remove</param>
        private void RemoveFromStrips(ToolStripItem item)
        {
            if (item == null)
                return;
            // Only items no longer registered are detached, so Remove and RemoveAt take the item
            // out of mButtons before calling this.
            if (mButtons.Contains(item) == false)
            {
                if (stripNavigator.Items.Contains(item))
                {
                    stripNavigator.Items.Remove(item);
                }
                if (toolStripOverflow.Items.Contains(item))
                {
                    toolStripOverflow.Items.Remove(item);
                }
            }
        }

        public void Add(ToolStripItem item)
        {
            // Registration comes first because AddToNavigatorStrip only places registered items;
            // the strip's ItemAdded then wires the click handlers and requests a splitter
            // adjustment.
            AddItem(item);
            AddToNavigatorStrip(item);
        }

        public void Insert(int index, ToolStripItem item)
        {
            // Unlike Add, the list insertion has no duplicate check, and the index must be valid
            // for both mButtons and the navigator strip.
            if (mButtons == null)
                mButtons = new List<ToolStripItem>();
            mButtons.Insert(index, item);
            InsertToNavigatorStrip(index, item);
        }

        public void Remove(ToolStripItem item)
        {
            if (mButtons == null)
                return;
            // List.Remove drops the first occurrence, after which the item is taken off whichever
            // strip holds it.
            mButtons.Remove(item);
            RemoveFromStrips(item);
        }

        public void RemoveAt(int index)
        {
            if (mButtons == null)
                return;
            // An out-of-range index is ignored rather than raising an error.
            if (index < 0 || index >= mButtons.Count)
                return;
            ToolStripItem item = mButtons[index];
            mButtons.RemoveAt(index);
            RemoveFromStrips(item);
        }

        /// <summary>
        /// Creates the list on first use and hands back the live list, so changes made through it
        /// alter MaxToolStripCount and the registration checks directly.
        /// </summary>
        public List<ToolStripItem> ToolStripItems
        {
            get
            {
                if (mButtons == null)
                    mButtons = new List<ToolStripItem>();
                return mButtons;
            }
        }

        private bool UserMovedSplitter
        {
            get
            {
                return mUserMovedSplitter;
            }
            set
            {
                mUserMovedSplitter = value;
            }
        }

        private void splitNavigator_SplitterMoving(object sender, System.Windows.Forms.SplitterCancelEventArgs e)
        {
            UserMovedSplitter = true;
        }

        private void toolStripOverflow_VisibleChanged(object sender, EventArgs e)
        {
            // The navigator draws its bottom line only while the overflow strip is shown below it.
            stripNavigator.DisplayTheBottomLine = toolStripOverflow.Visible;
            stripNavigator.Invalidate();

            // OverflowHeight gives 0 when the overflow strip is hidden and empty, letting the
            // lower panel shrink fully.
            splitNavigator.Panel2MinSize = OverflowHeight();
        }

        /// <summary>
        /// Unlike ToolStripItems, this returns null until some item has been registered.
        /// </summary>
        public List<ToolStripItem> Buttons
        {
            get
            {
                return mButtons;
            }
        }

        /// <summary>
        /// Ignores null and duplicates; StripItemAdded also calls it, so any item that reaches
        /// either strip ends up registered.
        /// </summary>
        private void AddItem(ToolStripItem item)
        {
            if (item == null)
                return;
            if (mButtons == null)
                mButtons = new List<ToolStripItem>();
            if (mButtons.Contains(item) == false)
                mButtons.Add(item);
        }

        /// <summary>
        /// Only ToolStripButton entries are registered; labels, separators and other item types on
        /// the strips are skipped.
        /// </summary>
        private void AddButtons(ToolStripItemCollection collection)
        {
            if (collection == null || collection.Count <= 0)
                return;
            if (mButtons == null)
                mButtons = new List<ToolStripItem>();
            foreach (var i in collection)
            {
                ToolStripButton button = i as ToolStripButton;
                if (button != null && mButtons.Contains(button) == false)
                    mButtons.Add(button);
            }

        }

        /// <summary>
        /// Gets an indication of whether the specified item is temporary
        /// or permanent.
        /// </summary>
        /// <param name="item">The item to query</param>
        /// <returns>Returns an indication of whether the specified item
        /// is temporary or permanent</returns>

        public MovableItemState GetItemState(ToolStripItem item)
        {
            // A recorded state wins; without one, presence on the overflow strip reads as
            // AddedDueToControlSizing, and anything else, including null, reads as InNavigator.
            MovableItemState result = MovableItemState.InNavigator;
            if (item == null)
                return result;
            if (mItemState != null && mItemState.ContainsKey(item) == true)
            {
                result = mItemState[item];
            }
            else if (toolStripOverflow.Items.Contains(item) == true)
                return MovableItemState.AddedDueToControlSizing;
            return result;
        }

        public ToolStripButton CheckedButton
        {
            get
            {
                return stripNavigator.CheckedButton;
            }
        }

        /// <summary>
        /// Both strips are sorted by MergeIndex, after which the navigator is hidden if it was left
        /// empty.
        /// </summary>
        private void ReorderItems()
        {
            ReorderItems(stripNavigator.Items);
            ReorderItems(toolStripOverflow.Items);

            CheckVisible(stripNavigator);
        }

        private void splitNavigator_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Paints the splitter bar as a vertical gradient between two overflow-button colours,
            // then a centred row of grip dots.
            ProfessionalColorTable colors = new ProfessionalColorTable();

            var splitterSpaceRectangle = (sender as SplitContainer).SplitterRectangle;

            const Int32 knMaxNumDots = 9;
            const Int32 kdRoomForDduration = 4;
            const Int32 kdTheDot = 2;

            if (splitterSpaceRectangle.Width > 0 && splitterSpaceRectangle.Height > 0)
            {
                System.Drawing.Graphics g = e.Graphics;
                var topColor = colors.OverflowButtonGradientMiddle;
                var bottomColor = colors.OverflowButtonGradientEnd;
                using (Brush background = new LinearGradientBrush(splitterSpaceRectangle, topColor, bottomColor, LinearGradientMode.Vertical))
                {
                    g.FillRectangle(background, splitterSpaceRectangle);
                }

                // Dots are drawn only when the bar exceeds 4 pixels in both directions; each dot
                // takes a 4-pixel slot and at most 9 are drawn.
                if (splitterSpaceRectangle.Width > kdRoomForDduration && splitterSpaceRectangle.Height > kdRoomForDduration)
                {
                    // Example: a bar 100 wide gives 100/4 = 25, capped to 9 dots; dLeft = (100 -
                    // 36)/2 = 32, so dots start at x 32 and step by 4 up to 64.
                    int nNumDots = Math.Min(splitterSpaceRectangle.Width / kdRoomForDduration, knMaxNumDots);
                    int dLeft = (splitterSpaceRectangle.Width - (nNumDots * kdRoomForDduration)) / 2;
                    int dTop = splitterSpaceRectangle.Y + 1;
                    // Brushes are created for each paint and disposed after the loop.
                    Brush droplight = new SolidBrush(colors.GripDark);
                    Brush dropdark = new SolidBrush(colors.ToolStripBorder);
                    Brush dropback = new SolidBrush(colors.ToolStripDropDownBackground);
                    for (int i = 0; i < nNumDots; i++)
                    {
                        // Each dot is a 2x2 GripDark square, a 2x2 drop-down background square
                        // offset by one pixel down and right, and a single ToolStripBorder pixel
                        // at that offset.
                        g.FillRectangle(droplight, dLeft, dTop, kdTheDot, kdTheDot);
                        g.FillRectangle(dropback, dLeft + 1, dTop + 1, kdTheDot, kdTheDot);
                        g.FillRectangle(dropdark, dLeft + 1, dTop + 1, 1, 1);
                        dLeft += kdRoomForDduration;
                    }
                    droplight.Dispose();
                    dropdark.Dispose();
                    dropback.Dispose();
                }
            }
        }

        private void ReorderItems(ToolStripItemCollection collection)
        {
            // Bubble sort by MergeIndex: the outer loop makes Count passes and each pass swaps
            // adjacent out-of-order pairs by removing and reinserting them.
            if (collection == null || collection.Count <= 1)
                return;
            try
            {
                // While set, StripItemAdded and StripItemRemoved still register items and fix
                // visibility but skip handler wiring and the splitter request, so the swaps leave
                // each button's Click and CheckedChanged handlers as they were.
                IgnoreAddAndDeletes = true;
                for (int j = collection.Count - 1; j >= 0; j -= 1)
                {
                    for (int i = 1; i < collection.Count; i++)
                    {
                        var previous = i - 1;
                        var itemA = collection[previous];
                        var itemB = collection[i];
                        if (itemA != null && itemB != null && itemA.MergeIndex > itemB.MergeIndex)
                        {
                            //Swap Them
                            collection.Remove(itemA);
                            if (i < collection.Count)
                                collection.Insert(i, itemA);
                            else
                                collection.Add(itemA);
                            collection.Remove(itemB);
                            if (previous < collection.Count)
                                collection.Insert(previous, itemB);
                            else
                                collection.Add(itemB);
                            // Swapped items are forced visible.
                            itemA.Visible = true;
                            itemB.Visible = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Any exception ends the sort early and is discarded; the flag is reset to false
                // either way.
                IgnoreAddAndDeletes = false;
            }
        }

        private int GetPanel1MinSize()
        {
            // Returns the larger of the fixed floor and the current Panel1MinSize; with
            // Panel1MinSize 25 it returns 100, with 150 it returns 150.
            return kMinimumPanel1Height <= splitNavigator.Panel1MinSize ? splitNavigator.Panel1MinSize : kMinimumPanel1Height;
        }

        private void SetPane1MinSize(int minimumSize)
        {
            // Requests below 100 are raised to 100, and an exception from the assignment is
            // discarded.
            if (minimumSize < kMinimumPanel1Height)
                minimumSize = kMinimumPanel1Height;
            try
            {
                splitNavigator.Panel1MinSize = minimumSize;
            }
            catch (Exception)
            {
            }
            finally
            {
                // Whatever the assignment did, the splitter is pushed down to at least 100 pixels.
                if (splitNavigator.SplitterDistance < kMinimumPanel1Height)
                    splitNavigator.SplitterDistance = kMinimumPanel1Height;
            }
        }

        private void SetPanel2MinSize(int minimumSize)
        {
            // The lower panel is never allowed below the overflow strip's height.
            if (minimumSize < toolStripOverflow.Height)
                minimumSize = toolStripOverflow.Height;
            splitNavigator.Panel2MinSize = minimumSize;
        }

        private int GetNavigatorAllowableItemCount(int height)
        {
            // Returns 0 for a non-positive height or while no item height is known yet.
            if (height <= 0)
                return 0;
            int itemHeight = GetItemHeight();
            if (itemHeight <= 0)
                return 0; //No idea is anything's been added
            int heightEaten = 0;
            if (stripNavigator.Items.Count > 0)
            {
                // The strip's preferred height minus its rows gives its fixed overhead; example: 3
                // rows of 32 with preferred height 100 leaves 4.
                heightEaten = Math.Max(PreferredHeight() - itemHeight * stripNavigator.Items.Count, heightEaten);
            }
            // Continuing the example, a height of 200 fits (200 - 4) / 32 = 6 rows, then capped at
            // the number of registered items.
            var itemCount = (height - heightEaten) / itemHeight;
            if (itemCount < 0)
                itemCount = 0;
            if (itemCount > MaxToolStripCount)
                itemCount = MaxToolStripCount;
            return itemCount;
        }

        /// <summary>
        /// The height taken by the overflow strip
        /// </summary>
        private int OverflowHeight()
        {
            // The overflow strip counts toward height when it has items or is visible, otherwise
            // it takes none.
            return toolStripOverflow.Items.Count > 0 || toolStripOverflow.Visible == true ? toolStripOverflow.Height : 0;
        }

        /// <summary>
        /// While true, strip add and remove events skip handler wiring and the splitter request,
        /// and the AdjustTheToolStripButtons setter ignores assignments; moves between strips
        /// happen under it, so each button keeps one Click and CheckedChanged subscription across
        /// moves.
        /// </summary>
        private Boolean IgnoreAddAndDeletes { get; set; }
        private void StripItemAdded(object sender, ToolStripItemEventArgs e)
        {
            // Registration and visibility run even while events are ignored, so items moved during
            // sorting or adjustment stay registered.
            AddItem(e.Item);
            CheckVisible(sender as ToolStrip);
            if (IgnoreAddAndDeletes == true)
                return;
            //Add the click event
            ToolStripButton button = e.Item as ToolStripButton;
            if (button != null)
            {
                button.Click += OnNavigateButtonClick;
                button.CheckedChanged += OnNavigateButtonCheckedChanged;
            }
            // A newly added item changes the navigator's preferred height, so a splitter
            // adjustment is queued.
            DoTheSplitterAdjustment = true;
        }

        private void StripItemRemoved(object sender, ToolStripItemEventArgs e)
        {
            // The item stays in mButtons; only the handlers are removed, and only outside ignored
            // moves.
            CheckVisible(sender as ToolStrip);
            if (IgnoreAddAndDeletes == true)
                return;
            ToolStripButton button = e.Item as ToolStripButton;
            if (button != null)
            {
                button.Click -= OnNavigateButtonClick;
                button.CheckedChanged -= OnNavigateButtonCheckedChanged;
            }
        }

        private void CheckVisible(ToolStrip strip)
        {
            if (strip == null)
                return;
            if (strip.Items.Count <= 0)
                strip.Visible = false;
            // A strip is shown only while it holds at least one item.
            strip.Visible = strip.Items.Count > 0;
        }

        /// <summary>
        /// Last positive ItemHeight seen, used when the strip reports none.
        /// </summary>
        private Int32 LastValidItemHeight { get; set; }
        protected Boolean DoTheSplitterAdjustment
        {
            get
            {
                return mDoTheSplitterAdjustment;
            }
            set
            {
                // Storing true also calls SetPostProcessEvent; HandleLayoutAdjustment consumes and
                // clears the flag.
                mDoTheSplitterAdjustment = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        /// <summary>
        /// This returns the height of the spine items.
        /// </summary>
        private Int32 GetItemHeight()
        {
            // Example: ItemHeight 32 is stored and returned; a later 0 returns the stored 32;
            // before any positive value the 0 or negative result is returned and callers treat it
            // as unknown.
            Int32 result = stripNavigator.ItemHeight;
            if (result <= 0 && LastValidItemHeight > 0)
                result = LastValidItemHeight;
            else if (result > 0)
                LastValidItemHeight = result;
            return result;
        }

        private Boolean ControlVisible(Control control)
        {
            if (control == null)
                return false;
            // While this control is hidden, a child's Visible reads false through its parent, so
            // any non-null child counts as visible then; otherwise its own Visible decides.
            return Visible == false || control.Visible == true;
        }

        /// <summary>
        /// Set for the length of DoSplitterAdjustment; DoLayout returns and
        /// AdjustTheToolStripButtons ignores assignments meanwhile.
        /// </summary>
        private Boolean IgnoreDoLayout { get; set; }
        private void DoLayout()
        {
            // Places the two strips inside the lower panel by hand and does nothing before the
            // handle exists.
            if (IgnoreDoLayout == true || IsHandleCreated == false)
                return;
            var panel2ClientSize = splitNavigator.Panel2.ClientSize;
            var overflowHeight = toolStripOverflow.Height;
            var overflowVisible = ControlVisible(toolStripOverflow);
            var stripVisible = ControlVisible(stripNavigator);
            int trackingHeight = 0;
            if (overflowVisible)
            {
                // With the overflow shown, the navigator takes its preferred height at the top and
                // the overflow sits one pixel below it; example: preferred 100 puts the overflow
                // at y 101 and sizes the navigator to 100.
                var trackingHeight2 = stripVisible ? PreferredHeight() : 0;
                if (trackingHeight2 > 0)
                    trackingHeight = trackingHeight2 + 1;
                else
                    trackingHeight = 0;
                toolStripOverflow.Location = new Point(0, trackingHeight);
                toolStripOverflow.Size = new System.Drawing.Size(panel2ClientSize.Width, overflowHeight);
                stripNavigator.Location = new Point(0, 0);
                trackingHeight = trackingHeight2;
            }
            else
            {
                // Without the overflow, the navigator fills the whole lower panel.
                trackingHeight = panel2ClientSize.Height;
            }
            if (trackingHeight > 0)
            {
                stripNavigator.Visible = true;
                stripNavigator.Size = new System.Drawing.Size(panel2ClientSize.Width, trackingHeight);
            }
            else
                stripNavigator.Visible = false;
        }

        /// <summary>
        /// Set only when UpdateItems finishes; AdjustToolStripButtons does nothing until then.
        /// </summary>
        private Boolean FullyLoaded { get; set; }
        protected override void OnLoad(EventArgs e)
        {
            // Pending flags are cleared first so a load does not start with stale requests.
            DoTheSplitterAdjustment = false;
            AdjustTheToolStripButtons = false;
            // The split container must hold at least the 100-pixel upper panel plus the overflow
            // strip.
            splitNavigator.MinimumSize = new Size(0, kMinimumPanel1Height + toolStripOverflow.Height);
            base.OnLoad(e);
            // If nothing was added in code, the buttons placed on the strips in resources become
            // the registered set.
            if (mButtons == null)
            {
                AddButtons(stripNavigator.Items);
                AddButtons(toolStripOverflow.Items);
            }
            CheckVisible(stripNavigator);
            if (toolStripOverflow.OverflowButton != null)
                toolStripOverflow.OverflowButton.Visible = true;
            // AlternateRelayout returns without work unless the handle exists and a paint has
            // happened; the final flag queues a button adjustment either way.
            AlternateRelayout();
            AdjustTheToolStripButtons = true;
        }

        protected Boolean InitializeTheSplitter
        {
            get
            {
                return mInitializeTheSplitter;
            }
            set
            {
                // Set on early paints; HandlePostProcessEvent clears it and runs
                // InitializeSplitter once.
                mInitializeTheSplitter = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        private void InitializeSplitter()
        {
            // Guard against reentry; while set, HandleLayoutAdjustment also declines to run.
            if (InitializingSplitter)
                return;
            try
            {
                InitializingSplitter = true;
                // Order matters: AlternateRelayout fixes the upper-panel minimum and marks
                // RelayoutComplete, the splitter is then placed, and only then are the strips
                // positioned in the resulting lower panel.
                AlternateRelayout();
                DoSplitterAdjustment();
                DoLayout();
            }
            finally
            {
                InitializingSplitter = false;
            }
        }
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Each layout of this control also lays out the split container so its panels are
            // current.
            splitNavigator.PerformLayout();
        }

        protected Boolean InitializingSplitter
        {
            get
            {
                return mInitializingSplitter;
            }
            set
            {
                mInitializingSplitter = value;
            }
        }

        /// <summary>
        /// This indicates that the post processing event had adjusted things, 
        /// so do another layout
        /// </summary>
        private Boolean HandleLayoutAdjustment()
        {
            // Returns false before the first paint, before AlternateRelayout has completed, or
            // during InitializeSplitter; otherwise true even when nothing was pending.
            if (InitialPaintCalled == false || RelayoutComplete == false || InitializingSplitter == true)
                return false;
            bool layoutChanged = false;
            // Button moves wait while a resize is in progress; OnResize requests them again when
            // it finishes.
            if (AdjustTheToolStripButtons == true && Resizing == false)
            {
                AdjustTheToolStripButtons = false; //reset it
                DoTheSplitterAdjustment = false;
                AdjustToolStripButtons();
                DoTheAlternateLayout = true;
                // The backing field is set directly, skipping the setter's SetPostProcessEvent
                // call, because the splitter step below runs in this same pass.
                mDoTheSplitterAdjustment = true;
                // The user's drag influences only this one adjustment; later passes go back to
                // sizing from the whole control.
                if (UserMovedSplitter)
                    UserMovedSplitter = false;
                layoutChanged = true;
            }
            if (DoTheAlternateLayout == true)
            {
                DoTheAlternateLayout = false;
                AlternateRelayout();
                layoutChanged = true;
            }

            if (DoTheSplitterAdjustment == true)
            {
                DoTheSplitterAdjustment = false;
                DoSplitterAdjustment();
                layoutChanged = true;
            }

            // Strip positions are recomputed only when some step ran.
            if (layoutChanged)
                DoLayout();
            return true;
        }

        protected override void HandlePostProcessEvent()
        {
            // Base processing runs first, then the one-time splitter setup, then the pending
            // flags.
            base.HandlePostProcessEvent();
            if (InitializeTheSplitter == true)
            {
                InitializeTheSplitter = false;
                InitializeSplitter();
            }
            HandleLayoutAdjustment();
        }


        protected Boolean DoTheAlternateLayout {
            get {
                return mDoTheAlternateLayout;
            }
            set {
                // Storing true also calls SetPostProcessEvent; HandleLayoutAdjustment clears it
                // and runs AlternateRelayout.
                mDoTheAlternateLayout = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        public Boolean AdjustTheToolStripButtons
        {
            get
            {
                return mAdjustTheToolStripButtons;
            }
            set
            {
                // Assignments, true or false, are dropped while items are being moved or the
                // splitter is being adjusted.
                if (IgnoreAddAndDeletes == true || IgnoreDoLayout == true)
                    return;
                mAdjustTheToolStripButtons = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        private Boolean InitialPaintCalled { get; set; }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Every paint before RelayoutComplete turns true queues the splitter setup again.
            if (RelayoutComplete == false)
            {
                //First time through
                InitializeTheSplitter = true;
            }
            // Marks that a paint has happened; several layout steps refuse to run before it.
            InitialPaintCalled = true;
        }

        private Int32 LastHeight { get; set; }
        private int HeightChange
        {
            get
            {
                // Positive when the control is taller than at the end of the last OnResize;
                // example: LastHeight 400 and Height 380 gives -20, so Growing is false.
                return Height - LastHeight;
            }
        }
        private Boolean Growing
        {
            get
            {
                return HeightChange > 0;
            }
        }

        /// <summary>
        /// Guards against reentry, since assigning SplitterDistance raises SplitterMoved and layout
        /// that can call back here.
        /// </summary>
        private Boolean mCurrentlySettingSplitter = false;
        private void SetSplitterDistance(Int32 splitterDistance)
        {
            if (mCurrentlySettingSplitter == true)
                return;
            var defaultPanel1MinSize = kMinimumPanel1Height;
            // Distances below 100 are raised to 100.
            if (splitterDistance < defaultPanel1MinSize)
                splitterDistance = defaultPanel1MinSize;
            try
            {
                if (splitNavigator.SplitterDistance != splitterDistance)
                {
                    mCurrentlySettingSplitter = true;
                    splitNavigator.SplitterDistance = splitterDistance;
                    // The lower panel is placed right under the splitter; example: distance 250
                    // with splitter width 4 puts it at y 254. An exception from either assignment
                    // is discarded.
                    splitNavigator.Panel2.Location = new Point(0, splitNavigator.SplitterDistance + splitNavigator.SplitterWidth);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                mCurrentlySettingSplitter = false;
            }
        }

        /// <summary>
        /// True only for the length of OnResize.
        /// </summary>
        private Boolean Resizing { get; set; }

        private bool PrepareMaximumPanel2Size()
        {
            var spreadableSpace = splitNavigator.SplitterDistance - GetItemHeight() - splitNavigator.SplitterWidth;
            if (spreadableSpace > kMinimumPanel1Height)
            {
                SetPane1MinSize(kMinimumPanel1Height);
                SetSplitterDistance(spreadableSpace);
                return true;
            }
            return false;
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // When Growing is false, a paint is run on a Graphics for this control clipped to the
            // navigator's client area, so OnPaint's first-time logic runs.
            if (Growing == false)
            {
                using (Graphics graphics = CreateGraphics())
                {
                    OnPaint(new PaintEventArgs(graphics, stripNavigator.ClientRectangle));
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Growing is read before anything changes, since LastHeight is only updated at the end
            // of this method.
            var growing = Growing;
            Resizing = true;
            try
            {
                if (growing == false)
                {
                    // When not growing, the current minimum and distance are reapplied through
                    // their clamps so the upper panel keeps at least 100 pixels.
                    SetPane1MinSize(splitNavigator.Panel1MinSize);
                    SetSplitterDistance(splitNavigator.SplitterDistance);
                }
            }
            catch (Exception)
            {
            }

            finally
            {
                try
                {
                    base.OnResize(e);
                }
                finally
                {
                    // Even if the base resize throws, a button adjustment is requested for the new
                    // size.
                    AdjustTheToolStripButtons = true;
                }
                LastHeight = Height;
                Resizing = false; // We do this to prevent doing layout from our OnLayout notification
            }
        }

        /// <summary>
        /// Set true by the first AlternateRelayout that passes its guard and never reset.
        /// </summary>
        private Boolean RelayoutComplete { get; set; }

        protected Int32 OverFlowCount
        {
            get
            {
                return toolStripOverflow.Items.Count;
            }
        }

        private Int32 GetAvailablePanel1Height()
        {
            // Lays out the split container first so the panel heights read here are current.
            splitNavigator.PerformLayout();
            var heightRemovedOverflow = OverflowHeight();
            // After a user drag, the navigator may use the lower panel minus the overflow strip.
            var height = splitNavigator.Panel2.Height - heightRemovedOverflow;
            if (UserMovedSplitter == false)
            {
                // Otherwise it may use the whole container minus the 100-pixel upper floor, the
                // splitter and the overflow; example: 600 - 100 - 4 - 30 = 466. With no overflow
                // height, one item height is also held back, so with rows of 32 it is 600 - 100 -
                // 4 - 32 = 464.
                height = splitNavigator.Height - kMinimumPanel1Height - splitNavigator.SplitterWidth - heightRemovedOverflow;
                if (heightRemovedOverflow == 0)
                    height -= GetItemHeight();
                height = Math.Max(0, height);
            }
            return height;
        }

        private void AdjustToolStripButtons()
        {
            // Runs only once the handle exists, item states have been supplied, AlternateRelayout
            // has completed and a paint has happened.
            if (
                  IsHandleCreated == false ||
                  FullyLoaded == false ||
                  RelayoutComplete == false ||
                  InitialPaintCalled == false
              )
            {
                return;
            }
            var layoutChanges = false;
            // The previous value is restored afterwards so a caller that already set it keeps it.
            var previousIgnoreAddAndDeletes = IgnoreAddAndDeletes;
            try
            {
                IgnoreAddAndDeletes = true;
                var height = GetAvailablePanel1Height();
                var buttonCount = GetNavigatorAllowableItemCount(height);
                // In automatic mode, when not every registered item fits and the overflow is
                // hidden, it is shown and the count recomputed because the overflow now takes
                // height.
                if (UserMovedSplitter == false && toolStripOverflow.Visible == false && buttonCount < MaxToolStripCount)
                {
                    toolStripOverflow.Visible = true;
                    height = GetAvailablePanel1Height();
                    buttonCount = GetNavigatorAllowableItemCount(height);
                }
                //Shrinking hopefully
                if (buttonCount < stripNavigator.Items.Count)
                {
                    // Items leave from the bottom of the navigator; example: 5 shown and 3 allowed
                    // moves indexes 4 and 3. Moved items show only their image and record whether
                    // a user drag or control sizing caused the move.
                    for (var number = stripNavigator.Items.Count - 1; number >= buttonCount; number -= 1)
                    {
                        ToolStripItem item = stripNavigator.Items[number];
                        if (toolStripOverflow.Items.Contains(item) == false)
                        {
                            stripNavigator.Items.Remove(item);
                            item.DisplayStyle = ToolStripItemDisplayStyle.Image;
                            toolStripOverflow.Items.Add(item);
                            MovableItemState state = MovableItemState.InNavigator;
                            if (UserMovedSplitter)
                                state = MovableItemState.UserAddedDueToSplitterSizing;
                            else
                                state = MovableItemState.AddedDueToControlSizing;
                            UpdateItemState(item, state);
                            layoutChanges = true;
                        }
                    }
                }
                //Growing hopefully
                else if (buttonCount > stripNavigator.Items.Count)
                {
                    // At most the shortfall or the overflow's item count is pulled back, taken
                    // from the front of the overflow strip.
                    var howManyInOverflow = OverFlowCount;
                    var numberToAdd = Math.Min(buttonCount - stripNavigator.Items.Count, howManyInOverflow);
                    List<ToolStripItem> added = new List<ToolStripItem>();
                    for (int i = 0; i < toolStripOverflow.Items.Count; i++)
                    {
                        if (numberToAdd <= 0)
                            break;
                        ToolStripItem item = toolStripOverflow.Items[i];
                        if (stripNavigator.Items.Contains(item) == false)
                        {
                            // In automatic mode only items that control sizing moved come back;
                            // after a user drag any Movable item may, which still excludes items
                            // without a recorded state.
                            if (
                                    (UserMovedSplitter == false && AddedDueToControlSizing(item) == true) ||
                                    (UserMovedSplitter == true && Movable(item) == true)
                                )
                            {
                                numberToAdd -= 1;
                                added.Add(item);
                            }
                        }
                    }
                    // Items are collected first and moved afterwards so the overflow collection is
                    // not altered while it is being iterated; returning items show image and text
                    // again.
                    foreach (var item in added)
                    {
                        toolStripOverflow.Items.Remove(item);
                        item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                        stripNavigator.Items.Add(item);
                        UpdateItemState(item, MovableItemState.InNavigator);
                        layoutChanges = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IgnoreAddAndDeletes = previousIgnoreAddAndDeletes;
            }
            // Moved items were appended at the ends of the strips, so both strips are re-sorted by
            // MergeIndex.
            if (layoutChanges == true)
                ReorderItems();
            CheckVisible(stripNavigator);
            CheckVisible(toolStripOverflow);
        }

        private void AlternateRelayout()
        {
            // Computes the upper panel's minimum so the lower panel can hold the navigator, every
            // growable overflow item as a row, and the overflow strip.
            if (splitNavigator == null || IsHandleCreated == false || InitialPaintCalled == false)
                return;
            try
            {
                splitNavigator.Panel2.PerformLayout();
                Int32 itemHeight = GetItemHeight();
                int growItemHYs = GrowCount() * itemHeight;
                int strip1Height = PreferredHeight();
                // Example: rows of 32, 2 growable items, preferred height 100 and overflow 30 give
                // 64 + 100 + 30 = 194; in a 600-high container with a 4-pixel splitter, 600 - 4 -
                // 194 = 402.
                int panel2Height = Math.Max(0, growItemHYs + strip1Height + OverflowHeight());
                var height = splitNavigator.Height - splitNavigator.SplitterWidth - panel2Height;
                // The result is clamped between the splitter width and the container height minus
                // the splitter, and SetPane1MinSize then raises it to at least 100.
                height = Math.Min(splitNavigator.Height - splitNavigator.SplitterWidth, height);
                height = Math.Max(splitNavigator.SplitterWidth, height);
                if (height != GetPanel1MinSize() && itemHeight > 0)
                {
                    SetPane1MinSize(height);
                }
                // Dragging the splitter moves it in steps of one item row.
                if (itemHeight > 0 && splitNavigator.SplitterIncrement != itemHeight)
                    splitNavigator.SplitterIncrement = itemHeight;
            }
            finally
            {
                // Marked complete even when a step throws, so later passes are not held back.
                RelayoutComplete = true;
            }
        }

        private int PreferredHeight()
        {
            var strip1Height = 0;
            // An empty navigator contributes 0; otherwise its preferred height is measured against
            // the split container's size.
            if (stripNavigator.Items.Count > 0)
                strip1Height = stripNavigator.GetPreferredSize(splitNavigator.Size).Height;
            return strip1Height;
        }

        private Boolean Movable(ToolStripItem item)
        {
            if (item == null)
                return false;
            if (mItemState == null || mItemState.ContainsKey(item) == false)
                return false;
            // Only items with a recorded state may return after a user drag, and not those the
            // user placed through a dialog or that are firmly placed in the navigator.
            return mItemState[item] != MovableItemState.UserAddedThroughDialog && mItemState[item] != MovableItemState.FirmlyPlacedInNavigator;
        }

        /// <summary>
        /// Number of items in the overflow that are "growable."
        /// </summary>
        private Int32 GrowCount()
        {
            var grow = 0;
            if (mItemState == null)
                return grow;
            foreach (ToolStripItem item in toolStripOverflow.Items)
            {
                // Unlike Movable, items firmly placed in the navigator still count; only
                // dialog-placed items and items without a recorded state are skipped.
                if (item != null && mItemState.ContainsKey(item) == true && mItemState[item] != MovableItemState.UserAddedThroughDialog)
                    ++grow;
            }
            return grow;
        }

        private void DoSplitterAdjustment()
        {
            // Places the splitter so the lower panel exactly fits the navigator's preferred
            // height, the overflow strip and the splitter width; nothing happens until an item
            // height is known.
            if (IsHandleCreated == false)
                return;
            try
            {
                IgnoreDoLayout = true;
                var itemHeight = GetItemHeight();
                if (itemHeight > 0)
                {
                    var buttonCount = stripNavigator.Items.Count;
                    Int32 strip1Height = 0;
                    if (buttonCount > 0)
                        strip1Height = PreferredHeight();
                    var panel2Height = strip1Height + OverflowHeight() + splitNavigator.SplitterWidth;
                    // Example: client height 600, preferred 100, overflow 30, splitter 4 gives 134
                    // and a distance of 466; with Panel2MinSize 30 the limit is 570, and with an
                    // upper minimum of 100 the distance is used as is.
                    var distance = (splitNavigator.ClientSize.Height - panel2Height);
                    var limit = splitNavigator.Size.Height - splitNavigator.Panel2MinSize;
                    var goalPanel1Height = GetPanel1MinSize();
                    if (distance < goalPanel1Height || distance > limit)
                    {
                        AdjustTheToolStripButtons = true;
                        //'Ugh, we're too small
                        if (distance <= goalPanel1Height)
                        {
                            // A distance at or below the upper minimum becomes one pixel more than
                            // it.
                            distance = goalPanel1Height + 1;
                        }
                        if (distance >= limit)
                        {
                            // When the distance reaches the limit, the lower-panel minimum is cut
                            // one item height at a time until it fits or reaches zero; a negative
                            // result falls back to the overflow height, and if it still exceeds
                            // the limit the splitter is left where it is.
                            var panel2Min = splitNavigator.Panel2MinSize - itemHeight;
                            while (panel2Min > limit)
                            {
                                panel2Min -= itemHeight;
                                if (panel2Min <= 0)
                                    break;
                            }
                            if (panel2Min < 0)
                                panel2Min = OverflowHeight();
                            SetPanel2MinSize(panel2Min);
                            if (panel2Min > limit)
                                return;
                        }
                    }
                    if (distance > 0 && splitNavigator.SplitterDistance != distance)
                        SetSplitterDistance(distance);
                    if (strip1Height > 0)
                    {
                        // The navigator is resized to its preferred height once the splitter is
                        // placed. Exceptions anywhere in this method are discarded.
                        if (stripNavigator.Size.Height != strip1Height)
                            stripNavigator.Size = new Size(stripNavigator.Width, strip1Height);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IgnoreDoLayout = false;
            }
        }

        /// <summary>
        /// Exposes the live dictionary, which may be null.
        /// </summary>
        internal Dictionary<ToolStripItem, MovableItemState> ItemState
        {
            get
            {
                return mItemState;
            }
        }
        private bool DialogPlacedInOverflow(ToolStripItem item)
        {
            if (item == null || mItemState == null || mItemState.Count <= 0)
                return false;
            bool result = false;
            if (mItemState.ContainsKey(item) == true)
                result = mItemState[item] == MovableItemState.UserAddedThroughDialog;
            return result;
        }

        /// <summary>
        /// True only for items with a recorded AddedDueToControlSizing state.
        /// </summary>
        private bool AddedDueToControlSizing(ToolStripItem item)
        {
            if (item == null || mItemState == null || mItemState.Count <= 0)
                return false;
            bool result = false;
            if (mItemState.ContainsKey(item) == true)
                result = mItemState[item] == MovableItemState.AddedDueToControlSizing;
            return result;
        }

        /// <summary>
        /// Updates the movable item state
        /// </summary>
        /// <param name="item">The item to update</param>
        /// <param name="state">The new state for it</param>
        private void UpdateItemState(ToolStripItem item, MovableItemState state)
        {
            if (item == null)
                return;
            if (mItemState == null)
                mItemState = new Dictionary<ToolStripItem, MovableItemState>();
            // Creates the dictionary on first use and overwrites any earlier state.
            mItemState[item] = state;
        }

        private bool IsMovableType(ToolStripItem item, MovableItemState state)
        {
            if (item == null)
                return false;
            if (mItemState == null || mItemState.ContainsKey(item) == false)
                return state == MovableItemState.InNavigator;
            return mItemState[item] == state;
        }

        public void UpdateItems(Dictionary<ToolStripItem, MovableItemState> itemState, bool dialogChange)
        {
            // Null or empty input clears all recorded states and returns without setting
            // FullyLoaded, so button adjustment keeps waiting.
            if (itemState == null || itemState.Count <= 0)
            {
                if (mItemState != null)
                    mItemState = null;
                return;
            }
            Boolean changes = false;
            try
            {
                IgnoreAddAndDeletes = true;
                // The dictionary is rebuilt from the input, so items missing from it lose their
                // recorded state.
                mItemState = new Dictionary<ToolStripItem, MovableItemState>();
                foreach (KeyValuePair<ToolStripItem, MovableItemState> entry in itemState)
                {
                    ToolStripItem item = entry.Key;
                    if (item == null)
                        continue;
                    MovableItemState state = entry.Value;
                    if (state != MovableItemState.InNavigator)
                    {
                        // Any state other than InNavigator puts the item on the overflow strip
                        // showing only its image.
                        if (toolStripOverflow.Items.Contains(item) == false)
                        {
                            stripNavigator.Items.Remove(item);
                            item.DisplayStyle = ToolStripItemDisplayStyle.Image;
                            toolStripOverflow.Items.Add(item);
                            item.Visible = true; //We have space in our toolstrip. If we didn't we wouldn't have added this
                            changes = true;
                        }
                        mItemState[item] = state;
                    }
                    else
                    {
                        // InNavigator puts the item back on the navigator with image and text.
                        if (stripNavigator.Items.Contains(item) == false)
                        {
                            toolStripOverflow.Items.Remove(item);
                            item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                            stripNavigator.Items.Add(item);
                            item.Visible = true; //We have space in our toolstrip. If we didn't we wouldn't have added this
                            changes = true;
                        }
                        mItemState[item] = MovableItemState.InNavigator;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The ignore flag is cleared before the adjustment request because the setter
                // drops assignments while it is set.
                IgnoreAddAndDeletes = false;
                FullyLoaded = true;
                AdjustTheToolStripButtons = true;
            }

            // Moved items were appended, so both strips are re-sorted.
            if (changes == true)
                ReorderItems();
        }

        private int MaxToolStripCount
        {
            get
            {
                // Number of registered items; 0 before any item is registered.
                var result = 0;
                if (mButtons != null)
                    result = mButtons.Count;
                return result;
            }
        }

        /// <summary>
        /// Returns true to cancel switching to toolStripButton. Each other checked button is
        /// unchecked after the form, if it is a frmAFExplorer, returns true from
        /// ApplyPendingChanges(true); a false result stops here and the old button stays checked.
        /// </summary>
        private bool ApplyFormChanges(ToolStripButton toolStripButton)
        {
            if (mButtons == null || mButtons.Count <= 0)
                return false;

            foreach (ToolStripButton button in mButtons)
            {
                if (button != null)
                {
                    if (button.Checked == true)
                    {
                        if (button != toolStripButton)
                        {
                            try
                            {
                                frmAFExplorer attr = this.FindForm() as frmAFExplorer;
                                if (attr != null && !attr.ApplyPendingChanges(true))
                                {
                                    return true;
                                }
                                try
                                {
                                    // IgnoreNoCheckedItems is raised only around the uncheck and
                                    // restored even if unchecking throws.
                                    this.stripNavigator.IgnoreNoCheckedItems = true;
                                    button.Checked = false;
                                }
                                finally
                                {
                                    this.stripNavigator.IgnoreNoCheckedItems = false;
                                }
                                continue;
                            }
                            catch (Exception exp)
                            {
                                // Errors are shown to the user and the loop moves on, leaving the
                                // switch allowed.
                                DrawingHelper.DisplayErrorMessage(this.FindForm(), null, null, exp);
                                continue;
                            }
                        }
                        else if (button == toolStripButton && button.Checked == true)
                            return false;
                    }
                }
            }
            return false;
        }

        private void OnNavigateButtonClick(System.Object sender, System.EventArgs e)
        {
            ToolStripButton btn = sender as ToolStripButton;
            if (btn == null)
                return;
            // Clicking the checked button does nothing; otherwise the click is checked only after
            // ApplyFormChanges has unchecked the others.
            if (btn.Checked == true)
                return;
            if (this.ApplyFormChanges(btn) == true)
                return;
            btn.Checked = true;
        }

        private void OnNavigateButtonCheckedChanged(System.Object sender, System.EventArgs e)
        {
            ToolStripButton btn = sender as ToolStripButton;
            if (btn != null)
            {
                // An unchecked button's plugin gets OnDeselected; since ApplyFormChanges unchecks
                // the old button first, it is deselected before the new one is selected.
                if (btn.Checked == false)
                {
                    try
                    {
                        AFNavigatorPlugIn navigator = btn.Tag as AFNavigatorPlugIn;
                        if (navigator != null)
                            navigator.OnDeselected(this.FindForm(), EventArgs.Empty);
                    }
                    catch (Exception exp)
                    {
                        DrawingHelper.DisplayErrorMessage(this.FindForm(), null, null, exp);
                    }
                }
            }
            if (btn != null)
            {
                if (btn.Checked == true)
                {
                    try
                    {
                        var navigator = btn.Tag as AFNavigatorPlugIn;
                        if (navigator != null)
                        {
                            // A newly checked button's plugin gets OnSelected, and the header text
                            // and label then show the button's text; errors are displayed rather
                            // than raised.
                            navigator.OnSelected(this.FindForm(), EventArgs.Empty);
                        }
                        if (stripHeader != null)
                        {
                            stripHeader.Text = btn.Text;
                        }
                        toolStripLabel1.Text = btn.Text;
                    }
                    catch (Exception exp)
                    {
                        DrawingHelper.DisplayErrorMessage(this.FindForm(), null, null, exp);
                    }
                }
            }
        }

        private void splitNavigator_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Moves during a resize, before the first paint or before the handle exists are
            // ignored.
            if (Resizing == true || InitialPaintCalled == false || IsHandleCreated == false)
                return;
            // Only user drags request button moves; splitter changes made by SetSplitterDistance
            // leave UserMovedSplitter unchanged.
            if (UserMovedSplitter == true)
            {
                AdjustTheToolStripButtons = true;
            }
        }
    }
}
