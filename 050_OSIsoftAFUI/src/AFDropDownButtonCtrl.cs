/*
 * A Windows Forms user control that paints a small button from an optional user image, text and a
 * glyph taken from a built-in image strip. Mouse, keyboard, mnemonic, hover and accessibility
 * input all pass through IssueButtonClick, whose force and mouseUpEvent flags decide whether an
 * input goes on to raise BeforeButtonClicked and ButtonClicked. A click that passes either flips
 * Opened or shows an assigned ContextMenuStrip. The control can also place a companion control to
 * its right and lazily create a second instance of itself as a remove button, and it moves both
 * whenever its own location, size or visibility changes. Showing a pending drop-down and clearing
 * Opened after a toggle menu closes are deferred through SetPostProcessEvent and the
 * ExecutePostProcessEvent and HandlePostProcessEvent overrides. The input handlers set the Active,
 * Pressed, OverButton and BitmapActive flags, and DrawButton reads them to choose the look.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using OSIsoft.AF;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Control that displays a button for use in triggering a context menu.
    /// </summary>
    public class AFDropDownButtonCtrl : AFBaseUserControl
    {
        /// <summary>
        /// Starts true, so CheckTooltip and the truncation check in GetTextRectangle do nothing
        /// until DisableInternalToolTip is set to false.
        /// </summary>
        private bool mDisableInternalToolTip = true;

        /// <summary>
        /// Name of the non-public instance method that CallOnOpening looks up by reflection on the
        /// strip's runtime type, so the strip's Opening handlers can run without the strip being
        /// shown.
        /// </summary>
        private const string kOnOpening = @"OnOpening";
        #region Constants

        /// <summary>
        /// Positions within mImageList, whose frames InitializeControl cuts left to right from the
        /// resource strip. GetImageIndex picks one, and DrawButtonImage checks it against
        /// Images.Count before drawing, so a strip with fewer frames just draws nothing.
        /// </summary>
        protected const int kDropDownImageIndex = 0;
        protected const int kOpenExpansionImageIndex = 1;
        protected const int kCloseExpansionImageIndex = 2;
        protected const int kCloseOptionImageIndex = 3;
        protected const int kOpenOptionImageIndex = 4;
        protected const int kRemoveIconImageIndex = 5;
        protected const int kSettingsImageIndex = 6;
        protected const int kSettingsDropdownImageIndex = 7;

        /// <summary>
        /// Width and height in pixels of each frame cut from the resource strip, and therefore the
        /// unscaled glyph size.
        /// </summary>
        protected const int kImageDepth = 16;
        /// <summary>
        /// Added once to the content width in CombinedPreferredSize. Half of it (2 pixels) is the
        /// inset by which Draw3DButton shifts the images and the text.
        /// </summary>
        protected const int kPreferredBorderWidth = 4;
        /// <summary>
        /// Gap used after the user image and after the text in CombinedPreferredSize, as the user
        /// image's left edge when text is present, and between the glyph and the right edge.
        /// </summary>
        protected const int kPreferredSpacing = 2;
        /// <summary>
        /// Horizontal gap between this control's right edge and the attached control.
        /// UpdateAttachedControlLocation and WidthIncludingAttachedControl both use it, so the two
        /// stay consistent.
        /// </summary>
        protected const int kAttachedSpacing = 2;

        #endregion

        #region Data

        /// <summary>
        /// Glyph list owned by this control, built in InitializeControl and released in Dispose.
        /// </summary>
        protected ImageList mImageList;

        protected bool mDatabaseDependent = false;

        bool mOpened = false;
        bool mUseOpenCloseImages = false;
        bool mDraw3DButton = false;
        bool mPressed = false;
        bool mActive = false;
        bool mOverButton = false;
        bool mOnlyDisplayPassedImage = false;
        /// <summary>
        /// Applied in InitializeControl after InitializeComponent, so it overrides any size that
        /// ApplyResources brought in.
        /// </summary>
        Size StandardSize = new Size(20, 20);
        /// <summary>
        /// Backing text. A null here reads back as an empty string through ButtonText.
        /// </summary>
        string mText = null;
        string mSearchCommand = null;
        string mLastSearchString = null;
        Image mImage = null;
        Control mAttachedControl = null;
        /// <summary>
        /// The menu whose Opened and Closed events this control subscribes to. The
        /// DropDownContextMenuStrip setter keeps that subscription in step with this field.
        /// </summary>
        ContextMenuStrip mDropDownContextMenuStrip = null;
        ToolStripItem mAssociatedToolStripItem = null;
        internal bool resized = false;

        bool mAllowMultipleControls = false;
        /// <summary>
        /// Zero means no limit, and the MaximumMultipleCount getter reports it as int.MaxValue.
        /// </summary>
        int mMaximumMultipleCount = 0;
        AdvancedSearchControlType mAdvancedSearchControlType;
        bool mSingleToARowOnly = false;
        bool mGroupWithIdenticalType = false;
        System.Collections.Generic.List<string> mDependentCommands = null;
        bool mAppendColonToText = false;
        bool mIsDeleteButton = false;
        /// <summary>
        /// Created lazily by GetDeleteButton and then kept for the life of this control.
        /// </summary>
        AFDropDownButtonCtrl mDeleteButton = null;
        bool mNoTabStop = false;

        bool mIncludeDeleteButton = false;
        bool mUseRemoveIcon = false;
        bool mHideIcon = false;
        bool mActAsALabel = false;
        bool mUseSettingsIconWithDropdown = false;
        bool mUseSettingsIcon = false;
        bool mUseOptionArrows = false;
        bool mToggleOpenClose = false;
        bool mUseDoubleDownArrow = false;
        bool mOpenDropDownOnMouseHover = false;

        /// <summary>
        /// Direction passed to ContextMenuStrip.Show, relative to the bottom-right corner of the
        /// button.
        /// </summary>
        ToolStripDropDownDirection mToolStripDropDownDirection = ToolStripDropDownDirection.BelowLeft;
        /// <summary>
        /// An empty point means no drop-down is waiting to be shown (see DropDownLocation).
        /// </summary>
        Point mDropDownLocation = new Point();
        bool mResetOpened = false;

        /// <summary>
        /// Single-image list built from Image by UpdateImageList. It is rebuilt when the image
        /// changes and released in Dispose.
        /// </summary>
        ImageList mUserImageList = null;
        /// <summary>
        /// Magenta by default, matching the transparent color of the glyph list. It is copied onto
        /// the user image list on every UpdateImageList call.
        /// </summary>
        Color mTransparentColor = Color.Magenta;
        /// <summary>
        /// Cached result of ModifiedText. The ButtonText setter resets it so the next read rebuilds
        /// it from the new text.
        /// </summary>
        string mModifiedText = null;

        private System.ComponentModel.IContainer components = null;
        private ToolTip toolTip;

        #endregion

        #region Construction
        public AFDropDownButtonCtrl()
        {
            InitializeControl();
        }

        /// <summary>
        /// Replaces the name only when a non-empty one is given; otherwise the name set in
        /// InitializeComponent stays.
        /// </summary>
        public AFDropDownButtonCtrl(string name)
        {
            InitializeControl();
            if (!String.IsNullOrEmpty(name))
            {
                this.Name = name;
            }
        }
        #endregion

        #region Properties

        internal bool AllowMultipleControls
        {
            set => mAllowMultipleControls = value;
            get => mAllowMultipleControls;
        }

        /// <summary>
        /// Zero is stored as zero but read back as int.MaxValue. For example, a value of 0 reads as
        /// 2147483647, while 3 reads as 3.
        /// </summary>
        internal int MaximumMultipleCount
        {
            set => mMaximumMultipleCount = value;
            get
            {
                if (mMaximumMultipleCount == 0)
                {
                    return int.MaxValue;
                }
                else
                {
                    return mMaximumMultipleCount;
                }
            }
        }

        internal AdvancedSearchControlType ControlType
        {
            set => mAdvancedSearchControlType = value;
            get => mAdvancedSearchControlType;
        }

        internal bool SingleToARowOnly
        {
            set
            {
                mSingleToARowOnly = value;
            }
            get
            {
                return mSingleToARowOnly;
            }
        }

        internal bool GroupWithIdenticalType
        {
            set => mGroupWithIdenticalType = value;
            get => mGroupWithIdenticalType;
        }

        internal bool AppendColonToText
        {
            set => mAppendColonToText = value;
            get => mAppendColonToText;
        }

        internal List<string> DependentCommands
        {
            set => mDependentCommands = value;
            get => mDependentCommands;
        }

        /// <summary>
        /// Builds the glyph list before the designer code runs. AddStrip splits the bitmap into
        /// consecutive 16x16 images, which gives the index constants their meaning. The standard
        /// 20x20 size is applied last so resources cannot override it.
        /// </summary>
        private void InitializeControl()
        {
            mImageList = new ImageList();
            mImageList.ColorDepth = ColorDepth.Depth8Bit;
            mImageList.ImageSize = new Size(kImageDepth, kImageDepth);
            mImageList.TransparentColor = Color.Magenta;
            Bitmap bitmap = Properties.Resources.ButtonDropDown;
            mImageList.Images.AddStrip(bitmap);

            InitializeComponent();

            this.Size = StandardSize;
        }

        /// <summary>
        /// Designer-generated setup. Because the tool tip is created inside the components
        /// container, disposing that container also disposes the tool tip.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFDropDownButtonCtrl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // toolTip
            // 
            this.toolTip.ShowAlways = true;
            // 
            // AFDropDownButtonCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AFDropDownButtonCtrl";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// When disposing, releases the container (and with it the tool tip), then the glyph list
        /// and any user image list, before the base class runs its own disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                if (mImageList != null)
                {
                    mImageList.Dispose();
                }
                if (mUserImageList != null)
                {
                    mUserImageList.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Chooses the glyph by a fixed priority: remove icon, settings icon, settings with
        /// dropdown, option arrows, open/close or toggle images, double down arrow, and the plain
        /// drop-down arrow as the fallback. For example, with UseSettingsIcon and UseOptionArrows
        /// both set it returns 6. With UseOpenCloseImages set and Opened true it returns 2. With
        /// only UseDoubleDownArrow set it returns 1.
        /// </summary>
        protected int GetImageIndex()
        {
            int indexToDraw = kDropDownImageIndex;

            if (UseRemoveIcon)
            {
                return kRemoveIconImageIndex;
            }
            if (UseSettingsIcon)
            {
                return kSettingsImageIndex;
            }
            if (UseSettingsIconWithDropdown)
            {
                return kSettingsDropdownImageIndex;
            }

            if (UseOptionArrows)
            {
                if (Opened)
                    return kCloseOptionImageIndex;
                else
                    return kOpenOptionImageIndex;
            }
            else if (UseOpenCloseImages || ToggleOpenClose)
            {
                if (Opened)
                    indexToDraw = kCloseExpansionImageIndex;
                else
                    indexToDraw = kOpenExpansionImageIndex;
            }
            else if (UseDoubleDownArrow)
            {
                indexToDraw = kOpenExpansionImageIndex;
            }
            return indexToDraw;
        }

        /// <summary>
        /// Returns the field as it stands and never creates the button, so it is null until
        /// GetDeleteButton has run with IncludeDeleteButton set.
        /// </summary>
        internal AFDropDownButtonCtrl DeleteButton
        {
            get
            {
                return mDeleteButton;
            }
        }

        /// <summary>
        /// Returns null whenever IncludeDeleteButton is false. Otherwise it creates the remove
        /// button on the first call and returns the same instance afterwards. The new button is
        /// added to the current Parent only if there is one at creation time, and later calls do
        /// not add it again. Exceptions during setup are caught here.
        /// </summary>
        AFDropDownButtonCtrl GetDeleteButton()
        {
            if (!IncludeDeleteButton)
            {
                return null;
            }
            if (mDeleteButton == null)
            {
                try
                {
                    mDeleteButton = new AFDropDownButtonCtrl();
                    // Makes the remove button paint its whole rectangle as a hot 3D button when
                    // active, instead of the small highlight behind the icon.
                    mDeleteButton.DrawFullButtonHighlight = true;
                    mDeleteButton.UseRemoveIcon = true;
                    mDeleteButton.Text = String.Empty;
                    mDeleteButton.Name = String.Format(@"{0}_DeleteButton", this.Name);
                    mDeleteButton.Size = new Size(22, 22);
                    mDeleteButton.Enabled = true;
                    // Marks the new instance so its Delete and Space keys pass deleteButtonClick
                    // as true, which lets the click through even when ActAsALabel is set.
                    mDeleteButton.mIsDeleteButton = true;
                    if (this.Parent != null)
                    {
                        this.Parent.Controls.Add(mDeleteButton);
                    }
                    toolTip.SetToolTip(mDeleteButton, Properties.Resources.TT_AS_Remove);
                    // ButtonClicked (mouse on the remove icon, Delete, Space) routes to a forced
                    // delete click on this control.
                    mDeleteButton.ButtonClicked += new ButtonClickedEventHandler(mDeleteButton_ButtonClicked);
                    // Puts the remove button in front and then the attached control in front of
                    // it, so where they overlap the attached control stays on top.
                    mDeleteButton.BringToFront();
                    if (AttachedControl != null)
                    {
                        // The remove button follows the attached control's tab behavior; with no
                        // attached control it is always a tab stop.
                        mDeleteButton.TabStop = AttachedControl.TabStop;
                    }
                    else
                    {
                        mDeleteButton.TabStop = true;
                    }
                    if (AttachedControl != null)
                    {
                        AttachedControl.BringToFront();
                    }
                }
                catch (Exception)
                {
                }
            }

            return mDeleteButton;
        }

        internal bool NoTabStop
        {
            set => mNoTabStop = value;
            get => mNoTabStop;
        }

        /// <summary>
        /// Sets tab stops on the remove button and the attached control only. This control's own
        /// TabStop is not touched.
        /// </summary>
        internal void SetTabStop(bool tabStop)
        {
            if (mDeleteButton != null)
            {
                mDeleteButton.TabStop = tabStop;
            }
            if (AttachedControl != null)
            {
                AttachedControl.TabStop = tabStop;
            }
        }

        /// <summary>
        /// Turns any click of the remove button into a forced mouse-up delete click on this
        /// control. BeforeButtonClicked and ButtonClicked are therefore raised by this control,
        /// even when ActAsALabel is set.
        /// </summary>
        private void mDeleteButton_ButtonClicked(object sender, EventArgs e)
        {
            IssueButtonClick(true, true, true);
        }

        /// <summary>
        /// Lays out the row as this control, a 2-pixel gap, the attached control, then the remove
        /// button. For example, with Left 10 and Width 20 (Right 30) and an attached control 100
        /// wide, the attached control sits at X 32 with Right 132, and the remove button's Left is
        /// 132. Calling GetDeleteButton here may create the remove button on the first layout. The
        /// Initializing flag is held true throughout and always reset by the finally block.
        /// </summary>
        protected void UpdateAttachedControlLocation()
        {
            try
            {
                Initializing = true;
                AFDropDownButtonCtrl deleteButton = GetDeleteButton();
                if (deleteButton != null)
                {
                    deleteButton.Top = this.Top;
                    // The remove button shows and hides together with this control.
                    deleteButton.Visible = Visible;
                }
                if (AttachedControl != null)
                {
                    AttachedControl.Visible = Visible;
                    if (Visible)
                    {
                        // The attached control is moved only while this control is visible; when
                        // hidden it is just hidden, and its last position is kept.
                        AttachedControl.Location = new Point(Right + kAttachedSpacing, Top);
                        DrawingHelper.CenterInVertical(AttachedControl, this);
                        if (deleteButton != null)
                        {
                            deleteButton.Left = AttachedControl.Right;
                            // Gives the remove button the same TabIndex as the control to its
                            // left, so it comes right next to it in tab order.
                            deleteButton.TabIndex = AttachedControl.TabIndex;
                        }
                    }
                }
                else if (deleteButton != null)
                {
                    // With no attached control, the remove button sits directly against this
                    // control's right edge.
                    deleteButton.Left = this.Right;
                    deleteButton.TabIndex = this.TabIndex;
                }
                if (deleteButton != null)
                {
                    // Vertical centering is always done against this control, not the attached
                    // control, so all three line up on this control's middle.
                    DrawingHelper.CenterInVertical(deleteButton, this);
                }
            }
            finally
            {
                Initializing = false;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Visibility changes reach the attached control and the remove button through the
            // layout pass.
            UpdateAttachedControlLocation();
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            // Any move of this control carries the attached control and the remove button along
            // with it.
            UpdateAttachedControlLocation();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // A size change shifts Right, so the controls to the right must be placed again.
            UpdateAttachedControlLocation();
        }

        [System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.LinkDemand, Window = System.Security.Permissions.UIPermissionWindow.AllWindows)]
        protected override bool ProcessMnemonic(char charCode)
        {
            // An Alt+letter matching the ampersand marker in ButtonText issues a forced click with
            // mouseUpEvent false. Being forced, it skips IssueButtonClick's early gates, though
            // BeforeButtonClicked can still cancel it.
            if (CanSelect && IsMnemonic(charCode, ButtonText))
            {
                IssueButtonClick(false, true);
                return true;
            }

            return false;
        }
        #endregion

        #region Events
        /// <summary>
        /// Event raised prior to button performing it's default action. 
        /// </summary>
        /// <remarks>
        /// Event raised prior to button performing it's default action.
        /// </remarks>
        [Category("AF"),
        Description("Event raised prior to button performing it's default action.")]
        public event BeforeButtonClickedEventHandler BeforeButtonClicked;
        /// <summary>
        /// Handlers can set Cancel on the arguments to stop the click before Opened changes or any
        /// menu is shown.
        /// </summary>
        protected virtual void OnBeforeButtonClicked(BeforeButtonClickedEventArgs e)
        {
            if (BeforeButtonClicked != null) BeforeButtonClicked(this, e);
        }

        /// <summary>
        /// Event raised when button is clicked.
        /// </summary>
        /// <remarks>
        /// Event raised when button is clicked.
        /// </remarks>
        [Category("AF"),
        Description("Event raised when button is clicked.")]
        public event ButtonClickedEventHandler ButtonClicked;
        /// <summary>
        /// Raised at the end of every click that got past the gates and was not cancelled, even
        /// when neither Opened nor a menu changed.
        /// </summary>
        protected virtual void OnButtonClicked(EventArgs e)
        {
            if (ButtonClicked != null) ButtonClicked(this, e);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the flag indicating a delete button is included with the attached control.
        /// </summary>
        /// <remarks>
        /// Gets or sets the flag indicating a delete button is included with the attached control.
        /// </remarks>
        [DefaultValue(null),
        Bindable(false),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Description("Gets or sets the flag indicating a delete button is included with the attached control.")]
        public bool IncludeDeleteButton
        {
            // GetDeleteButton checks this on every call; while it is false, GetDeleteButton
            // returns null even if a remove button was created earlier.
            get => mIncludeDeleteButton;
            set => mIncludeDeleteButton = value;
        }

        /// <summary>
        /// An associated tool strip item assigned by the owner.
        /// </summary>
        /// <remarks>
        /// An associated tool strip item assigned by the owner.
        /// </remarks>
        [DefaultValue(null),
        Bindable(false),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Description("An associated tool strip item assigned by the owner.")]
        public ToolStripItem AssociatedToolStripItem
        {
            get => mAssociatedToolStripItem;
            set => mAssociatedToolStripItem = value;
        }

        [Bindable(false),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int HeightIncludingAttachedControl
        {
            // The taller of this control and the attached control. For example, heights 20 and 24
            // give 24.
            get
            {
                int control1Bottom = Height;
                if (AttachedControl != null)
                {
                    if (AttachedControl.Height > control1Bottom)
                    {
                        control1Bottom = AttachedControl.Height;
                    }
                }
                return control1Bottom;
            }
        }

        [Bindable(false),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BottomIncludingAttachedControl
        {
            // Treats the attached control as starting at this control's Top. For example, Top 10
            // and Height 20 give Bottom 30; with an attached control 24 high the result is 34.
            get
            {
                int control1Bottom = Bottom;
                if (AttachedControl != null)
                {
                    if (Top + AttachedControl.Height > control1Bottom)
                    {
                        control1Bottom = Top + AttachedControl.Height;
                    }
                }
                return control1Bottom;
            }
        }

        [Bindable(false),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int WidthIncludingAttachedControl
        {
            // Adds the attached control's width plus the 2-pixel gap, then the distance from the
            // attached control's right edge (or this control's) to the remove button's right edge.
            // For example, Width 20, an attached control 100 wide ending at 132 and a remove
            // button ending at 154 give 20 + 102 + 22 = 144. Reading this may create the remove
            // button through GetDeleteButton.
            get
            {
                int requiredWidth = Width;
                if (AttachedControl != null)
                {
                    requiredWidth += AttachedControl.Width + kAttachedSpacing;
                }
                AFDropDownButtonCtrl deleteButton = GetDeleteButton();
                if (deleteButton != null)
                {
                    if (AttachedControl != null)
                    {
                        requiredWidth += deleteButton.Right - AttachedControl.Right;
                    }
                    else
                    {
                        requiredWidth += deleteButton.Right - Right;
                    }
                }
                return requiredWidth;
            }
        }

        [Obsolete("Use CalculatedPreferredSize instead.")]
        [Bindable(false),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size PreferedSize
        {
            get
            {
                // Kept for callers of the older name; it simply returns CombinedPreferredSize.
                return CombinedPreferredSize;
            }
        }

        [Bindable(false),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size CombinedPreferredSize
        {
            // Sums the widths of the user image plus a gap, the measured text plus a gap, and the
            // glyph, then adds the border width. The height is the largest part or the attached
            // control's height. For example, with no user image, text measuring 50x15 and a
            // 16-pixel glyph, the result is 50+2+16+4 = 72 wide and 16 high. If anything throws,
            // the current Size is returned instead.
            get
            {
                Size size = Size;
                Graphics g = null;
                try
                {
                    // compute combined preferred size
                    double scale = 1;
                    int width = 0;
                    int height = 0;
                    if (!HideIcon && mUserImageList != null)
                    {
                        if (mUserImageList.Images != null && mUserImageList.Images.Count > 0)
                        {
                            // The scale comes from the first user image and is reused for the
                            // glyph width below; with no user image it stays 1.
                            scale = AFOperations.getScalingFactor(mUserImageList.Images[0]);
                        }
                        width += (int)(mUserImageList.ImageSize.Width * scale) + kPreferredSpacing;
                        if (mUserImageList.ImageSize.Height > height)
                        {
                            height = mUserImageList.ImageSize.Height;
                        }
                    }

                    if (!string.IsNullOrEmpty(ButtonText))
                    {
                        // Needs the window handle to measure. The text is measured as
                        // ModifiedText, so an appended colon counts toward the width, and the
                        // Graphics is released in the finally block.
                        g = CreateGraphics();
                        Size sz = TextRenderer.MeasureText(g, ModifiedText, Font);
                        width += sz.Width + kPreferredSpacing;
                        if (sz.Height > height)
                        {
                            height = sz.Height;
                        }
                    }
                    if (!HideIcon && mImageList != null)
                    {
                        // width of the main image
                        int indexToDraw = GetImageIndex();
                        // The glyph's width counts only when GetImageIndex names a frame that
                        // exists in the list.
                        if (indexToDraw >= 0 && indexToDraw < mImageList.Images.Count)
                        {
                            width += (int)(mImageList.ImageSize.Width * scale);
                            if (mImageList.ImageSize.Height > height)
                            {
                                height = mImageList.ImageSize.Height;
                            }
                        }
                    }

                    if (AttachedControl != null)
                    {
                        height = Math.Max(height, AttachedControl.Height);
                    }
                    size = new Size(width + kPreferredBorderWidth, height);
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (g != null)
                    {
                        g.Dispose();
                        g = null;
                    }
                }

                return size;
            }
        }

        /// <summary>
        /// Gets or set flag indicating this control is dependent on database changes. 
        /// </summary>
        /// <remarks>
        /// Gets or set flag indicating this control is dependent on database changes.
        /// </remarks>
        [DefaultValue(false),
        Bindable(false),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Description("Gets or set flag indicating this control is dependent on database changes.")]
        public bool DatabaseDependent
        {
            get => mDatabaseDependent;
            set => mDatabaseDependent = value;
        }

        /// <summary>
        /// The last search string entered. 
        /// </summary>
        /// <remarks>
        /// The last search string entered.
        /// </remarks>
        [DefaultValue(null),
        Bindable(false),
        Browsable(false),
        Description("The last search string entered.")]
        public string LastSearchString
        {
            get => mLastSearchString;
            set => mLastSearchString = value;
        }

        /// <summary>
        /// The command string to use in the search field.
        /// </summary>
        /// <remarks>
        /// The command string to use in the search field.
        /// </remarks>
        [DefaultValue(null),
        Bindable(false),
        Browsable(false),
        Description("The command string to use in the search field.")]
        public string SearchCommand
        {
            get => mSearchCommand;
            set => mSearchCommand = value;
        }

        /// <summary>
        /// A control that is currently attached to the button drop down control. 
        /// </summary>
        /// <remarks>
        /// A control that is currently attached to the button drop down control.
        /// </remarks>
        [DefaultValue(null),
        Bindable(false),
        Browsable(false),
        Category("AF"),
        Description("A control that is currently attached to the button drop down control.")]
        public Control AttachedControl
        {
            // Assigning does not move anything; the control is placed on the next location, size
            // or visibility change through UpdateAttachedControlLocation.
            get => mAttachedControl;
            set => mAttachedControl = value;
        }

        /// <summary>
        /// If true a 3D button is drawn, otherwise a flat button is drawn.
        /// </summary>
        /// <remarks>
        /// If true a 3D button is drawn, otherwise a flat button is drawn.
        /// </remarks>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("If true a 3D button is drawn, otherwise a flat button is drawn.")]
        public bool Draw3DButton
        {
            get => mDraw3DButton;
            set
            {
                // Requests a repaint so the 3D or flat look changes at once. OnLoad also drops the
                // border when this is already true at load time.
                mDraw3DButton = value;
                SafeInvalidate();
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Delete acts only when there is an attached control or this is a remove button, and
            // Space only while enabled. Both issue a forced mouse-up click and return true so the
            // key goes no further. Key preprocessing calls ProcessCmdKey before ProcessDialogKey,
            // so an enabled control handles Space here.
            if (keyData == Keys.Delete && ((AttachedControl != null) || mIsDeleteButton))
            {
                IssueButtonClick(true, true, mIsDeleteButton);
                return true;
            }
            else if (keyData == Keys.Space && Enabled)
            {
                IssueButtonClick(true, true, mIsDeleteButton);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Gets or sets the flag to use the remove icon.
        /// </summary>
        /// <remarks>
        /// Gets or sets the flag to use the remove icon.
        /// </remarks>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("Gets or sets the flag to use the remove icon.")]
        public bool UseRemoveIcon
        {
            // Takes top priority in GetImageIndex. It also limits mouse clicks to releases over
            // the icon (PressButton) and stops OnMouseDown from clicking. Setting it does not
            // repaint by itself.
            get => mUseRemoveIcon;
            set => mUseRemoveIcon = value;
        }

        /// <summary>
        /// Gets or sets the flag to hide the icon.
        /// </summary>
        /// <remarks>
        /// Gets or sets the flag to hide the icon.
        /// </remarks>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("Gets or sets the flag to hide the icon.")]
        public bool HideIcon
        {
            // Skips drawing both the user image and the glyph in DrawButton, and leaves both out
            // of CombinedPreferredSize.
            get => mHideIcon;
            set => mHideIcon = value;
        }

        /// <summary>
        /// Gets or sets the flag indicating the control should act like a label and not a button.
        /// </summary>
        /// <remarks>
        /// Gets or sets the flag indicating the control should act like a label and not a button.
        /// </remarks>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("Gets or sets the flag indicating the control should act like a label and not a button.")]
        public bool ActAsALabel
        {
            // While set, IssueButtonClick ignores every click except remove-button delete clicks,
            // and OnPaint draws only the text.
            get => mActAsALabel;
            set => mActAsALabel = value;
        }

        /// <summary>
        /// Gets or sets the flag to use the settings icon with the dropdown glyph.
        /// </summary>
        /// <remarks>
        /// Gets or sets the flag to use the settings icon with the dropdown glyph.
        /// </remarks>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("Gets or sets the flag to use the settings icon with the dropdown glyph.")]
        public bool UseSettingsIconWithDropdown
        {
            get => mUseSettingsIconWithDropdown;
            set => mUseSettingsIconWithDropdown = value;
        }

        /// <summary>
        /// Gets or sets the flag to use the settings icon.
        /// </summary>
        /// <remarks>
        /// Gets or sets the flag to use the settings icon.
        /// </remarks>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("Gets or sets the flag to use the settings icon.")]
        public bool UseSettingsIcon
        {
            get => mUseSettingsIcon;
            set => mUseSettingsIcon = value;
        }

        /// <summary>
        /// Gets or sets the flag to use the option arrows.
        /// </summary>
        /// <remarks>
        /// Gets or sets the flag to use the option arrows.
        /// </remarks>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("Gets or sets the flag to use the option arrows.")]
        public bool UseOptionArrows
        {
            get => mUseOptionArrows;
            set => mUseOptionArrows = value;
        }

        /// <summary>
        /// Indicates if the control is use the open/close bitmap images for the button.
        /// </summary>
        /// <remarks>
        /// Indicates if the control is use the open/close bitmap images for the button.
        /// </remarks>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("Indicates if the control is use the open/close bitmap images for the button.")]
        public bool UseOpenCloseImages
        {
            // Switches GetImageIndex to the open/close frames and makes a passing click flip
            // Opened instead of showing the menu.
            get => mUseOpenCloseImages;
            set
            {
                mUseOpenCloseImages = value;
                SafeInvalidate();
            }
        }

        /// <summary>
        /// Gets or sets the flag indicating the button should behave as a open and close toggle button.
        /// </summary>
        /// <remarks>
        /// Gets or sets the flag indicating the button should behave as a open and close toggle button.
        /// </remarks>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("Gets or sets the flag indicating the button should behave as a open and close toggle button.")]
        public bool ToggleOpenClose
        {
            // Makes a left press open the drop-down when not already opened. After the menu
            // closes, Opened is cleared through ResetOpened.
            get => mToggleOpenClose;
            set => mToggleOpenClose = value;
        }

        /// <summary>
        /// Gets or sets the flag indicating the double down arrow image should be used instead of the default.
        /// </summary>
        /// <remarks>
        /// Gets or sets the flag indicating the double down arrow image should be used instead of the default.
        /// </remarks>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("Gets or sets the flag indicating the double down arrow image should be used instead of the default.")]
        public bool UseDoubleDownArrow
        {
            get => mUseDoubleDownArrow;
            set => mUseDoubleDownArrow = value;
        }

        /// <summary>
        /// Gets or sets the flag indicating the context menu is displayed when the mouse hovers over the button.
        /// </summary>
        /// <remarks>
        /// Gets or sets the flag indicating the context menu is displayed when the mouse hovers over the button.
        /// </remarks>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("Gets or sets the flag indicating the context menu is displayed when the mouse hovers over the button.")]
        public bool OpenDropDownOnMouseHover
        {
            // Checked in OnMouseEnter, which then issues a forced mouse-up click just as a real
            // click would.
            get => mOpenDropDownOnMouseHover;
            set => mOpenDropDownOnMouseHover = value;
        }

        /// <summary>
        /// Indicates if the control is opened. Only valid if UseOpenCloseImages is set.
        /// </summary>
        /// <remarks>
        /// Indicates if the control is opened. Only valid if UseOpenCloseImages is set.
        /// </remarks>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("Indicates if the control is opened. Only valid if UseOpenCloseImages is set.")]
        public bool Opened
        {
            // Read by GetImageIndex for the open/close and option-arrow frames, and by the
            // accessible object's Checked state. Setting it requests a repaint.
            get => mOpened;
            set
            {
                mOpened = value;
                SafeInvalidate();
            }
        }

        /// <summary>
        /// The context menu to use when the drop down is pressed. 
        /// </summary>
        /// <remarks>
        /// The context menu to use when the drop down is pressed.
        /// </remarks>
        [DefaultValue(null),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("The context menu to use when the drop down is pressed.")]
        public ContextMenuStrip DropDownContextMenuStrip
        {
            get => mDropDownContextMenuStrip;
            set
            {
                // Returning early on the same strip avoids subscribing the Opened and Closed
                // handlers twice.
                if (object.Equals(mDropDownContextMenuStrip, value))
                {
                    return;
                }

                if (mDropDownContextMenuStrip != null)
                {
                    // Detaches from the old strip so it no longer changes Pressed or Opened on
                    // this control.
                    DropDownContextMenuStrip.Opened -= DropDownContextMenuStrip_Opened;
                    DropDownContextMenuStrip.Closed -= DropDownContextMenuStrip_Closed;
                }

                mDropDownContextMenuStrip = value;
                if (mDropDownContextMenuStrip != null)
                {
                    DropDownContextMenuStrip.Opened += DropDownContextMenuStrip_Opened;
                    DropDownContextMenuStrip.Closed += DropDownContextMenuStrip_Closed;
                }
            }
        }

        /// <summary>
        /// The string to display in the tooltip of the control. 
        /// </summary>
        /// <remarks>
        /// The string to display in the tooltip of the control.
        /// </remarks>
        [DefaultValue(true),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("The string to display in the tooltip of the control.")]
        public bool DisableInternalToolTip
        {
            // Switches the shared tool tip on or off at once. This includes the remove-button tool
            // tip set in GetDeleteButton, since it belongs to the same ToolTip.
            get => mDisableInternalToolTip;
            set
            {
                mDisableInternalToolTip = value;
                if (value)
                {
                    toolTip.Active = false;
                }
                else
                {
                    toolTip.Active = true;
                }
            }
        }
        #endregion

        #region Drop Down Helpers

        protected Point DropDownLocation
        {
            get => mDropDownLocation;
            // A non-empty point schedules the post-process event, and ExecutePostProcessEvent then
            // shows the menu there. Because Point.Empty is (0,0), a request for that exact point
            // counts as no request.
            set
            {
                mDropDownLocation = value;
                if (!value.IsEmpty)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Clears the pending location before showing, so a repeated call does not show the menu
        /// twice. Assigning an empty point through the property does not schedule the event again.
        /// </summary>
        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();
            if (DropDownLocation.IsEmpty == false)
            {
                Point location = DropDownLocation;
                DropDownLocation = new System.Drawing.Point();
                ShowTheDropDown(location, false);
            }
        }

        /// <summary>
        /// True only while a strip is assigned and currently shown. Active, Pressed and the pushed
        /// look all depend on it.
        /// </summary>
        protected bool DropDownVisible
        {
            get => DropDownContextMenuStrip != null && DropDownContextMenuStrip.Visible;
        }

        public event EventHandler<EventArgs> BeforeMenuShown;
        /// <summary>
        /// Exceptions thrown by handlers are swallowed, so a failing handler cannot stop the menu
        /// from showing.
        /// </summary>
        protected virtual void OnBeforeMenuShown(EventArgs e)
        {
            try
            {
                if (BeforeMenuShown != null)
                {
                    BeforeMenuShown(this, e);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Does nothing in design mode, before the handle exists, or with no strip. The point is
        /// taken in the parent's client coordinates and turned into screen coordinates. An empty
        /// strip first gets its Opening handlers run so they can fill it on demand. If it is still
        /// empty after BeforeMenuShown, nothing is shown.
        /// </summary>
        private void ShowTheDropDown(Point point, bool immediatelyHide)
        {
            if (IsDesignMode(this))
                return;
            if (!IsHandleCreated)
                return;
            if (DropDownContextMenuStrip == null)
                return;

            if (Parent != null)
            {
                point = Parent.PointToScreen(point);
            }

            if (DropDownContextMenuStrip.Items.Count <= 0)
                CallOnOpening(DropDownContextMenuStrip);

            OnBeforeMenuShown(EventArgs.Empty);
            if (DropDownContextMenuStrip.Items.Count <= 0)
                return;

            DropDownContextMenuStrip.Show(point, ToolStripDropDownDirection);
            // With immediatelyHide the menu is shown and at once hidden again; the callers shown
            // here always pass false.
            if (immediatelyHide)
            {
                if (DropDownContextMenuStrip.Visible)
                    DropDownContextMenuStrip.Hide();
            }
        }

        /// <summary>
        /// Calls the strip's protected Opening method by reflection with a fresh CancelEventArgs.
        /// Any Cancel a handler sets is ignored, and exceptions, including those from the handlers,
        /// are swallowed. A null strip returns at once.
        /// </summary>
        public void CallOnOpening(ContextMenuStrip strip)
        {
            if (strip == null)
                return;
            try
            {
                MethodInfo mi = strip.GetType().GetMethod(kOnOpening, BindingFlags.NonPublic | BindingFlags.Instance);
                if (mi != null)
                {
                    System.ComponentModel.CancelEventArgs cea = new System.ComponentModel.CancelEventArgs();
                    object[] p = new object[] { cea };
                    mi.Invoke(strip, p);
                }
            }
            catch (Exception)
            {
            }
        }

        private void ShowDropDown(Point point)
        {
            ShowDropDown(point, false);
        }

        private void ShowDropDown(Point point, bool immediatelyHide)
        {
            ShowTheDropDown(point, immediatelyHide);
        }

        /// <summary>
        /// Setting true schedules the post-process event, where HandlePostProcessEvent clears
        /// Opened. This delays the reset until after the menu's Closed event has finished.
        /// </summary>
        protected bool ResetOpened
        {
            set
            {
                mResetOpened = value;
                if (value == true)
                {
                    SetPostProcessEvent();
                }
            }
            get => mResetOpened;
        }

        /// <summary>
        /// Clears the flag before clearing Opened; assigning false does not schedule another
        /// post-process event, so this runs once per request.
        /// </summary>
        protected override void HandlePostProcessEvent()
        {
            base.HandlePostProcessEvent();
            if (ResetOpened)
            {
                ResetOpened = false;
                Opened = false;
                SafeInvalidate();
            }
        }

        /// <summary>
        /// Returns true as soon as one non-null item reports Visible. An empty or null strip gives
        /// false.
        /// </summary>
        private bool ContainsVisibleItems(ContextMenuStrip strip)
        {
            if (strip == null)
                return false;
            if (strip.Items.Count <= 0)
                return false;
            foreach (ToolStripItem tsi in strip.Items)
            {
                if (tsi != null)
                {
                    if (tsi.Visible)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Marks the button as pressed while its menu is up. A strip whose items are all hidden is
        /// closed at once, and the return skips the repaint, since hiding it raises Closed, which
        /// clears Pressed.
        /// </summary>
        private void DropDownContextMenuStrip_Opened(object sender, EventArgs e)
        {
            Pressed = true;
            ContextMenuStrip strip = sender as ContextMenuStrip;
            try
            {
                if (strip != null)
                {
                    if (!ContainsVisibleItems(sender as ContextMenuStrip))
                    {
                        strip.Hide();
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }
            SafeInvalidate();
        }

        private void DropDownContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Releases the pushed look. For toggle buttons it also schedules Opened to be cleared
            // so the open glyph reverts.
            Pressed = false;
            if (ToggleOpenClose)
            {
                ResetOpened = true;
            }
            SafeInvalidate();
        }
        #endregion

        #region Image Properties
        /// <summary>
        /// Additional image to display in the button. 
        /// </summary>
        /// <remarks>
        /// Additional image to display in the button.
        /// </remarks>
        [DefaultValue(null),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("Additional image to display in the button.")]
        public Image Image
        {
            get => mImage;
            set
            {
                // Called before mImage is replaced so UpdateImageList can compare the new image
                // with the old one and drop the old list when they differ.
                UpdateImageList(value);
                mImage = value;
                SafeInvalidate();
            }
        }

        /// <summary>
        /// If set then only the passed Image property will be painted. 
        /// </summary>
        /// <remarks>
        /// If set then only the passed Image property will be painted.
        /// </remarks>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("If set then only the passed Image property will be painted.")]
        public bool OnlyDisplayPassedImage
        {
            // Reads false whenever no Image is set, even if the flag was set, so the glyph is
            // never hidden with nothing to show in its place.
            get => mImage != null && mOnlyDisplayPassedImage;
            set
            {
                mOnlyDisplayPassedImage = value;
                SafeInvalidate(true);
            }
        }

        protected ImageList UserImageList
        {
            get => mUserImageList;
            set => mUserImageList = value;
        }

        /// <summary>
        /// Rebuilds the list only when the image differs from mImage. ImageSize is set to the
        /// image's full size, so AddStrip yields exactly one image, and ImageList rejects sizes
        /// above 256 pixels. A null image leaves no list. The transparent color is copied on every
        /// call.
        /// </summary>
        protected void UpdateImageList(Image image)
        {
            if ((image != mImage) && (mUserImageList != null))
            {
                mUserImageList.Dispose();
                mUserImageList = null;
            }

            if (image != null)
            {
                if (mUserImageList == null)
                {
                    mUserImageList = new ImageList();
                    mUserImageList.ColorDepth = ColorDepth.Depth8Bit;
                    mUserImageList.ImageSize = image.Size;
                    mUserImageList.Images.AddStrip(image);
                }
            }
            if (mUserImageList != null)
            {
                mUserImageList.TransparentColor = mTransparentColor;
            }
            SafeInvalidate();
        }

        /// <summary>
        /// The transparent color of the image. 
        /// </summary>
        /// <remarks>
        /// The transparent color of the image.
        /// </remarks>
        [Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("The transparent color of the image.")]
        public Color TransparentColor
        {
            get => mTransparentColor;
            // Passing the current Image means UpdateImageList keeps the existing list and only
            // updates its transparent color.
            set
            {
                mTransparentColor = value;
                UpdateImageList(Image);
            }
        }

        /// <summary>
        /// The context menu to use when the drop down is pressed. 
        /// </summary>
        /// <remarks>
        /// The context menu to use when the drop down is pressed.
        /// </remarks>
        [DefaultValue(ToolStripDropDownDirection.BelowLeft),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("The context menu to use when the drop down is pressed.")]
        public ToolStripDropDownDirection ToolStripDropDownDirection
        {
            get => mToolStripDropDownDirection;
            set => mToolStripDropDownDirection = value;
        }
        #endregion

        #region Button Properties
        /// <summary>
        /// The text to display in the button. 
        /// </summary>
        /// <remarks>
        /// The text to display in the button.
        /// </remarks>
        [DefaultValue(null),
        Bindable(true),
        Browsable(true),
        Category("AF"),
        Description("The text to display in the button."),
        Localizable(true)]
        public string ButtonText
        {
            // Never returns null; an unset or null value reads as an empty string.
            get
            {
                if (mText == null)
                {
                    return string.Empty;
                }
                else
                {
                    return mText;
                }
            }
            set
            {
                mText = value;
                // Clears the cached colon form so ModifiedText formats the new text on its next
                // read.
                mModifiedText = null;
                SafeInvalidate();
            }
        }

        protected string ModifiedText
        {
            // Returns the cached text when one exists. When AppendColonToText is set and
            // ButtonText is not empty, it formats ButtonText with the format string taken from the
            // non-translatable resources and caches the result. Every other case returns
            // ButtonText unchanged.
            get
            {
                if (!string.IsNullOrEmpty(mModifiedText))
                {
                    return mModifiedText;
                }

                if (AppendColonToText)
                {
                    if (!string.IsNullOrEmpty(ButtonText))
                    {
                        if (string.IsNullOrEmpty(mModifiedText))
                        {
                            mModifiedText = string.Format(Properties.NonTranslatable.FMT_LabelColon, ButtonText);
                        }
                        else
                        {
                            return ButtonText;
                        }
                    }
                    else
                    {
                        return ButtonText;
                    }
                }
                else
                {
                    return ButtonText;
                }
                return mModifiedText;
            }
        }

        /// <summary>
        /// Gets the current drop down action. 
        /// </summary>
        /// <remarks>
        /// Gets the current drop down action.
        /// </remarks>
        [DefaultValue(null),
        Bindable(false),
        Browsable(false),
        Category("AF"),
        Description("Gets the current drop down action.")]
        public string Action
        {
            // Reads the edited object string from a grid control or the search string from an
            // advanced-search control. The grid interface is checked first, and any other attached
            // control, or none, gives an empty string.
            get
            {
                string action = string.Empty;
                if (AttachedControl is IGridControl)
                {
                    IGridControl ump = AttachedControl as IGridControl;
                    if (ump != null)
                    {
                        action = ump.EditedObjectString;
                    }
                }
                else if (AttachedControl is IAdvancedSearchControl)
                {
                    IAdvancedSearchControl phrase = AttachedControl as IAdvancedSearchControl;
                    if (phrase != null)
                    {
                        action = phrase.SearchString;
                    }
                }
                return action;
            }
        }

        protected void IssueButtonClick(bool mouseUpEvent)
        {
            IssueButtonClick(mouseUpEvent, false);
        }

        protected void IssueButtonClick(bool mouseUpEvent, bool force)
        {
            IssueButtonClick(mouseUpEvent, force, false);
        }

        /// <summary>
        /// Non-forced calls continue only for a mouse-up with no menu, or a mouse-down with a menu
        /// and no open/close images. So a menu opens on press and a plain click fires on release.
        /// Forced calls skip these gates. After BeforeButtonClicked, a forced or mouse-up call with
        /// open/close images flips Opened; otherwise any menu is shown. ButtonClicked is then
        /// raised.
        /// </summary>
        protected void IssueButtonClick(bool mouseUpEvent, bool force, bool deleteButtonClick)
        {
            if (ActAsALabel && !deleteButtonClick)
            {
                return;
            }

            if (!force && mouseUpEvent && DropDownContextMenuStrip != null)
            {
                return;
            }

            if (!force && !UseOpenCloseImages && !mouseUpEvent && DropDownContextMenuStrip == null)
            {
                return;
            }

            if (!force && UseOpenCloseImages == true && !mouseUpEvent)
            {
                return;
            }

            BeforeButtonClickedEventArgs be = new BeforeButtonClickedEventArgs();
            OnBeforeButtonClicked(be);
            if (be.Cancel)
            {
                return;
            }

            if ((force || mouseUpEvent) && UseOpenCloseImages == true)
            {
                Opened = !Opened;
            }
            else if (DropDownContextMenuStrip != null)
            {
                Rectangle rect = new Rectangle(this.Left, Top, Width, Height);
                // The bottom-right corner in parent coordinates; with the default BelowLeft
                // direction the menu opens down and to the left of it.
                Point point = new Point(Right, Bottom);
                ShowDropDown(point);
            }

            OnButtonClicked(EventArgs.Empty);
        }

        private void button_Click(object sender, EventArgs e)
        {
            IssueButtonClick(true);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            InvalidateAll();
        }

        /// <summary>
        /// Return and Space issue a forced non-mouse-up click and are always consumed, even if
        /// BeforeButtonClicked cancels. For toggle buttons, Opened then mirrors whether the menu is
        /// now visible. Other keys go to the base class.
        /// </summary>
        [System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.LinkDemand, Window = System.Security.Permissions.UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            bool result = false;
            if (keyData == Keys.Return || keyData == Keys.Space)
            {
                result = true;
                IssueButtonClick(false, true);
                if (ToggleOpenClose)
                {
                    Opened = DropDownVisible;
                }
            }

            if (!result)
            {
                result = base.ProcessDialogKey(keyData);
            }
            return result;
        }

        /// <summary>
        /// Plain flag with no repaint; callers request one after changing it. It is true while the
        /// left button is down or the menu is showing.
        /// </summary>
        protected bool Pressed
        {
            get => mPressed;
            set => mPressed = value;
        }

        protected bool Active
        {
            // Reports true while the menu is shown whatever the field holds, so the highlight
            // stays as long as the drop-down is open.
            get
            {
                if (DropDownVisible)
                {
                    return true;
                }
                return mActive;
            }

            set => mActive = value;
        }

        internal void SetFocusAndMakeActive()
        {
            Focus();
            Active = true;
        }

        [Bindable(false),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool OverButton
        {
            get => mOverButton;
            set => mOverButton = value;
        }

        /// <summary>
        /// Updates OverButton from a client-coordinate hit test and returns the new value.
        /// </summary>
        private bool CheckOverButton(Point point)
        {
            OverButton = ClientRectangle.Contains(point);
            return OverButton;
        }

        /// <summary>
        /// Only buttons with the remove icon update BitmapActive, by hit-testing the user image
        /// rectangle when one exists and otherwise the glyph rectangle. The return value is the
        /// unchanged OverButton.
        /// </summary>
        private bool CheckOverImage(Point point)
        {
             int imageIndex = GetImageIndex();

            if (UseRemoveIcon)
            {
                Rectangle imageRect = GetTheImageRectangle(ClientRectangle);
                BitmapActive = imageRect.Contains(point);
            }
            return OverButton;
        }

        protected bool BitmapActive
        {
            get => mBitmapActive;
            set => mBitmapActive = value;
        }

        /// <summary>
        /// Hit-tests first so BitmapActive is current for the branches below. Only the left button
        /// sets Pressed. A toggle button that is not opened gets a forced click, and Opened then
        /// follows menu visibility. Otherwise an active button without the remove icon issues a
        /// mouse-down click, which passes the gates only when a menu is assigned.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Point point = new Point(e.X, e.Y);
            CheckOverButton(point);
            CheckOverImage(point);
            Pressed = e.Button == MouseButtons.Left;
            if (Pressed == true)
            {
                if (ToggleOpenClose)
                {
                    if (!Opened)
                    {
                        IssueButtonClick(false, true);
                    }
                    Opened = DropDownVisible;
                }
                else if (Active && !UseRemoveIcon)
                    IssueButtonClick(false);
            }
            SafeInvalidate();
        }

        /// <summary>
        /// OverButton stays true only while the button is pressed and the pointer is inside, so the
        /// pushed look follows the pointer during a drag. The tool tip is rechecked on every move.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point point = new Point(e.X, e.Y);
            CheckOverImage(point);
            OverButton = (Pressed && CheckOverButton(point));
            CheckTooltip();
            SafeInvalidate();
        }

        /// <summary>
        /// Simulates a press for the accessible default action. It saves OverButton, Pressed and
        /// Active, and restores OverButton and Active in the finally block, while Pressed is left
        /// as the branch set it. Remove-icon buttons click only when BitmapActive is already true.
        /// </summary>
        protected void DoPress()
        {
            bool lastOverButton = OverButton;
            bool lastPressed = Pressed;
            bool lastActive = Active;
            try
            {
                OverButton = true;
                Pressed = DropDownVisible;
                Active = true;
                bool clickActive = Active;
                if (UseRemoveIcon)
                {
                    if (BitmapActive == false)
                    {
                        clickActive = false;
                    }
                }

                // Mimic So we can tell if false is really mouse clicks or not
                if (ToggleOpenClose)
                {
                    if (!Opened)
                    {
                        IssueButtonClick(false, true);
                    }
                    Opened = DropDownVisible;
                    if (!DropDownVisible)
                    {
                        Pressed = false;
                    }
                }
                else if (clickActive)
                {
                    // Issuing a mouse-down click and then a mouse-up click means at most one
                    // passes the gates. With a menu and no open/close images the first shows it
                    // and the second stops at the menu check. With no menu, only the second goes
                    // through.
                    IssueButtonClick(false);
                    IssueButtonClick(true);
                    Pressed = false;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                OverButton = lastOverButton;
                Active = lastActive;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Point point = new Point(e.X, e.Y);
            Pressed = e.Button == MouseButtons.Left;
            // Active is recomputed from the release point, so releasing outside the button cancels
            // the click.
            Active = ClientRectangle.Contains(point);
            PressButton();
        }

        protected void PressButton()
        {
            // Needs an active, left-pressed, non-toggle button. Remove-icon buttons must also be
            // released over the icon, and that click is forced so an assigned menu cannot block it
            // at the mouse-up gate. Toggle buttons have already acted on mouse down.
            if (Active && (!UseRemoveIcon || BitmapActive) && Pressed && !ToggleOpenClose)
            {
                IssueButtonClick(true, (UseRemoveIcon && BitmapActive));
            }

            SafeInvalidate();
            if (!DropDownVisible)
            {
                // Pressed stays set while the menu is showing so the pushed look lasts as long as
                // the drop-down.
                Pressed = false;
            }
            OverButton = false;
        }

        protected override void OnLostFocus(System.EventArgs e)
        {
            base.OnLostFocus(e);
            // Clears every visual state flag so no highlight is left behind after focus moves
            // away.
            Active = false;
            BitmapActive = false;
            Pressed = false;
            OverButton = false;
            SafeInvalidate();
        }

        private bool DropDownDueToHover
        {
            get => mDropDownDueToHover;
            set => mDropDownDueToHover = value;
        }
        bool mDropDownDueToHover = false;

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Entering by keyboard or mouse gives the hover highlight, matching OnMouseEnter.
            Active = true;
            SafeInvalidate();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Active = false;
            BitmapActive = false;
            Pressed = false;
            OverButton = false;
            SafeInvalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            Active = true;
            // Hover opening issues a forced mouse-up click, so with open/close images it flips
            // Opened instead of showing the menu. BeforeButtonClicked can still cancel it.
            if (OpenDropDownOnMouseHover)
            {
                DropDownDueToHover = true;
                IssueButtonClick(true, true);
            }
            SafeInvalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // The Active getter still reports true while the menu is visible, so the highlight
            // stays after the pointer leaves for the menu.
            Active = false;
            BitmapActive = false;
            SafeInvalidate();
        }

        #endregion

        #region Drawing

        bool mBitmapActive = false;

        private static Point GetCenterLocation(Rectangle rect, Size size)
        {
            return DrawingHelper.GetCenterLocation(rect, size);
        }

        /// <summary>
        /// Returns an empty rectangle with no text. Otherwise the text starts one pixel right of
        /// the user image, at x 1 when there is none, plus 2 for a 3D button without a user image.
        /// Its width is the rectangle width minus the glyph and user image widths. For example,
        /// width 100 with a 16-pixel glyph and no user image gives left 1 and width 84.
        /// </summary>
        private Rectangle GetTextRectangle(Graphics g, Rectangle rect)
        {
            if ((g == null) || string.IsNullOrEmpty(ButtonText))
            {
                return new Rectangle(0, 0, 0, 0);
            }

            Rectangle imageRect = GetInternalImageRectangle(rect);
            Size textSize = TextRenderer.MeasureText(g, ButtonText, Font);
            Point textLocation = GetCenterLocation(rect, textSize);

            Rectangle userImageRect = GetImageRectangle(rect);
            int left = userImageRect.Right + 1;
            
            if (Draw3DButton && userImageRect.Width <= 0)
            {
                left += kPreferredBorderWidth / 2;
            }

            Point point = new Point(left, textLocation.Y);
            int width = rect.Width - imageRect.Width - userImageRect.Width;
            Rectangle textRect = new Rectangle(point, new Size(width, textSize.Height));
            // Check tooltip
            if (!DisableInternalToolTip && !IsDesignMode(this))
            {
                // The tool tip is refreshed only when the measured text is wider than the room
                // left for it.
                if (((textSize.Width > textRect.Width)))
                {
                    CheckTooltip();
                }
            }
            return textRect;
        }

        /// <summary>
        /// Does nothing while the tool tip is disabled or in design mode. Otherwise it shows
        /// ButtonText, or the remove tooltip resource while the pointer is over the remove icon.
        /// The text is reset only when it differs ignoring case, so repeated mouse moves do not
        /// reassign it.
        /// </summary>
        private void CheckTooltip()
        {
            if (DisableInternalToolTip)
                return;
            if (IsDesignMode(this))
                return;
            toolTip.Active = true;
            string curr = toolTip.GetToolTip(this);
            if (!DisableInternalToolTip && !BitmapActive && !string.Equals(curr, ButtonText, StringComparison.CurrentCultureIgnoreCase))
            {
                toolTip.SetToolTip(this, ButtonText);
            }
            else if (BitmapActive && !string.Equals(curr, Properties.Resources.TT_AS_Remove, StringComparison.CurrentCultureIgnoreCase))
            {
                toolTip.SetToolTip(this, Properties.Resources.TT_AS_Remove);
            }
        }

        /// <summary>
        /// Prefers the user image rectangle when a user image list exists, otherwise the glyph
        /// rectangle; CheckOverImage uses this for its hit test.
        /// </summary>
        private Rectangle GetTheImageRectangle(Rectangle rect)
        {
            if (mUserImageList != null)
            {
                return GetImageRectangle(rect);
            }
            else
            {
                return GetInternalImageRectangle(rect);
            }
        }

        /// <summary>
        /// Empty with no user image list. The image is scaled, its left edge comes from
        /// GetCenterLocation when there is no text and is 2 when there is, and 3D buttons move it 2
        /// pixels further right. For example, with text and Draw3DButton the left edge is 4.
        /// </summary>
        private Rectangle GetImageRectangle(Rectangle rect)
        {
            if (mUserImageList == null)
            {
                return (new Rectangle(0, 0, 0, 0));
            }

            Size desiredSize = AFOperations.ScaleSize(mUserImageList.ImageSize);
            Point center = GetCenterLocation(rect, desiredSize);
            int left = center.X;

            if (!string.IsNullOrEmpty(ButtonText))
            {
                left = kPreferredSpacing;
            }
            if (Draw3DButton)
            {
                left += kPreferredBorderWidth / 2;
            }
            return (new Rectangle((new Point(left, center.Y)), desiredSize));
        }

        /// <summary>
        /// Empty with no glyph list or when only the passed image is shown. With text or an Image
        /// set, the glyph is right-aligned: for example, rect.Right 72 with a 16-pixel glyph gives
        /// left 54, or 52 on a 3D button. Otherwise its horizontal position comes from
        /// GetCenterLocation.
        /// </summary>
        private Rectangle GetInternalImageRectangle(Rectangle rect)
        {
            if (mImageList == null || OnlyDisplayPassedImage)
            {
                return (new Rectangle(0, 0, 0, 0));
            }

            Size desiredSize = AFOperations.ScaleSize(mImageList.ImageSize);
            Point center = GetCenterLocation(rect, desiredSize);
            if (!string.IsNullOrEmpty(ButtonText) || (mImage != null))
            {
                center = new Point(rect.Right - (desiredSize.Width + kPreferredSpacing), center.Y);
            }
            int left = center.X;

            if (Draw3DButton)
            {
                left -= kPreferredBorderWidth / 2;
            }
            return (new Rectangle((new Point(left, center.Y)), desiredSize));
        }

        /// <summary>
        /// Draws the pushed state only when pressed over the button or while the menu is shown, and
        /// flat otherwise. Hot is added when active. The rectangle is returned unchanged so callers
        /// keep their layout.
        /// </summary>
        private Rectangle DrawThe3DButton(Graphics g, Rectangle rect, bool active, bool overButton)
        {
            ButtonState state = ButtonState.Pushed;
            if (!(Pressed && overButton) && !DropDownVisible)
            {
                state = ButtonState.Flat;
            }

            PushButtonState translatedState = DrawingHelper.ConvertButtonState(state, active || ContainsFocus);
            if (active == true)
            {
                translatedState = translatedState | PushButtonState.Hot;
            }

            TextFormatFlags textRenderFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis;
            ButtonRenderer.DrawButton(g, rect, string.Empty, Font, textRenderFlags, ContainsFocus, translatedState);

            return (rect);
        }

        /// <summary>
        /// Set on remove buttons created by GetDeleteButton. It makes DrawButton paint the whole
        /// rectangle as a hot 3D button when active, and removes the small highlight behind the
        /// icon.
        /// </summary>
        protected bool DrawFullButtonHighlight
        {
            get => mDrawFullButtonHighlight;
            set => mDrawFullButtonHighlight = value;
        }
        bool mDrawFullButtonHighlight = false;

        /// <summary>
        /// Draws the glyph at its internal rectangle, dimmed when disabled. An out-of-range index
        /// draws nothing. While a remove icon is hovered without the full highlight, a small 3D
        /// button is painted behind it first.
        /// </summary>
        private Rectangle DrawButtonImage(Graphics g, int imageIndex, Rectangle rect)
        {
            if (mImageList == null)
            {
                return (new Rectangle(0, 0, 0, 0));
            }

            Rectangle imageRecf = GetInternalImageRectangle(rect);
            if (imageIndex >= 0 && imageIndex < mImageList.Images.Count)
            {
                if (Enabled)
                {
                    if (UseRemoveIcon && BitmapActive && !DrawFullButtonHighlight)
                    {
                        DrawThe3DButton(g, imageRecf, BitmapActive, BitmapActive);
                    }
                    g.DrawImage(AFOperations.ResizeImage(mImageList.Images[imageIndex], 0.0, 0.0, false), imageRecf.Location);
                }
                else
                {
                    ControlPaint.DrawImageDisabled(g, AFOperations.ResizeImage(mImageList.Images[imageIndex], 0.0, 0.0, false), imageRecf.Location.X, imageRecf.Location.Y, SystemColors.Control);
                }
            }
            return (imageRecf);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A 3D button supplies its own edge, so the control border is dropped when it is
            // already set at load time.
            if (Draw3DButton)
            {
                BorderStyle = BorderStyle.None;
            }
        }

        /// <summary>
        /// Computes the image and text rectangles first, then paints the background, user image,
        /// text, glyph and focus rectangle, in that order. The background is either the full
        /// highlight, a 3D button, or a flat fill with an outline while active. Remove-icon buttons
        /// skip the flat fill but keep the outline.
        /// </summary>
        internal void DrawButton(Graphics g, Rectangle rect)
        {
            Rectangle imageRect = GetImageRectangle(rect);
            Rectangle textRect = GetTextRectangle(g, rect);
            bool alreadyHighlighted = false;

            // Hovering the remove icon counts as active for the full highlight, even when Active
            // itself is false.
            bool active = mBitmapActive || Active;
            if (DrawFullButtonHighlight && active)
            {
                alreadyHighlighted = true;
                DrawThe3DButton(g, rect, true, true);
            }
            if (Draw3DButton && !DrawFullButtonHighlight)
            {
                rect = DrawThe3DButton(g, rect, Active, mOverButton);
            }
            else
            {
                if (Active && !Draw3DButton)
                {
                    if (!UseRemoveIcon)
                    {
                        // A flat button uses the inactive caption gradient for hover and the
                        // active caption gradient while pressed over it or while the menu is
                        // shown.
                        if (!(Pressed && mOverButton) && !DropDownVisible)
                        {

                            g.FillRectangle(SystemBrushes.GradientInactiveCaption, rect);
                        }
                        else
                        {
                            g.FillRectangle(SystemBrushes.GradientActiveCaption, rect);
                        }
                    }
                    if (alreadyHighlighted == false)
                    {
                        Pen pen = null;
                        try
                        {
                            pen = new Pen(ForeColor);
                            if (Enabled == false)
                            {
                                pen.Color = SystemColors.InactiveBorder;
                            }
                            // One is taken off width and height because DrawRectangle covers one
                            // pixel beyond the given size.
                            g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                        }
                        finally
                        {
                            if (pen != null)
                            {
                                pen.Dispose();
                                pen = null;
                            }
                        }
                    }
                }
            }

            bool validUserImage = false;
            if (!HideIcon)
            {
                if (mUserImageList != null)
                {
                    if (mUserImageList.Images.Count > 0)
                    {
                        validUserImage = true;
                        if (Enabled)
                        {
                            g.DrawImage(AFOperations.ResizeImage(mUserImageList.Images[0], 0.0, 0.0, false), imageRect.Location);
                        }
                        else
                        {
                            ControlPaint.DrawImageDisabled(g, AFOperations.ResizeImage(mUserImageList.Images[0], 0.0, 0.0, false), imageRect.Location.X, imageRect.Location.Y, SystemColors.Control);
                        }
                    }
                }
            }
            // Text is centered horizontally only when a user image was actually drawn.
            textRect = DrawLabel(g, textRect, validUserImage);
            if (!HideIcon)
            {
                if (mImageList != null && !OnlyDisplayPassedImage)
                {
                    int imageIndex = GetImageIndex();

                    DrawButtonImage(g, imageIndex, rect);
                }
            }
            if (!Draw3DButton && !alreadyHighlighted)
            {
                if (ContainsFocus)
                {
                    // Shrinks by one pixel so the focus rectangle falls inside the outline.
                    rect.Inflate(-1, -1);
                    ControlPaint.DrawFocusRectangle(g, rect);
                }
            }
        }

        /// <summary>
        /// Draws ModifiedText, so any appended colon shows, with an ellipsis when it does not fit,
        /// and in gray when disabled. TextFormatFlags.Default is zero, so the non-image case stays
        /// left-aligned.
        /// </summary>
        private Rectangle DrawLabel(Graphics g, Rectangle textRect, bool validUserImage)
        {
            string text = ModifiedText;
            if (!string.IsNullOrEmpty(text))
            {
                TextFormatFlags textRenderFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis;
                if (validUserImage)
                {
                    textRenderFlags |= TextFormatFlags.HorizontalCenter;
                }
                else
                {
                    textRenderFlags |= TextFormatFlags.Default;
                }
                if (Enabled)
                {
                    TextRenderer.DrawText(g, text, Font, textRect, ForeColor, textRenderFlags);
                }
                else
                {
                    TextRenderer.DrawText(g, text, Font, textRect, SystemColors.GrayText, textRenderFlags);
                }
            }

            return (textRect);
        }

        internal bool DrawBorder { get; set; }
        internal Color BorderColor { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            SolidBrush sb = null;
            try
            {
                sb = new SolidBrush(this.BackColor);
                Point p = new Point(0, 0);
                if (this.Parent != null)
                {
                    // Maps the control's outer top-left corner from parent coordinates into this
                    // control's client coordinates, so the painted rectangle covers the whole
                    // window including any border offset.
                    p = this.PointToClient(this.Parent.PointToScreen(this.Location));
                }
                Rectangle rect = new Rectangle(p, Size);
                // A transparent back color skips the fill and leaves the parent's painting
                // visible.
                if (BackColor != Color.Transparent)
                {
                    e.Graphics.FillRectangle(sb, rect);
                }
                if (!ActAsALabel)
                {
                    DrawButton(e.Graphics, rect);
                }
                else
                {
                    Rectangle textRect = ClientRectangle;
                    // Label mode draws only the text across the client area, with no button look,
                    // images or focus rectangle.
                    textRect = DrawLabel(e.Graphics, textRect, false);
                }

                if (DrawBorder && BorderColor != null)
                {
                    Pen pen = new Pen(BorderColor);
                    e.Graphics.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
                    e.Graphics.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
                    e.Graphics.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom);
                    e.Graphics.DrawLine(pen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom);
                }
            }
            finally
            {
                if (sb != null)
                {
                    sb.Dispose();
                    sb = null;
                }
            }
        }

        #endregion

        #region Accessibility

        /// <summary>
        /// Reports a check button with a Checked state while open/close images are used and Opened
        /// is true, and a push button otherwise. Its default action presses the button through
        /// DoPress.
        /// </summary>
        internal class DropDownButtonCtrlAccessibleObject : ControlAccessibleObject
        {
            public DropDownButtonCtrlAccessibleObject(AFDropDownButtonCtrl owner) : base(owner)
            {
            }

            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates state = base.State;
                    AFDropDownButtonCtrl pct = Owner as AFDropDownButtonCtrl;
                    if (pct != null && pct.UseOpenCloseImages && pct.Opened)
                    {
                        state |= AccessibleStates.Checked;
                    }
                    return state;
                }
            }

            public override void DoDefaultAction()
            {
                base.DoDefaultAction();
                ((AFDropDownButtonCtrl)Owner).DoPress();
            }

            public override string DefaultAction
            {
                get
                {
                    return "Toggle button down";
                }
            }

            public override string Name
            {
                get
                {
                    // An explicit AccessibleName wins; otherwise the control's Text is reported.
                    string name = Owner.AccessibleName;
                    if (name != null)
                    {
                        return name;
                    }
                    return ((AFDropDownButtonCtrl)Owner).Text;
                }
                set
                {
                    base.Name = value;
                }
            }

            public override AccessibleRole Role
            {
                get
                {
                    AFDropDownButtonCtrl pct = Owner as AFDropDownButtonCtrl;
                    if (pct != null && pct.UseOpenCloseImages)
                    {
                        return AccessibleRole.CheckButton;
                    }
                    return AccessibleRole.PushButton;
                }
            }
        }

        /// <summary>
        /// Supplies the custom accessible object so assistive tools see the toggle state and role
        /// described above.
        /// </summary>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new DropDownButtonCtrlAccessibleObject(this);
        }
        #endregion

        #region Delegates
        /// <summary>
        /// Signature of BeforeButtonClicked; handlers receive arguments whose Cancel stops the
        /// click.
        /// </summary>
        public delegate void BeforeButtonClickedEventHandler(object sender, BeforeButtonClickedEventArgs e);
        public delegate void ButtonClickedEventHandler(object sender, EventArgs e);
        #endregion
    }
}
