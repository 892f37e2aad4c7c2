/*
 * Pops up a borderless list of checkable entries, either below a rectangle or at a point, modeless
 * or modal, and hides it when Escape is pressed or focus leaves it. Callers load CheckedEntry
 * items with SetCheckedList, refresh their check states with UpdateCheckedList and read the states
 * back with GetCheckedList. Both loading methods set the inherited Initializing state while they
 * check boxes, so OnItemCheck passes only other check changes on to ItemCheck. ShowTheWindow sizes
 * the list to its entries and keeps it on the parent's screen. HideFloatingForm raises
 * DropDownClosed when a visible window is hidden.
 */
using OSIsoft.AF.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace OSIsoft.AF.UI
{
	public class CheckedListDropDown : AFFormBase, IFloatingForm
	{
	    public EventHandler<ItemCheckEventArgs> ItemCheck;
	    private bool mEscapeWasPressed;
	    public EventHandler<EventArgs> DropDownClosed;
	    /// <summary>
	    /// A display string with its checked state; ToString gives the text shown in the list.
	    /// </summary>
	    public class CheckedEntry
	    {
	        private bool mChecked;
	        private string mDisplayString;

	        public CheckedEntry(string displayString, bool isChecked)
	        {
	            DisplayString = displayString;
	            Checked = isChecked;
	        }
	        public bool Checked
	        {
	            get { return mChecked; }
	            set { mChecked = value; }
	        }
	        public string DisplayString
	        {
	            get { return mDisplayString; }
	            set { mDisplayString = value; }
	        }
	        public override string ToString()
	        {
	            return DisplayString;
	        }

	        /// <summary>
	        /// A null display string hashes to 0.
	        /// </summary>
	        public override int GetHashCode()
	        {
	            if (DisplayString == null)
	            {
	                return 0;
	            }
	            return DisplayString.GetHashCode();
	        }
	        /// <summary>
	        /// Entries match when their display strings are equal under a case-insensitive
	        /// current-culture comparison, and check states are ignored. UpdateCheckedList uses
	        /// this to confirm that an item still holds the same entry.
	        /// </summary>
	        public bool Equals(CheckedEntry entry)
	        {
	            if (entry == null)
	            {
	                return false;
	            }
	            return string.Equals(entry.DisplayString, DisplayString, StringComparison.CurrentCultureIgnoreCase);
	        }
	    }

	    public class CheckedEntries : List<CheckedEntry>
	    {
	        /// <summary>
	        /// Returns the index of the first entry whose display string matches under an ordinal,
	        /// case-insensitive comparison, skipping null entries. A null or empty search string or
	        /// an empty list gives -1.
	        /// </summary>
	        public int FindIndex(string displayString)
	        {
	            if (string.IsNullOrEmpty(displayString))
	            {
	                return -1;
	            }
	            if (Count <= 0)
	            {
	                return -1;
	            }
	            for (int ii = 0; ii < Count; ii++)
	            {
	                CheckedEntry entry = this[ii];
	                if (entry == null)
	                {
	                    continue;
	                }
	                if (string.Equals(entry.DisplayString, displayString, StringComparison.OrdinalIgnoreCase))
	                {
	                    return ii;
	                }
	            }
	            return -1;
	        }
	    }

	    private System.Windows.Forms.IWin32Window mParentWindow;
	    private Point mLocation;
	    private Rectangle mParentRectangle;
	    private string mToolTip;

	    public CheckedListDropDown()
	    {
	        InitializeComponent();
	        TopLevel = true;
	        ControlBox = false;
	        MaximizeBox = false;
	        MinimizeBox = false;
	        ShowIcon = false;
	        ShowInTaskbar = false;
	        StartPosition = FormStartPosition.Manual;
	        SizeGripStyle = SizeGripStyle.Hide;
	        checkedListBox.ItemCheck += new ItemCheckEventHandler(checkedListBox_ItemCheck);
	        checkedListBox.LostFocus += new EventHandler(child_LostFocus);
	    }

	    /// <summary>
	    /// Suppressed while Initializing is set, so checks made by SetCheckedList and
	    /// UpdateCheckedList do not reach listeners. CheckedListBox raises ItemCheck before
	    /// applying the change, so e.NewValue holds the coming state. Exceptions from handlers are
	    /// swallowed.
	    /// </summary>
	    protected virtual void OnItemCheck(ItemCheckEventArgs e)
	    {
	        if (Initializing)
	        {
	            return;
	        }
	        try
	        {
	            if (ItemCheck != null)
	            {
	                ItemCheck(this, e);
	            }
	        }
	        catch (Exception)
	        {
	        }
	    }

	    private void checkedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
	    {
	        OnItemCheck(e);
	    }

	    /// <summary>
	    /// Reset to false by every show and set when Escape closes the list, so a DropDownClosed
	    /// handler can tell a cancel from a normal close.
	    /// </summary>
	    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    [Bindable(false)]
	    [Browsable(false)]
	    public bool EscapeWasPressed
	    {
	        get { return mEscapeWasPressed; }
	        protected set { mEscapeWasPressed = value; }
	    }

	    protected virtual void OnDropDownClosed(EventArgs e)
	    {
	        try
	        {
	            if (DropDownClosed != null)
	            {
	                DropDownClosed(this, e);
	            }
	        }
	        catch (Exception)
	        {
	        }
	    }

	    /// <summary>
	    /// The list box is cleared first, so a null or empty list leaves it empty. Each non-null
	    /// entry object is added itself and checked as its Checked says, and null entries are
	    /// skipped. An exception stops loading silently, and the finally always restores the
	    /// Initializing state.
	    /// </summary>
	    public void SetCheckedList(CheckedEntries list)
	    {
	        checkedListBox.Items.Clear();
	        if (list == null || list.Count <= 0)
	        {
	            return;
	        }
	        try
	        {
	            SaveInitializingState(true);
	            foreach (CheckedEntry entry in list)
	            {
	                if (entry != null)
	                {
	                    int index = checkedListBox.Items.Add(entry);
	                    if (index >= 0)
	                    {
	                        checkedListBox.SetItemChecked(index, entry.Checked);
	                    }
	                }
	            }
	        }
	        catch (Exception)
	        {
	        }
	        finally
	        {
	            RestoreInitializingState();
	        }
	    }

	    /// <summary>
	    /// Reapplies check states by position without rebuilding the list. An empty list does
	    /// nothing, and an empty list box falls back to SetCheckedList. A count mismatch throws
	    /// ArgumentException outside the try, so it reaches the caller. The loop stops at the first
	    /// position where only one side is null or the texts differ, keeping earlier updates.
	    /// Example: for items A, B, C and a new list A, X, C, only A is updated.
	    /// </summary>
	    public void UpdateCheckedList(CheckedEntries list)
	    {
	        if (list == null || list.Count <= 0)
	        {
	            return;
	        }
	        if (checkedListBox.Items.Count <= 0)
	        {
	            SetCheckedList(list);
	            return;
	        }
	        if (checkedListBox.Items.Count != list.Count)
	        {
	            throw new ArgumentException("list: count must equal item count");
	        }
	        try
	        {
	            SaveInitializingState(true);
	            for (int ii = 0; ii < list.Count; ii++)
	            {
	                CheckedEntry newEntry = list[ii];
	                CheckedEntry existingEntry = checkedListBox.Items[ii] as CheckedEntry;
	                if (newEntry == null && existingEntry == null)
	                {
	                    continue;
	                }
	                if (newEntry == null || existingEntry == null)
	                {
	                    return;
	                }
	                if (!newEntry.Equals(existingEntry))
	                {
	                    return;
	                }
	                checkedListBox.SetItemChecked(ii, newEntry.Checked);
	            }
	        }
	        catch (Exception)
	        {
	        }
	        finally
	        {
	            RestoreInitializingState();
	        }
	    }

	    /// <summary>
	    /// Writes each item's current box state back into the CheckedEntry object held by the list
	    /// box. It returns those same objects in display order, so they are the instances given to
	    /// SetCheckedList.
	    /// </summary>
	    public CheckedEntries GetCheckedList()
	    {
	        CheckedEntries list = new CheckedEntries();
	        if (checkedListBox.Items.Count <= 0)
	        {
	            return list;
	        }
	        for (int ii = 0; ii < checkedListBox.Items.Count; ii++)
	        {
	            CheckedEntry entry = checkedListBox.Items[ii] as CheckedEntry;
	            if (entry != null)
	            {
	                entry.Checked = checkedListBox.GetItemChecked(ii);
	                list.Add(entry);
	            }
	        }
	        return list;
	    }

	    protected override void OnLoad(EventArgs e)
	    {
	        base.OnLoad(e);
	    }

	    /// <summary>
	    /// Hides when the list box loses focus to something outside this form.
	    /// </summary>
	    private void child_LostFocus(object sender, EventArgs e)
	    {
	        if (!ContainsFocus)
	        {
	            HideFloatingForm();
	        }
	    }

	    /// <summary>
	    /// The form itself losing focus closes the list the same way.
	    /// </summary>
	    protected override void OnLostFocus(EventArgs e)
	    {
	        base.OnLostFocus(e);
	        if (!ContainsFocus)
	        {
	            HideFloatingForm();
	        }
	    }

	    protected override void WndProc(ref Message m)
	    {
	        base.WndProc(ref m);
	    }

	    /// <summary>
	    /// Escape is consumed here: it marks the close as cancelled and hides the list. Every other
	    /// key goes to the base handling.
	    /// </summary>
	    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	    {
	        bool handled = true;
	        if (keyData == Keys.Escape)
	        {
	            EscapeWasPressed = true;
	            HideFloatingForm();
	        }
	        else
	        {
	            handled = false;
	        }
	        return handled || base.ProcessCmdKey(ref msg, keyData);
	    }

	    /// <summary>
	    /// Returns the height the list box needs and sets width to the width it needs. Item
	    /// rectangle heights are summed, and the border, taken as outer size minus client size, is
	    /// counted twice. Width is the widest display string plus the check box, a vertical scroll
	    /// bar and the doubled border. Example: three 16-pixel items and a 2-pixel height
	    /// difference give 48 + 4 = 52. With no items the form height is kept and the width becomes
	    /// the form width less the check box width.
	    /// </summary>
	    private int GetCheckedBoxHeight(ref int width)
	    {
	        int height = 0;
	        width = 0;
	        try
	        {
	            if (checkedListBox.Items.Count > 0)
	            {
	                StringList displayStrings = new StringList();
	                for (int ii = 0; ii < checkedListBox.Items.Count; ii++)
	                {
	                    Rectangle itemRectangle = checkedListBox.GetItemRectangle(ii);
	                    height += itemRectangle.Height;
	                    object item = checkedListBox.Items[ii];
	                    if (item != null && !string.IsNullOrEmpty(item.ToString()))
	                    {
	                        displayStrings.Add(item.ToString());
	                    }
	                }
	                width = DrawingHelper.MeasureDisplayStringWidthMaximum(checkedListBox, displayStrings);
	            }
	        }
	        catch (Exception)
	        {
	        }
	        int borderWidth = (checkedListBox.Width - checkedListBox.ClientSize.Width) * 2;
	        int borderHeight = (checkedListBox.Height - checkedListBox.ClientSize.Height) * 2;
	        int extraWidth = SystemInformation.VerticalScrollBarWidth + borderWidth;
	        width = width <= 0
	            ? Width - SystemInformation.MenuCheckSize.Width
	            : width + SystemInformation.MenuCheckSize.Width + extraWidth;
	        height = height <= 0 ? Height : height + borderHeight;
	        return height;
	    }

	    /// <summary>
	    /// Puts the list box at the form's origin and gives the form exactly the list box's
	    /// measured size. Layout is suspended so the changes apply together.
	    /// </summary>
	    private void DoInitialLayout()
	    {
	        try
	        {
	            SuspendLayout();
	            checkedListBox.Left = 0;
	            checkedListBox.Top = 0;
	            int width = 0;
	            checkedListBox.Height = GetCheckedBoxHeight(ref width);
	            checkedListBox.Width = width;
	            Width = width;
	            Height = checkedListBox.Height;
	        }
	        catch (Exception)
	        {
	        }
	        finally
	        {
	            ResumeLayout();
	        }
	    }

	    private Control GetTheParent()
	    {
	        return Win32.User32.GetControlFromWindow(mParentWindow);
	    }

	    protected override void OnSizeChanged(EventArgs e)
	    {
	        base.OnSizeChanged(e);
	    }

	    /// <summary>
	    /// Uses the point target when set, otherwise the rectangle's lower-left corner. If the
	    /// window would pass the bottom of the parent's screen rectangle, it is moved to end at the
	    /// rectangle's top when the resulting top is greater than 0; otherwise it is cut to end at
	    /// the screen bottom. Example: screen bottom 1000, rectangle top 950 and height 20, window
	    /// height 200: 970 + 200 &gt; 1000, top = 950 and 950 - 200 = 750 &gt; 0, so y = 750.
	    /// Horizontal clamping follows. Without a parent control nothing is adjusted.
	    /// </summary>
	    private void ShowTheWindow(bool useShowDialog)
	    {
	        EscapeWasPressed = false;
	        Point location;
	        if (!mLocation.IsEmpty)
	        {
	            location = new Point(mLocation.X, mLocation.Y);
	        }
	        else
	        {
	            location = new Point(mParentRectangle.Left, mParentRectangle.Bottom);
	        }
	        try
	        {
	            // Runs first so that Height and Width below hold the measured sizes.
	            DoInitialLayout();
	            SuspendLayout();
	            Control parent = GetTheParent();
	            if (parent != null)
	            {
	                Rectangle screenRectangle = DrawingHelper.GetScreenRectangle(parent);
	                if (location.Y + Height > screenRectangle.Bottom)
	                {
	                    int top = location.Y;
	                    if (!mParentRectangle.IsEmpty)
	                    {
	                        top -= mParentRectangle.Height;
	                    }
	                    if (top - Height > 0)
	                    {
	                        location.Y = top - Height;
	                    }
	                    else
	                    {
	                        checkedListBox.Height = screenRectangle.Bottom - location.Y;
	                        Height = screenRectangle.Bottom - location.Y;
	                    }
	                }
	                if (location.X < screenRectangle.Left)
	                {
	                    location.X = screenRectangle.Left;
	                }
	                else if (location.X + Width > screenRectangle.Right)
	                {
	                    location.X = screenRectangle.Right - Width;
	                }
	            }
	        }
	        catch (Exception)
	        {
	        }
	        finally
	        {
	            ResumeLayout();
	        }
	        Location = location;
	        if (useShowDialog)
	        {
	            // Blocks until the window is hidden, for example by Escape or by focus loss.
	            ShowDialog(mParentWindow);
	            return;
	        }
	        Show(mParentWindow);
	    }

	    /// <summary>
	    /// Clearing the rectangle means ShowTheWindow subtracts no rectangle height when it moves
	    /// the window above the point.
	    /// </summary>
	    public void Show(System.Windows.Forms.IWin32Window window, Point location)
	    {
	        mParentWindow = window;
	        mLocation = location;
	        mParentRectangle = Rectangle.Empty;
	        ShowTheWindow(false);
	    }

	    /// <summary>
	    /// The window opens directly under the rectangle, or above it when it would pass the screen
	    /// bottom.
	    /// </summary>
	    public void Show(System.Windows.Forms.IWin32Window window, Rectangle parentRectangle)
	    {
	        mParentWindow = window;
	        mParentRectangle = parentRectangle;
	        mLocation = Point.Empty;
	        ShowTheWindow(false);
	    }

	    /// <summary>
	    /// Sets the same target fields as Show but passes true, so the call returns only after the
	    /// list is hidden.
	    /// </summary>
	    public void ShowDialog(System.Windows.Forms.IWin32Window window, Rectangle parentRectangle)
	    {
	        mParentWindow = window;
	        mParentRectangle = parentRectangle;
	        mLocation = Point.Empty;
	        ShowTheWindow(true);
	    }

	    public void ShowDialog(System.Windows.Forms.IWin32Window window, Point location)
	    {
	        mParentWindow = window;
	        mLocation = location;
	        mParentRectangle = Rectangle.Empty;
	        ShowTheWindow(true);
	    }

	    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    [Bindable(false)]
	    [Browsable(false)]
	    public bool IsVisible
	    {
	        get { return Visible; }
	    }

	    /// <summary>
	    /// DropDownClosed is raised only when the window was visible. Hiding twice, as Escape
	    /// followed by focus loss can do, therefore raises it once.
	    /// </summary>
	    public void HideFloatingForm()
	    {
	        bool wasVisible = Visible;
	        Hide();
	        if (wasVisible)
	        {
	            OnDropDownClosed(EventArgs.Empty);
	        }
	    }

	    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    [Bindable(false)]
	    [Browsable(false)]
	    public bool HideFormTimerExpired
	    {
	        // Always true, since this window has no auto-hide timer.
	        get { return true; }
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

	    #region Designer Generated Code

	    private System.ComponentModel.IContainer components;
	    private CheckedListBox checkedListBox;

	    private void InitializeComponent()
	    {
	        ComponentResourceManager resources = new ComponentResourceManager(typeof(CheckedListDropDown));
	        checkedListBox = new CheckedListBox();
	        SuspendLayout();
	        // 
	        // checkedListBox
	        // 
	        checkedListBox.CheckOnClick = true;
	        checkedListBox.FormattingEnabled = true;
	        resources.ApplyResources(checkedListBox, "checkedListBox");
	        checkedListBox.Name = "checkedListBox";
	        checkedListBox.ThreeDCheckBoxes = true;
	        // 
	        // CheckedListDropDown
	        // 
	        resources.ApplyResources(this, "$this");
	        AutoScaleMode = AutoScaleMode.Font;
	        Controls.Add(checkedListBox);
	        FormBorderStyle = FormBorderStyle.None;
	        MaximizeBox = false;
	        MinimizeBox = false;
	        Name = "CheckedListDropDown";
	        SaveWindowState = false;
	        ShowIcon = false;
	        SizeGripStyle = SizeGripStyle.Hide;
	        ResumeLayout(false);
	    }

	    #endregion
	}
}
