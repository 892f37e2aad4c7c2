/*
 * Provides a collapsible header panel for Windows Forms. A header band holds a title, an
 * open/close button and an optional progress bar, and a content panel sits below it; the panel is
 * shown, enabled and sized only while expanded, and an optional splitter lets the user drag the
 * expanded height. The button, a header click and the Expanded property all end in
 * HandleOpenChange, which switches MinimumSize and Height between the remembered full height and
 * the header height, raises ExpansionChanged and then has UpdateControls show or hide the panel
 * and splitter. Layout work requested by setters and by resize or font events is deferred through
 * two flags that HandlePostProcessEvent consumes. HandleOpenChange does nothing until OnLoad has
 * captured the designed MinimumSize and synced the button with the panel's visibility.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using OSIsoft.AF.UI.Designers;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The header occupies the top PaintBottom pixels of the control, and everything else (content
    /// panel, splitter, DisplayRectangle) is laid out below that line.
    /// </summary>
    [Designer(typeof(AFExpanderControlDesigner))]
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(System.ComponentModel.Design.IDesigner))]
    public class AFExpanderControl : AFBaseUserControl
    {
        /// <summary>
        /// Only consulted when BorderStyle is None, because the left and right header lines are
        /// drawn only in that case.
        /// </summary>
        private bool mDrawVerticalHeaderBorders;

        /// <summary>
        /// Suppresses the header's bottom line only while expanded; a collapsed header always gets
        /// its bottom line.
        /// </summary>
        private bool mDoNotDrawBottomHeaderBorder;

        private bool mShowOptionsArrow;
        private bool mShowSizingControl;
        /// <summary>
        /// Pending request for UpdateControls, set through the UpdateTheControls property and
        /// cleared when HandlePostProcessEvent runs it.
        /// </summary>
        private bool mUpdateTheControls;
        /// <summary>
        /// Pending request for SetExpansionPosition, handled the same way as mUpdateTheControls.
        /// </summary>
        private bool mUpdateExpansionPosition;

        /// <summary>
        /// Fixed top offset of the open/close button, applied both at construction and every time
        /// OnSizeChanged repositions the button.
        /// </summary>
        private const int kButtonTop = 1;

        #region Constructors

        public AFExpanderControl()
            : base()
        {
            this.InitializeComponent();

            // Moves the display area down to the header's bottom edge so content starts below the
            // header band.
            this.SetDisplayRectLocation(0, this.PaintBottom);

            // Seeds the remembered full height with the designed height, so the first expand after
            // a collapse returns to it.
            this.LastHeight = this.Height;

            this.DoubleBuffered = true;

            // The button shares the header fill colour so it blends into the band painted in
            // DrawClosedTextInformation.
            this.btnOpenClose.BackColor = this.mBackgroundColor;
            this.btnOpenClose.Top = kButtonTop;
        }

        #endregion Constructors

        /// <summary>
        /// Used by SetPercentage to re-enter itself on the UI thread when called from another
        /// thread.
        /// </summary>
        private delegate void SetPercentageDelegate(int percentage);

        /// <summary>
        /// Header fill colour; also the light side of the unfilled hatch in the progress track.
        /// </summary>
        private System.Drawing.Color mBackgroundColor = System.Windows.Forms.ProfessionalColors.MenuItemSelectedGradientBegin;
        private Color mPercentageColor = System.Drawing.Color.LightGreen;
        /// <summary>
        /// Percentage shown in the header bar; -1 means no bar, and only 0 to 100 is ever drawn.
        /// </summary>
        private int mPercentage = -1;

        internal Color PercentageColor
        {
            get
            {
                return this.mPercentageColor;
            }
            set
            {
                this.mPercentageColor = value;
            }
        }

        /// <summary>
        /// Invoke is synchronous, so a background caller blocks until the UI thread has stored the
        /// value and invalidated the control.
        /// </summary>
        internal void SetPercentage(int percentage)
        {
            if (this.InvokeRequired == true)
            {
                SetPercentageDelegate del = new SetPercentageDelegate(SetPercentage);
                this.Invoke(del, new object[] { percentage });
            }
            else
            {
                // Any value outside 0 to 100 becomes -1 rather than being clamped, which hides the
                // bar: 150 gives -1, not 100.
                if (percentage < 0)
                {
                    percentage = -1;
                }
                if (percentage > 100)
                {
                    percentage = -1;
                }

                this.mPercentage = percentage;

                // Invalidation defers the redraw to OnPaint, where DrawClosedTextInformation reads
                // mPercentage.
                this.Invalidate();
            }
        }
        /// <summary>
        /// Optional label drawn at the fill edge; when null or empty, the percentage is formatted
        /// through the FMT_Percentage resource instead.
        /// </summary>
        private string mPercentageText;
        internal string PercentageText
        {
            get
            {
                return mPercentageText;
            }
            set
            {
                mPercentageText = value;
            }
        }

        /// <summary>
        /// Optional text drawn right-aligned just left of the button; its measured width is taken
        /// out of the progress track.
        /// </summary>
        private string mPercentageInfoText;
        internal string PercentageInfoText
        {
            get
            {
                return mPercentageInfoText;
            }
            set
            {
                mPercentageInfoText = value;
            }
        }

        /// <summary>
        /// Gets the minimum size to use when not overriding MinimumSize
        /// </summary>
        public virtual Size GetMinimumSize()
        {
            // ExpansionControl returns the designer panel, so this branch is reached only before
            // InitializeComponent has created it.
            if (this.ExpansionControl == null)
            {
                return this.MinimumSize;
            }

            int minWidth = this.ExpansionControl.MinimumSize.Width;
            int minHeight = this.ExpansionControl.MinimumSize.Height;

            // A property page as the first child replaces the panel's own minimum, because the
            // page knows its real content minimum.
            if (this.ExpansionControl.Controls != null &&
                this.ExpansionControl.Controls.Count > 0)
            {
                AFPropertyPage page = this.ExpansionControl.Controls[0] as AFPropertyPage;

                if (page != null)
                {
                    System.Drawing.Size size = page.GetMinimumSize();
                    minWidth = size.Width;
                    minHeight = size.Height;
                }
            }

            // The result never goes below the control's own MinimumSize; for example a page
            // minimum of 200x150 and a control minimum of 250x40 give 250x150.
            int minimumWidth = Math.Max(this.MinimumSize.Width, minWidth);
            int minimumHeight = Math.Max(this.MinimumSize.Height, minHeight);

            return new System.Drawing.Size(minimumWidth, minimumHeight);
        }

        protected int PaintBottom
        {
            get
            {
                // Header height: at least one pixel below the button, or the font height if that
                // is larger. With the button bottom at 20 and font height 15, this gives 21.
                int bottom = this.btnOpenClose.Bottom + 1;

                // Font access is guarded so a failure while reading it falls back to the
                // button-based height instead of breaking layout or painting.
                try
                {
                    int fontHeight = this.Font != null ? this.Font.Height : 0;

                    bottom = Math.Max(bottom, fontHeight);
                }
                catch (Exception)
                {
                }

                return bottom;
            }
        }

        #region Rectangle Properties

        /// <summary>
        /// Gets the rectangle that represents the virtual display area of the control. <see cref="Control.ClientRectangle"/> <see cref="AFBaseUserControl.DisplayRectangle"/>
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        [Description("Gets the rectangle that represents the virtual display area of the control.")]
        [Category("AF")]
        public override Rectangle DisplayRectangle
        {
            get
            {
                // Docked and anchored children are laid out inside this rectangle, which keeps
                // them out of the header band.
                int paintBottom = this.PaintBottom;

                // The top is pushed down and the height shrunk by the header height; a base
                // rectangle of (0,0,300,200) with PaintBottom 21 becomes (0,21,300,179).
                Rectangle rect = new Rectangle(base.DisplayRectangle.X,
                                               base.DisplayRectangle.Y + paintBottom,
                                               base.DisplayRectangle.Width,
                                               base.DisplayRectangle.Height - paintBottom);

                return rect;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The container owns the tooltip, so disposing it also releases the tooltip.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Maps a control border style to the system border thickness; None and any unlisted value
        /// give 0.
        /// </summary>
        internal static int GetBorderHeight(System.Windows.Forms.BorderStyle FormBorderStyle)
        {
            int height = 0;

            switch (FormBorderStyle)
            {
                case System.Windows.Forms.BorderStyle.Fixed3D:
                    height = SystemInformation.Border3DSize.Height;
                    break;

                case System.Windows.Forms.BorderStyle.FixedSingle:
                    height = SystemInformation.BorderSize.Height;
                    break;

                case System.Windows.Forms.BorderStyle.None:
                default:
                    height = 0;
                    break;
            }

            return height;
        }

        /// <summary>
        /// Same mapping for form border styles: fixed dialog and fixed single share the fixed-frame
        /// size, both sizable styles share the frame size, and None or unlisted values give 0.
        /// </summary>
        internal static int GetBorderHeight(System.Windows.Forms.FormBorderStyle FormBorderStyle)
        {
            int height = 0;

            switch (FormBorderStyle)
            {
                case System.Windows.Forms.FormBorderStyle.Fixed3D:
                    height = SystemInformation.Border3DSize.Height;
                    break;

                case System.Windows.Forms.FormBorderStyle.FixedDialog:
                    height = SystemInformation.FixedFrameBorderSize.Height;
                    break;

                case System.Windows.Forms.FormBorderStyle.FixedSingle:
                    height = SystemInformation.FixedFrameBorderSize.Height;
                    break;

                case System.Windows.Forms.FormBorderStyle.FixedToolWindow:
                    height = SystemInformation.BorderSize.Height;
                    break;

                case System.Windows.Forms.FormBorderStyle.Sizable:
                    height = SystemInformation.FrameBorderSize.Height;
                    break;

                case System.Windows.Forms.FormBorderStyle.SizableToolWindow:
                    height = SystemInformation.FrameBorderSize.Height;
                    break;

                case System.Windows.Forms.FormBorderStyle.None:
                default:
                    height = 0;
                    break;
            }

            return height;
        }

        /// <summary>
        /// Gets or sets the flag indicating the vertical header borders should be drawn.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        [Description("Gets or sets the flag indicating the vertical header borders should be drawn.")]
        [Category("AF")]
        public bool DrawVerticalHeaderBorders
        {
            get
            {
                return this.mDrawVerticalHeaderBorders;
            }
            set
            {
                this.mDrawVerticalHeaderBorders = value;
            }
        }

        /// <summary>
        /// Gets or sets the flag indicating the bottom border isn't drawn.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        [Description("Gets or sets the flag indicating the bottom border isn't drawn.")]
        [Category("AF")]
        public bool DoNotDrawBottomHeaderBorder
        {
            get
            {
                return this.mDoNotDrawBottomHeaderBorder;
            }
            set
            {
                this.mDoNotDrawBottomHeaderBorder = value;
            }
        }

        /// <summary>
        /// Gets the height of the control when it's collapsed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        [Description("Gets the height of the control when it's collapsed.")]
        [Category("AF")]
        public int CollapsedHeight
        {
            // Collapsed height is exactly the header height, which matches what HandleOpenChange
            // sets as Height when closing.
            get
            {
                return this.PaintBottom;
            }
        }

        /// <summary>
        /// Gets or sets the flag indicating the expanded state.
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets the flag indicating the expanded state.")]
        [Category("AF")]
        public bool Expanded
        {
            get
            {
                // The button's Opened flag is the single source of truth for the expanded state.
                return this.btnOpenClose.Opened;
            }
            set
            {
                // Before OnLoad completes, HandleOpenChange returns at once, and OnLoad then
                // overwrites this flag with the panel's visibility.
                this.btnOpenClose.Opened = value;

                this.HandleOpenChange();
            }
        }

        /// <summary>
        /// Gets or sets the flag that determines if the options arrow should indicate the expanded state.
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets the flag that determines if the options arrow should indicate the expanded state.")]
        [Category("AF")]
        public bool ShowOptionsArrow
        {
            get
            {
                return this.mShowOptionsArrow;
            }
            set
            {
                this.mShowOptionsArrow = value;

                // Also moves the button to the left edge and changes the header text to the
                // show/hide format (see OnSizeChanged and DrawClosedTextInformation).
                this.btnOpenClose.UseOptionArrows = value;
            }
        }

        /// <summary>
        /// Gets the full height based on the expanded state.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        [Description("Gets the full height based on the expanded state.")]
        [Category("AF")]
        public int FullHeight
        {
            // The value is LastHeight, which OnSizeChanged updates only while expanded, so it
            // survives collapsing.
            get
            {
                return this.LastHeight;
            }
        }

        /// <summary>
        /// Gets the current height based on the expanded state.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        [Description("Gets the current height based on the expanded state.")]
        [Category("AF")]
        public int CurrentHeight
        {
            get
            {
                // While expanded, the result is the actual height but never less than
                // MinimumSize.Height.
                if (this.Expanded == false)
                {
                    return this.CollapsedHeight;
                }

                int height = this.PaintBottom;

                if (this.ExpansionControl != null)
                {
                    height = Math.Max(this.MinimumSize.Height, this.Height);
                }

                return height;
            }
        }

        /// <summary>
        /// Gets the current height based on the expanded state.
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets the current height based on the expanded state.")]
        [Category("AF")]
        public bool ShowSizingControl
        {
            get
            {
                return this.mShowSizingControl;
            }
            set
            {
                // The splitter visibility is applied right away, but the full layout refresh is
                // queued only on an actual change, so repeated assignments of the same value do
                // not trigger extra passes.
                bool valueIsChanging = !(value == this.mShowSizingControl);

                this.mShowSizingControl = value;

                this.afSplitter1.Visible = value;

                if (valueIsChanging)
                {
                    this.UpdateTheControls = true;
                }
            }
        }

        /// <summary>
        /// Setting true asks the base class for a post-process pass through SetPostProcessEvent;
        /// the flag is a bool, so several requests before that pass collapse into a single
        /// UpdateControls call.
        /// </summary>
        protected bool UpdateTheControls
        {
            get
            {
                return this.mUpdateTheControls;
            }
            set
            {
                this.mUpdateTheControls = value;

                if (value == true)
                {
                    this.SetPostProcessEvent();
                }
            }
        }
        /// <summary>
        /// Each flag is cleared before its work runs. In the expanded state UpdateControls also
        /// positions the panel and clears the position flag, so the second block is then skipped.
        /// </summary>
        protected override void HandlePostProcessEvent()
        {
            base.HandlePostProcessEvent();

            if (this.UpdateTheControls == true)
            {
                this.UpdateTheControls = false;

                this.UpdateControls();
            }
            if (this.UpdateExpansionPosition == true)
            {
                this.UpdateExpansionPosition = false;

                this.SetExpansionPosition();
            }
        }

        #endregion

        /// <summary>
        /// Raised by HandleOpenChange after the new height is applied, carrying expanded state,
        /// current, full and collapsed heights.
        /// </summary>
        public event EventHandler<ExpansionEventArgs> ExpansionChanged;

        protected virtual void OnExpansionChangedCalled(ExpansionEventArgs e)
        {
            // Exceptions from subscribers are swallowed; a throwing handler also stops any
            // handlers after it in the invocation list.
            try
            {
                if (this.ExpansionChanged != null)
                {
                    this.ExpansionChanged(this, e);
                }
            }
            catch (Exception)
            {
            }
        }

        #region Event Stuff

        /// <summary>
        /// Carries the expanded state and the three heights; the constructor fills only Expanded
        /// and CurrentHeight, so FullHeight and CollapsedHeight stay 0 unless set, as
        /// HandleOpenChange does.
        /// </summary>
        public class ExpansionEventArgs : EventArgs
        {
            #region Private members

            private bool mExpanded;
            private int mCurrentHeight;
            private int mFullHeight;
            private int mCollapsedHeight;

            #endregion Private members

            #region Constructors

            public ExpansionEventArgs(bool expanded, 
                int currentHeight)
            {
                this.Expanded      = expanded;
                this.CurrentHeight = currentHeight;
            }

            #endregion Constructors

            #region Properties

            public bool Expanded
            {
                get
                {
                    return this.mExpanded;
                }
                set
                {
                    this.mExpanded = value;
                }
            }

            public int CurrentHeight
            {
                get
                {
                    return this.mCurrentHeight;
                }
                set
                {
                    this.mCurrentHeight = value;
                }
            }

            public int FullHeight
            {
                get
                {
                    return this.mFullHeight;
                }
                set
                {
                    this.mFullHeight = value;
                }
            }

            public int CollapsedHeight
            {
                get
                {
                    return this.mCollapsedHeight;
                }
                set
                {
                    this.mCollapsedHeight = value;
                }
            }

            #endregion Properties
        }

        #endregion Event Stuff

        #region Properties

        protected AFDropDownButtonCtrl OpenCloseButton
        {
            get
            {
                return this.btnOpenClose;
            }
        }

        /// <summary>
        /// Every layout method goes through this property to reach the content panel; it is the
        /// same object as the public Panel.
        /// </summary>
        protected Control ExpansionControl
        {
            get
            {
                return this.panel1;
            }
        }

        /// <summary>
        /// Header title; when null or empty, DrawClosedTextInformation paints nothing at all, not
        /// even the background or borders.
        /// </summary>
        private string mExpanderTextInformation = kDefaultExpanderTextInformation;
        private const string kDefaultExpanderTextInformation = "Display Expander Information Here";

        /// <summary>
        /// Gets or sets the string identifying the expander contents.
        /// </summary>
        [DefaultValue(kDefaultExpanderTextInformation)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets the string identifying the expander contents.")]
        [Category("AF")]
        [Localizable(true)]
        public string ExpanderTextInformation
        {
            get
            {
                return this.mExpanderTextInformation;
            }
            set
            {
                this.mExpanderTextInformation = value;

                this.Invalidate();
            }
        }

        /// <summary>
        /// Null until first assigned; the setter turns null into an empty string before passing it
        /// to the tooltip.
        /// </summary>
        private string mExpanderToolTipText;

        /// <summary>
        /// Gets or sets the tooltip identifying the expander contents.
        /// </summary>
        [DefaultValue("")]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets the tooltip identifying the expander contents.")]
        [Category("AF")]
        [Localizable(true)]
        public string ExpanderToolTipText
        {
            get
            {
                return this.mExpanderToolTipText;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }

                this.mExpanderToolTipText = value;

                // The tooltip is attached to the whole control, not just the header band.
                this.toolTip.SetToolTip(this, this.mExpanderToolTipText);
            }
        }

        /// <summary>
        /// Only honoured when ShowOptionsArrow is false; the arrow layout always left-aligns.
        /// </summary>
        private bool mLeftJustifyExpanderText;

        /// <summary>
        /// Gets or sets flag indicating the expander text should be left justified.
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets flag indicating the expander text should be left justified.")]
        [Category("AF")]
        public bool LeftJustifyExpanderText
        {
            get
            {
                return this.mLeftJustifyExpanderText;
            }
            set
            {
                this.mLeftJustifyExpanderText = value;
            }
        }

        /// <summary>
        /// Checked only once in OnLoad; changing it afterwards has no effect on already docked
        /// children.
        /// </summary>
        private bool mDockSingleChildControlToDisplayArea = true;

        /// <summary>
        /// Gets or sets flag indicating a single child control should be docked to the display area.
        /// </summary>
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        [Description("Gets or sets flag indicating a single child control should be docked to the display area.")]
        [Category("AF")]
        public bool DockSingleChildControlToDisplayArea
        {
            get
            {
                return this.mDockSingleChildControlToDisplayArea;
            }
            set
            {
                this.mDockSingleChildControlToDisplayArea = value;
            }
        }

        #endregion Properties
        /// <summary>
        /// Tracks whether the current press began in the header, so a toggle needs both press and
        /// release inside it.
        /// </summary>
        bool mMouseIsInHeader;
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);

            Rectangle rect = this.GetTextRectangle();

            // Remembers whether the press started on the header text area.
            this.mMouseIsInHeader = rect.Contains(new Point(e.X, e.Y));
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (this.mMouseIsInHeader == true)
            {
                Rectangle rect = this.GetTextRectangle();
                // A press that starts in the header but is released outside it cancels the toggle.
                this.mMouseIsInHeader = rect.Contains(new Point(e.X, e.Y));

                if (this.mMouseIsInHeader == true)
                {
                    // Goes through the Expanded setter so a header click follows the same path as
                    // the button.
                    this.Expanded = !this.Expanded;
                }
            }

            // Reset after every release so the next press starts clean.
            this.mMouseIsInHeader = false;
        }

        private Rectangle GetTextRectangle()
        {
            Rectangle rect;

            if (this.ShowOptionsArrow == false)
            {
                // Without the options arrow, the button sits at the right edge and the clickable
                // area is everything left of it.
                rect = new Rectangle(0, 0, this.btnOpenClose.Left, this.PaintBottom);
            }
            else
            {
                // With the options arrow, the button sits at the left edge and the clickable area
                // runs from its right side onwards.
                rect = new Rectangle(this.btnOpenClose.Right, 0, this.ClientSize.Width, this.PaintBottom);
            }

            return rect;
        }

        /// <summary>
        /// Designed MinimumSize captured at load; collapsing lowers MinimumSize to the header
        /// height and expanding restores this value.
        /// </summary>
        Size mMinimumSize;

        /// <summary>
        /// Gates HandleOpenChange so toggles before load cannot resize the control before
        /// mMinimumSize is known.
        /// </summary>
        private bool mOnLoadCompleted;

        protected override void OnLoad(System.EventArgs e)
        {
            // Captured before base.OnLoad so the value is the one set at design time, before any
            // collapse logic changes it.
            this.mMinimumSize = this.MinimumSize;

            base.OnLoad(e);

            if (this.ExpansionControl != null)
            {
                this.Controls.Add(this.ExpansionControl);
                // Re-adding a child sends it to the back under .NET but not under Mono; the panel
                // goes behind the contents a host or subclass places over it either way.
                this.ExpansionControl.SendToBack();

                // Makes the button state follow the panel's designed visibility, replacing any
                // Expanded value set before load.
                this.btnOpenClose.Opened = this.ExpansionControl.Visible;

                this.UpdateExpansionControl(true);
            }

            // Keeps the button above the panel, which could otherwise cover it.
            this.btnOpenClose.BringToFront();

            // Runs synchronously so the initial open or closed layout is in place before the first
            // paint.
            this.UpdateControls();

            // A lone child of the panel is filled to it so it resizes with the control.
            if (this.DockSingleChildControlToDisplayArea == true &&
                this.ExpansionControl != null &&
                this.ExpansionControl.Controls != null &&
                this.ExpansionControl.Controls.Count == 1)
            {
                Control control = this.ExpansionControl.Controls[0];

                if (control != null)
                {
                    control.Dock = System.Windows.Forms.DockStyle.Fill;
                }
            }

            // From here on, Expanded changes and button clicks resize the control.
            this.mOnLoadCompleted = true;
        }

        /// <summary>
        /// Only schedules a panel reposition, and only while expanded with adjustHeight true; a
        /// collapsed panel is hidden and needs no positioning.
        /// </summary>
        private void UpdateExpansionControl(bool adjustHeight)
        {
            if (this.btnOpenClose.Opened == true)
            {
                if (adjustHeight == true)
                {
                    this.UpdateExpansionPosition = true;
                }
            }
        }

        /// <summary>
        /// Same deferral scheme as UpdateTheControls, but the work it queues is
        /// SetExpansionPosition.
        /// </summary>
        protected bool UpdateExpansionPosition
        {
            get
            {
                return this.mUpdateExpansionPosition;
            }
            set
            {
                this.mUpdateExpansionPosition = value;

                if (value == true)
                {
                    this.SetPostProcessEvent();
                }
            }
        }

        private void SetExpansionPosition()
        {
            if (this.ExpansionControl == null)
            {
                return;
            }

            // The panel starts one pixel below the header and leaves room for the splitter only
            // when sizing is shown.
            int top = this.PaintBottom + 1;
            int splitterHeight = this.ShowSizingControl == true ? this.afSplitter1.Height : 0;

            this.ExpansionControl.Location = new Point(0, top);
            // With Height 200, PaintBottom 21 and a 4-pixel visible splitter, the panel is placed
            // at y 22 and is 200 - 22 - 4 - 1 = 173 pixels tall, spanning the full width.
            this.ExpansionControl.Size = new Size(this.Width, this.Height - top - splitterHeight - 1);
        }

        /// <summary>
        /// Shifts the remembered full height by a signed amount without clamping, unlike
        /// SetLastFullHeight.
        /// </summary>
        internal void AdjustLastFullHeight(int difference)
        {
            this.LastHeight += difference;
        }

        internal void SetLastFullHeight(int height)
        {
            // Clamped to the current minimum height; with MinimumSize.Height 80, a request of 50
            // stores 80. While collapsed, that minimum is the header height.
            this.LastHeight = Math.Max(height, this.MinimumSize.Height);
        }

        protected override void OnFontChanged(System.EventArgs e)
        {
            base.OnFontChanged(e);

            // A new font can change PaintBottom, so the panel's top and height must be recomputed.
            this.UpdateExpansionPosition = true;
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);

            // Skipped while the base reports initializing; HandleOpenChange sets that state around
            // its own height changes.
            if (this.Initializing == true)
            {
                return;
            }

            // Records the height only while expanded, so shrinking to the header on collapse never
            // replaces the remembered full height.
            if (this.btnOpenClose.Opened == true)
            {
                this.LastHeight = this.Height;
            }

            this.UpdateExpansionPosition = true;

            // Right-aligned by default: a 300-pixel control with a 20-pixel button puts the button
            // at x 279. With the options arrow it goes to x 0.
            int left = this.ShowOptionsArrow == false ? this.Width - this.btnOpenClose.Width - 1 : 0;

            this.btnOpenClose.Location = new Point(left, kButtonTop);
            this.btnOpenClose.BringToFront();
        }

        private int mLastHeight;


        private int LastHeight
        {
            get
            {
                return this.mLastHeight;
            }
            set
            {
                this.mLastHeight = value;
            }
        }

        private void HandleOpenChange()
        {
            if (this.mOnLoadCompleted == false)
            {
                return;
            }

            if (this.ExpansionControl == null)
            {
                return;
            }

            try
            {
                this.SaveInitializingState(true);

                // When opening, the designed minimum is restored before the height is set, so
                // LastHeight is applied against the real minimum.
                if (this.btnOpenClose.Opened == true)
                {
                    // The panel is enabled when opening and disabled when closing, so hidden
                    // content cannot take input.
                    this.ExpansionControl.Enabled = true;
                    this.MinimumSize = this.mMinimumSize;

                    this.Height = this.LastHeight;
                }
                else
                {
                    this.ExpansionControl.Enabled = false;

                    // When closing, the minimum height is lowered to the header height before
                    // Height is set, because Windows Forms will not shrink a control below its
                    // MinimumSize.
                    Size size = new Size(this.MinimumSize.Width, this.PaintBottom);
                    this.MinimumSize = size;
                    this.Height = size.Height;
                }

                // Heights are read after the resize, so CurrentHeight reflects the new state.
                ExpansionEventArgs args = new ExpansionEventArgs(this.Expanded, this.CurrentHeight);
                args.CollapsedHeight = this.CollapsedHeight;
                args.FullHeight = this.FullHeight;

                this.OnExpansionChangedCalled(args);

                // Shows or hides the panel and splitter to match the new state.
                this.UpdateControls();
            }
            catch (Exception)
            {
            }
            finally
            {
                this.RestoreInitializingState();
            }
        }

        /// <summary>
        /// Applies whatever Opened state the button now reports.
        /// </summary>
        private void btnOpenClose_ButtonClicked(object sender, EventArgs e)
        {
            this.HandleOpenChange();
        }

        private void UpdateControls()
        {
            try
            {
                // Layout is suspended so the visibility, minimum-size and position changes below
                // cause one layout pass at ResumeLayout.
                this.SuspendLayout();

                if (this.btnOpenClose.Opened == true)
                {
                    // Cancels a pending reposition, since the panel is positioned directly below.
                    this.UpdateExpansionPosition = false;

                    this.afSplitter1.Visible = this.ShowSizingControl;
                    this.SetExpansionPosition();

                    if (this.ExpansionControl != null)
                    {
                        this.ExpansionControl.Visible = true;
                    }

                    // Restoring the minimum may enlarge Height, so the panel is fitted a second
                    // time afterwards.
                    this.MinimumSize = this.mMinimumSize;
                    this.SetExpansionPosition();
                }
                else
                {
                    this.afSplitter1.Visible = false;

                    if (this.ExpansionControl != null)
                    {
                        this.ExpansionControl.Visible = false;
                    }

                    // Keeps the width minimum but drops the height minimum to the header, matching
                    // the collapse path in HandleOpenChange.
                    Size size = new Size(this.MinimumSize.Width, this.PaintBottom);
                    this.MinimumSize = size;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Paints the header band in both states, in this order: background, top and side lines,
        /// progress track and fill, title, percentage label, info text, bottom line.
        /// </summary>
        private void DrawClosedTextInformation(System.Drawing.Graphics inGraphics)
        {
            if (string.IsNullOrEmpty(this.ExpanderTextInformation) == false)
            {
                System.Drawing.Graphics graphics = null;
                Pen pen = null;
                SolidBrush backgroundBrush = null;
                HatchBrush percentageBrush = null;
                HatchBrush backgroundHatch = null;
                SolidBrush percentageBackground = null;

                try
                {
                    // Falls back to a Graphics created here when none is passed, and disposes only
                    // that one in the finally block.
                    graphics = inGraphics != null ? inGraphics : this.CreateGraphics();

                    int pointY = 0;

                    // All header elements are laid out against this height; it is decremented near
                    // the end for the bottom line.
                    int bottom = this.PaintBottom;

                    //Get the rectangle for where the filling is going to happen
                    System.Drawing.Rectangle coloredRect =
                    new System.Drawing.Rectangle(0,
                                                 pointY,
                                                 this.Width - 1,
                                                 bottom + pointY);

                    backgroundBrush = new SolidBrush(mBackgroundColor);

                    //Fill the rectangle
                    graphics.FillRectangle(backgroundBrush, coloredRect);

                    //Draw a border around the rectangle
                    pen = new Pen(System.Drawing.Color.Black);

                    Pen borderPen = pen;

                    // The top and side lines are drawn only without a control border; a fixed
                    // border already frames the header.
                    if (this.BorderStyle == System.Windows.Forms.BorderStyle.None)
                    {
                        graphics.DrawLine(borderPen, 0, 0, this.Width - 1, 0);

                        if (this.DrawVerticalHeaderBorders == true)
                        {
                            graphics.DrawLine(borderPen, 0, 0, 0, bottom);
                            int right = this.ClientSize.Width - 1;
                            graphics.DrawLine(borderPen, right, 0, right, bottom);
                        }
                    }

                    int x = 0;
                    Size percentageSize = Size.Empty;
                    Size percentageInfoSize = Size.Empty;
                    string percentageText = null;

                    // Matches the SetPercentage rule: -1 or any value outside 0 to 100 skips every
                    // progress element.
                    bool drawPercentageText = mPercentage >= 0 && mPercentage <= 100;

                    int percentageY = pointY + 2;
                    int percentageHeight = bottom + pointY - 4;
                    int percentageX = 2;
                    // By default the track runs from x 2 up to the button's left edge.
                    int percentageWidth = this.btnOpenClose.Left;

                    if (drawPercentageText == true)
                    {
                        percentageBackground = new SolidBrush(this.PercentageColor);

                        percentageText = this.PercentageText;
                        if (string.IsNullOrEmpty(percentageText) == true)
                        {
                            percentageText = string.Format(Properties.NonTranslatable.FMT_Percentage, this.mPercentage);
                        }

                        percentageSize = TextRenderer.MeasureText(graphics, percentageText, this.Font);

                        backgroundHatch = new HatchBrush(HatchStyle.DarkVertical, this.mBackgroundColor, SystemColors.Control);
                        percentageBrush = new HatchBrush(HatchStyle.DarkVertical, this.PercentageColor, SystemColors.Control);

                        if (string.IsNullOrEmpty(this.PercentageInfoText) == false)
                        {
                            percentageInfoSize = TextRenderer.MeasureText(graphics, this.PercentageInfoText, this.Font);
                            // Info text takes its width off the track's right end so it can sit
                            // between the track and the button.
                            percentageWidth = this.btnOpenClose.Left - percentageInfoSize.Width;
                        }

                        // Fill width is proportional. With a 200-pixel track at 50% the fill is
                        // 100; at 10% it would be 20, but if the label is 40 wide the fill is
                        // widened to 40 so the label fits.
                        x = (percentageWidth) * this.mPercentage / 100;

                        if (x < percentageSize.Width)
                        {
                            x = percentageSize.Width;
                        }

                        Rectangle rect = new Rectangle(percentageX, percentageY, percentageWidth, percentageHeight);
                        // The full track is hatched in the header colour, then the filled part is
                        // over-painted in the percentage colour.
                        inGraphics.FillRectangle(backgroundHatch, rect);

                        rect = new Rectangle(percentageX, percentageY, x, percentageHeight);
                        inGraphics.FillRectangle(percentageBrush, rect);
                    }

                    if (this.ShowOptionsArrow == false)
                    {
                        Rectangle textRect = new Rectangle(0,
                                                              pointY,
                                                              this.btnOpenClose.Left,
                                                              bottom + pointY);

                        // Centred by default; left justification drops the centring flag.
                        TextFormatFlags horzFlags = TextFormatFlags.HorizontalCenter;

                        if (this.LeftJustifyExpanderText == true)
                        {
                            horzFlags = TextFormatFlags.Default;
                        }

                        TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter |
                                                        TextFormatFlags.NoPadding | horzFlags;

                        //Draw text
                        TextRenderer.DrawText(graphics,
                                              this.ExpanderTextInformation,
                                              this.Font,
                                              textRect,
                                              SystemColors.ControlText,
                                              System.Drawing.Color.Transparent,
                                              flags);
                    }
                    else
                    {
                        Rectangle textRect = new Rectangle(this.btnOpenClose.Right + SystemInformation.BorderSize.Width,
                                                               pointY,
                                                               this.ClientSize.Width,
                                                               bottom + pointY);
                        TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter |
                            TextFormatFlags.NoPadding;

                        // In the arrow layout the title is wrapped in the FMT_Hide or FMT_Show
                        // resource format depending on the expanded state.
                        string displayText = string.Format(this.Expanded == true ? Properties.Resources.FMT_Hide : Properties.Resources.FMT_Show, this.ExpanderTextInformation);
                        //Draw text
                        TextRenderer.DrawText(graphics,
                                              displayText,
                                              this.Font,
                                              textRect,
                                              SystemColors.ControlText,
                                              System.Drawing.Color.Transparent,
                                              flags);
                    }

                    if (drawPercentageText == true)
                    {
                        backgroundBrush.Dispose();
                        backgroundBrush = new SolidBrush(this.PercentageColor);

                        // The label box ends at the fill edge, spanning x - labelWidth to x, which
                        // the earlier minimum keeps from going left of 0.
                        Rectangle rect = new Rectangle(x - percentageSize.Width, percentageY, percentageSize.Width, percentageHeight);

                        inGraphics.FillRectangle(percentageBackground, rect);
                        inGraphics.DrawRectangle(SystemPens.ControlText, rect);

                        TextFormatFlags horzFlags2 = TextFormatFlags.Right;

                        TextFormatFlags flags2 = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter |
                                                        TextFormatFlags.NoPadding | horzFlags2;

                        //Draw text
                        TextRenderer.DrawText(graphics,
                                              percentageText,
                                              this.Font,
                                              rect,
                                              SystemColors.ControlText,
                                              System.Drawing.Color.Transparent,
                                              flags2);

                        if (string.IsNullOrEmpty(this.PercentageInfoText) == false)
                        {
                            // Info text is right-aligned in a box ending at the button's left
                            // edge.
                            rect = new Rectangle(this.btnOpenClose.Left - percentageInfoSize.Width, percentageY, percentageInfoSize.Width, percentageHeight);
                            TextRenderer.DrawText(graphics,
                                                  this.PercentageInfoText,
                                                  this.Font,
                                                  rect,
                                                  SystemColors.ControlText,
                                                  System.Drawing.Color.Transparent,
                                                  flags2);
                        }
                    }
                    //Draw a border around the rectangle

                    borderPen = pen;

                    // Moves the line up one pixel so it falls inside the header height instead of
                    // on the first content row.
                    bottom--;
                    // The bottom line is drawn whenever collapsed, and while expanded unless
                    // DoNotDrawBottomHeaderBorder is set.
                    if ((this.DoNotDrawBottomHeaderBorder == false) ||
                        (this.btnOpenClose.Opened == false))
                    {
                        graphics.DrawLine(borderPen, 0, bottom, this.Width - 1, bottom);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (backgroundBrush != null)
                    {
                        backgroundBrush.Dispose();
                        backgroundBrush = null;
                    }
                    if (percentageBrush != null)
                    {
                        percentageBrush.Dispose();
                        percentageBrush = null;
                    }
                    if (backgroundHatch != null)
                    {
                        backgroundHatch.Dispose();
                        backgroundHatch = null;
                    }
                    if (percentageBackground != null)
                    {
                        percentageBackground.Dispose();
                        percentageBackground = null;
                    }

                    if (pen != null)
                    {
                        pen.Dispose();
                        pen = null;
                    }
                    if ((graphics != null) &&
                        (inGraphics == null))
                    {
                        graphics.Dispose();
                        graphics = null;
                    }
                }
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);

            // The header is painted after the base so it sits on top of the base background.
            this.DrawClosedTextInformation(e.Graphics);
        }

        /// <summary>
        /// The splitter's Y is measured below the header, so the new height is that Y plus
        /// PaintBottom; while expanded, OnSizeChanged then records it as the new full height.
        /// </summary>
        private void UpdateHeight(System.Windows.Forms.SplitterEventArgs e)
        {
            DockStyle saveDock = this.Dock;

            try
            {
                // Docking is cleared during the assignment so dock layout cannot override the new
                // height; the finally block restores the original dock even if the assignment
                // throws.
                this.Dock = DockStyle.None;
                this.Height = e.Y + this.PaintBottom;

                // Passing true also repaints child controls, so the panel and its contents redraw
                // at the new size.
                this.Invalidate(true);
            }
            catch (Exception)
            {
            }
            finally
            {
                this.Dock = saveDock;
            }
        }

        /// <summary>
        /// Resizing happens once, when the drag ends.
        /// </summary>
        private void afSplitter1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            this.UpdateHeight(e);
        }

        private void afSplitter1_SplitterMoving(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
        }

        // Designer code

        /// <summary>Standard designer method.</summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFExpanderControl));
            this.btnOpenClose = new OSIsoft.AF.UI.AFDropDownButtonCtrl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.afSplitter1 = new OSIsoft.AF.UI.AFSplitter();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // btnOpenClose
            // 
            resources.ApplyResources(this.btnOpenClose, "btnOpenClose");
            this.btnOpenClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOpenClose.BackColor = System.Drawing.Color.Wheat;
            this.btnOpenClose.ButtonText = Properties.Resources.String1;
            this.btnOpenClose.Name = "btnOpenClose";
            this.btnOpenClose.TransparentColor = System.Drawing.Color.Magenta;
            this.btnOpenClose.UseOpenCloseImages = true;
            this.btnOpenClose.ButtonClicked += new OSIsoft.AF.UI.AFDropDownButtonCtrl.ButtonClickedEventHandler(this.btnOpenClose_ButtonClicked);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // afSplitter1
            // 
            resources.ApplyResources(this.afSplitter1, "afSplitter1");
            this.afSplitter1.Name = "afSplitter1";
            this.afSplitter1.SplitterMoving += new System.EventHandler<System.Windows.Forms.SplitterEventArgs>(this.afSplitter1_SplitterMoving);
            this.afSplitter1.SplitterMoved += new System.EventHandler<System.Windows.Forms.SplitterEventArgs>(this.afSplitter1_SplitterMoved);
            // 
            // AFExpanderControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.afSplitter1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnOpenClose);
            this.Name = "AFExpanderControl";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Owns the tooltip and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Header toggle button; its Opened state drives every expand and collapse decision here.
        /// </summary>
        private OSIsoft.AF.UI.AFDropDownButtonCtrl btnOpenClose;
        /// <summary>
        /// Content area: hidden and disabled while collapsed, positioned below the header by
        /// SetExpansionPosition while expanded.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Bottom sizing splitter, visible only when ShowSizingControl is true and the control is
        /// expanded.
        /// </summary>
        private OSIsoft.AF.UI.AFSplitter afSplitter1;
        private System.Windows.Forms.ToolTip toolTip;

        // Designer code

        [Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Panel Panel
        {
            // Returns the same panel as ExpansionControl; content serialization lets the designer
            // place children in it, and OnLoad may fill-dock a single child.
            get
            {
                return this.panel1;
            }
        }
    }
}
