/*
 * Shows a small borderless tip window that does not take focus, holding text and a link. The link
 * opens a menu of DurationUnit values, and picking one stores it for the whole process, saves it
 * to user settings and raises DurationChanged. Both Show overloads only record a target and start
 * delayTimer. Its tick works out the position and calls ShowFloatingForm, which starts timer so
 * the window hides itself after the tool tip's auto-pop delay. OnLoad briefly shows the
 * owner-drawn ToolTip so that its Draw handler can copy the tool tip font and resize the window.
 */
using OSIsoft.AF.Time;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
namespace OSIsoft.AF.UI
{
	public class ChangeDuration : Form, IFloatingForm
	{
	    private bool mHideFormTimerExpired;
	    /// <summary>
	    /// Static, so one choice is shared by all instances. RestoreCurrentDurationUnit loads it
	    /// from user settings at most once per process.
	    /// </summary>
	    private static DurationUnit mCurrentDurationUnit;
	    /// <summary>
	    /// Set in a finally block, so a failed settings read is not retried and the unit keeps its
	    /// current value.
	    /// </summary>
	    private static bool mAlreadyRestored;
	    private const string kRegistryKey = "ChangeDuration";
	    private const string kDurationUnitName = "CurrentDurationUnit";
	    private Point mLocation = Point.Empty;
	    private Rectangle mParentRectangle = Rectangle.Empty;
	    private bool mOnLoadCompleted;
	    private Color mToolTipBorderColor = Color.Black;
	    /// <summary>
	    /// Restores from settings before returning, so callers see the saved unit even if no
	    /// ChangeDuration has been created yet.
	    /// </summary>
	    internal static DurationUnit CurrentDurationUnit
	    {
	        get
	        {
	            RestoreCurrentDurationUnit();
	            return mCurrentDurationUnit;
	        }
	    }
	    private static void RestoreCurrentDurationUnit()
	    {
	        if (mAlreadyRestored)
	        {
	            return;
	        }
	        try
	        {
	            // The current field value is passed as the default, so a missing setting leaves it
	            // unchanged.
	            mCurrentDurationUnit =
	                (DurationUnit)UserSettings.GetEnum(kRegistryKey, kDurationUnitName, (int)mCurrentDurationUnit);
	            return;
	        }
	        catch (Exception)
	        {
	            return;
	        }
	        finally
	        {
	            mAlreadyRestored = true;
	        }
	    }
	    private const int kLeft = 1;
	    private const int kTop = 1;
	    private System.Windows.Forms.IWin32Window mParentWindow;
	    private Color mToolTipBackColor = Color.White;
	    private string mToolTip;

	    public ChangeDuration()
	    {
	        InitializeComponent();
	        TopLevel = true;
	        linkChangeDuration.Click += new EventHandler(linkChangeDuration_Click);
	        Color textColor = toolTip.ForeColor;
	        try
	        {
	            // VisualStyleRenderer throws when visual styles are unavailable. The catch then
	            // keeps a white background, a black border and the tool tip's own fore color.
	            VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.ToolTip.Standard.Normal);
	            mToolTipBackColor = renderer.GetColor(ColorProperty.GlowColor);
	            textColor = renderer.GetColor(ColorProperty.TextColor);
	            mToolTipBorderColor = textColor;
	        }
	        catch (Exception)
	        {
	        }
	        txtToolTip.BorderStyle = BorderStyle.None;
	        txtToolTip.BackColor = mToolTipBackColor;
	        txtToolTip.ForeColor = textColor;
	        linkChangeDuration.BackColor = mToolTipBackColor;
	        timer.Stop();
	        // These assignments replace the designer intervals of 2000 and 500 ms with the tool
	        // tip's own auto-pop and initial delays.
	        timer.Interval = toolTip.AutoPopDelay;
	        timer.Tick += new EventHandler(timer_Tick);
	        delayTimer.Interval = toolTip.AutomaticDelay;
	        delayTimer.Stop();
	        delayTimer.Tick += new EventHandler(delayTimer_Tick);
	        // Must run before the menu items are built below, because AddMenuItem checks the item
	        // that matches the restored unit.
	        RestoreCurrentDurationUnit();
	        contextMenuStrip.ShowImageMargin = false;
	        contextMenuStrip.ShowCheckMargin = true;
	        contextMenuStrip.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuStrip_ItemClicked);
	        Array durationUnits = Enum.GetValues(typeof(DurationUnit));
	        if (durationUnits != null && durationUnits.Length > 0)
	        {
	            foreach (DurationUnit durationUnit in durationUnits)
	            {
	                AddMenuItem(durationUnit);
	            }
	        }
	        toolTip.OwnerDraw = true;
	        toolTip.Draw += new DrawToolTipEventHandler(toolTip_Draw);
	    }

	    /// <summary>
	    /// Raised by the toolTip.Show call in OnLoad. The tip is hidden at once and its font is
	    /// copied to txtToolTip, so the text box matches native tool tips before the window is
	    /// resized.
	    /// </summary>
	    private void toolTip_Draw(object sender, DrawToolTipEventArgs e)
	    {
	        toolTip.Hide(this);
	        txtToolTip.Font = e.Font;
	        SizeToContents();
	    }

	    protected override bool ShowWithoutActivation
	    {
	        get { return true; }
	    }

	    /// <summary>
	    /// Sizes only before OnLoad, since OnLoad sizes again. The text is set after base.Show with
	    /// one leading space prepended, so a null tip becomes a single space.
	    /// </summary>
	    private void ShowFloatingForm(System.Windows.Forms.IWin32Window window, Point location)
	    {
	        if (!mOnLoadCompleted)
	        {
	            SizeToContents();
	        }
	        Location = new Point(location.X, location.Y);
	        // Cleared here and set by HideThis, letting callers tell a window that has been hidden
	        // by the timer or the menu from one still showing.
	        mHideFormTimerExpired = false;
	        timer.Start();
	        base.Show(window);
	        if (mToolTip == null)
	        {
	            mToolTip = string.Empty;
	        }
	        txtToolTip.Text = mToolTip.Insert(0, " ");
	    }

	    private void HideThis()
	    {
	        timer.Stop();
	        Hide();
	        mHideFormTimerExpired = true;
	    }

	    public event EventHandler<EventArgs> DurationChanged;

	    protected virtual void OnDurationChanged(EventArgs e)
	    {
	        try
	        {
	            if (DurationChanged != null)
	            {
	                DurationChanged(this, e);
	            }
	        }
	        catch (Exception)
	        {
	        }
	    }

	    /// <summary>
	    /// Items without a DurationUnit tag are ignored. Every item is unchecked before the clicked
	    /// one is checked, so only the clicked unit stays checked. The shared unit is then updated,
	    /// saved and announced before the window hides.
	    /// </summary>
	    private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
	    {
	        ToolStripMenuItem clickedItem = e.ClickedItem as ToolStripMenuItem;
	        if (clickedItem == null || !(clickedItem.Tag is DurationUnit))
	        {
	            return;
	        }
	        foreach (ToolStripMenuItem item in contextMenuStrip.Items)
	        {
	            if (item != null && item.Checked)
	            {
	                item.Checked = false;
	            }
	        }
	        clickedItem.Checked = true;
	        mCurrentDurationUnit = (DurationUnit)clickedItem.Tag;
	        UserSettings.SaveEnum(kRegistryKey, kDurationUnitName, (int)mCurrentDurationUnit);
	        OnDurationChanged(EventArgs.Empty);
	        HideThis();
	    }

	    private void AddMenuItem(DurationUnit durationUnit)
	    {
	        ToolStripMenuItem item = contextMenuStrip.Items.Add(AFValueTypedCell.GetString(durationUnit)) as ToolStripMenuItem;
	        item.Tag = durationUnit;
	        if (durationUnit == mCurrentDurationUnit)
	        {
	            item.Checked = true;
	        }
	    }

	    /// <summary>
	    /// The auto-hide timer is stopped so the window does not vanish while the menu is open.
	    /// Left and Bottom of this top-level form are screen coordinates, so the menu opens at its
	    /// lower-left corner.
	    /// </summary>
	    private void linkChangeDuration_Click(object sender, EventArgs e)
	    {
	        timer.Stop();
	        contextMenuStrip.Show(new Point(Left, Bottom));
	    }

	    protected override void OnVisibleChanged(EventArgs e)
	    {
	        base.OnVisibleChanged(e);
	    }

	    /// <summary>
	    /// With a point target the point is used as is, because mParentRectangle is empty and the
	    /// offset is skipped. With a rectangle target the mouse position is used, and nothing is
	    /// shown if the mouse has left the rectangle; Point.Empty, that is (0,0), counts as no
	    /// point and takes this path. Example: mouse at (100,200), a 32x32 cursor and rectangle
	    /// right edge 110 give x = min(116,105) = 105.
	    /// </summary>
	    private void delayTimer_Tick(object sender, EventArgs e)
	    {
	        delayTimer.Stop();
	        Point location = mLocation;
	        if (location == Point.Empty)
	        {
	            location = Control.MousePosition;
	            if (!mParentRectangle.Contains(location))
	            {
	                return;
	            }
	        }
	        Cursor cursor = Cursor.Current;
	        if (cursor != null && !mParentRectangle.IsEmpty)
	        {
	            int x = Math.Min(location.X + cursor.Size.Width / 2, mParentRectangle.Right - 5);
	            int y = Math.Min(location.Y + cursor.Size.Height / 2, mParentRectangle.Bottom - 5);
	            location = new Point(x, y);
	        }
	        ShowFloatingForm(mParentWindow, location);
	    }

	    private void timer_Tick(object sender, EventArgs e)
	    {
	        HideThis();
	    }

	    private void child_LostFocus(object sender, EventArgs e)
	    {
	        if (!ContainsFocus)
	        {
	            Hide();
	        }
	    }

	    /// <summary>
	    /// Sizing first gives the window its first layout. The Show call then raises toolTip_Draw
	    /// to pick up the tool tip font.
	    /// </summary>
	    protected override void OnLoad(EventArgs e)
	    {
	        SizeToContents();
	        base.OnLoad(e);
	        mOnLoadCompleted = true;
	        toolTip.Show("TEST", this, 0, 0);
	    }

	    /// <summary>
	    /// Stacks the link under the text box with a gap of at least 1 pixel, then sizes the form
	    /// to the wider control plus a 1-pixel frame on each side. Example: a text box 150 wide
	    /// with bottom 20 and margins of 3 and 3 puts the link top at 26, and the form width
	    /// becomes 152.
	    /// </summary>
	    protected void SizeToContents()
	    {
	        try
	        {
	            txtToolTip.Left = kLeft;
	            txtToolTip.Top = kTop;
	            linkChangeDuration.Left = kLeft;
	            int spacing = Math.Max(1, txtToolTip.Margin.Bottom + linkChangeDuration.Margin.Top);
	            linkChangeDuration.Top = txtToolTip.Bottom + spacing;
	            Control widest;
	            if (linkChangeDuration.Width <= txtToolTip.Width)
	            {
	                widest = txtToolTip;
	            }
	            else
	            {
	                widest = linkChangeDuration;
	            }
	            Height = linkChangeDuration.Bottom + 2;
	            Width = widest.Width + 2;
	        }
	        catch (Exception)
	        {
	        }
	    }

	    /// <summary>
	    /// Fills the whole client area with the tip background and draws a one-pixel border around
	    /// the text box and link. The border width txtToolTip.Width + 1 meets the form's right edge
	    /// when the text box is the wider control.
	    /// </summary>
	    protected override void OnPaint(PaintEventArgs e)
	    {
	        base.OnPaint(e);
	        Pen pen = null;
	        Brush brush = null;
	        try
	        {
	            brush = new SolidBrush(mToolTipBackColor);
	            e.Graphics.FillRectangle(brush, ClientRectangle);
	            pen = new Pen(mToolTipBorderColor);
	            Rectangle border = new Rectangle(0, 0, txtToolTip.Width + 1, linkChangeDuration.Bottom + 1);
	            e.Graphics.DrawRectangle(pen, border);
	        }
	        catch (Exception)
	        {
	        }
	        finally
	        {
	            if (pen != null)
	            {
	                pen.Dispose();
	                pen = null;
	            }
	            if (brush != null)
	            {
	                brush.Dispose();
	                brush = null;
	            }
	        }
	    }

	    /// <summary>
	    /// Only records the target and starts delayTimer, and the form appears on its tick.
	    /// Clearing the rectangle makes that tick skip the cursor offset and clamping.
	    /// </summary>
	    public void Show(System.Windows.Forms.IWin32Window window, Point location)
	    {
	        mParentWindow = window;
	        mLocation = location;
	        mParentRectangle = Rectangle.Empty;
	        delayTimer.Start();
	    }

	    /// <summary>
	    /// Clears the point, so the delayed tick places the form at the mouse, and only while the
	    /// mouse is inside the rectangle.
	    /// </summary>
	    public void Show(System.Windows.Forms.IWin32Window window, Rectangle parentRectangle)
	    {
	        mParentWindow = window;
	        mParentRectangle = parentRectangle;
	        mLocation = Point.Empty;
	        delayTimer.Start();
	    }

	    /// <summary>
	    /// Not modal: goes through the same delayed, non-activating show.
	    /// </summary>
	    public void ShowDialog(System.Windows.Forms.IWin32Window window, Rectangle parentRectangle)
	    {
	        Show(window, parentRectangle);
	    }

	    public void ShowDialog(System.Windows.Forms.IWin32Window window, Point location)
	    {
	        Show(window, location);
	    }

	    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    [Bindable(false)]
	    [Browsable(false)]
	    public bool IsVisible
	    {
	        // A pending delayed show counts as visible, so callers do not request it again during
	        // the delay.
	        get
	        {
	            if (delayTimer.Enabled)
	            {
	                return true;
	            }
	            return Visible;
	        }
	    }

	    /// <summary>
	    /// Unlike HideThis, this also cancels a pending delayed show and leaves
	    /// HideFormTimerExpired unchanged.
	    /// </summary>
	    public void HideFloatingForm()
	    {
	        timer.Stop();
	        delayTimer.Stop();
	        Hide();
	    }

	    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    [Bindable(false)]
	    [Browsable(false)]
	    public bool HideFormTimerExpired
	    {
	        get { return mHideFormTimerExpired; }
	    }

	    public void SetToolTip(string toolTip)
	    {
	        mToolTip = toolTip;
	    }

	    protected override void Dispose(bool disposing)
	    {
	        if (disposing && components != null)
	        {
	            components.Dispose();
	        }
	        base.Dispose(disposing);
	    }

	    #region Windows Form Designer generated code

	    private System.ComponentModel.IContainer components;
	    /// <summary>
	    /// Auto-hide timer, started each time the form is shown.
	    /// </summary>
	    private System.Windows.Forms.Timer timer;
	    private System.Windows.Forms.Timer delayTimer;
	    private ContextMenuStrip contextMenuStrip;
	    private LinkLabel linkChangeDuration;
	    private AFTextBoxCtrl txtToolTip;
	    private ToolTip toolTip;

	    private void InitializeComponent()
	    {
	        components = new System.ComponentModel.Container();
	        ComponentResourceManager resources = new ComponentResourceManager(typeof(ChangeDuration));
	        timer = new System.Windows.Forms.Timer(components);
	        delayTimer = new System.Windows.Forms.Timer(components);
	        contextMenuStrip = new ContextMenuStrip(components);
	        linkChangeDuration = new LinkLabel();
	        toolTip = new ToolTip(components);
	        txtToolTip = new AFTextBoxCtrl();
	        SuspendLayout();
	        // 
	        // timer
	        // 
	        timer.Interval = 2000;
	        // 
	        // delayTimer
	        // 
	        delayTimer.Interval = 500;
	        // 
	        // contextMenuStrip
	        // 
	        contextMenuStrip.Name = "contextMenuStrip";
	        resources.ApplyResources(contextMenuStrip, "contextMenuStrip");
	        // 
	        // linkChangeDuration
	        // 
	        resources.ApplyResources(linkChangeDuration, "linkChangeDuration");
	        linkChangeDuration.Name = "linkChangeDuration";
	        linkChangeDuration.TabStop = true;
	        // 
	        // txtToolTip
	        // 
	        txtToolTip.BorderStyle = BorderStyle.FixedSingle;
	        resources.ApplyResources(txtToolTip, "txtToolTip");
	        txtToolTip.Name = "txtToolTip";
	        txtToolTip.ReadOnly = true;
	        // 
	        // ChangeDuration
	        // 
	        resources.ApplyResources(this, "$this");
	        AutoScaleMode = AutoScaleMode.Font;
	        ControlBox = false;
	        Controls.Add(txtToolTip);
	        Controls.Add(linkChangeDuration);
	        FormBorderStyle = FormBorderStyle.None;
	        MaximizeBox = false;
	        MinimizeBox = false;
	        Name = "ChangeDuration";
	        ShowIcon = false;
	        ShowInTaskbar = false;
	        SizeGripStyle = SizeGripStyle.Hide;
	        ResumeLayout(false);
	        PerformLayout();
	    }

	    #endregion
	}
}
