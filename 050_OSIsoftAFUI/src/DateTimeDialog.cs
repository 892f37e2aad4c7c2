/*
 * A modal dialog for choosing a local date and time, kept in step across a month calendar, a
 * date-only picker and a time-only picker. The picked moment is read from the date part of
 * datePicker and the time of day of timePicker, through Value or the text form DateTimeString. The
 * setter of DateTimeString splits text into date and time pieces with GetDateAndTime. A shared
 * context menu adds clipboard Copy and Paste, and the Pasting flag changes how that setter treats
 * errors and date-only text. The show-week-numbers choice is kept in the current user's registry,
 * and layout is corrected on load and for localization.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using OSIsoft.AF.UI;
using OSIsoft.AF.Time;
using Microsoft.Win32;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The fixed Guid attribute gives the class a stable identity for COM interop.
    /// </summary>
    [Guid("07F6C3C9-8D74-41a0-8F70-BEBD73CB3D68")]
    public class DateTimeDialog : AFFormBase
    {
        #region Win32Imports
        /// <summary>
        /// Fills lpRect with the screen bounds of a window; ShowDialog(int) uses it to place the
        /// dialog under a host window, and its return value is ignored.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int GetWindowRect(IntPtr hWnd, out RECT lpRect);
        /// <summary>
        /// Sequential layout with fields in Left, Top, Right, Bottom order matches the Win32 RECT,
        /// so the field order must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
        #endregion

        /// <summary>
        /// Registry value name under AFUICommonRegPath, written as 1 or 0.
        /// </summary>
        private const string kShowWeekKey = "Show Week";
        private AFMenu mAFMenu;
        /// <summary>
        /// True only while the Paste menu command runs; see the DateTimeString setter.
        /// </summary>
        private bool mPasting;
        /// <summary>
        /// The invariant TimeSpan format, giving text like 14:30:00 for the time picker.
        /// </summary>
        private const string kCommonTimeFormat = "c";

        private Button btnCancel;
        private Button btnOK;
        private MonthCalendar monthCalendar;
        private DateTimePicker datePicker;
        private DateTimePicker timePicker;
        private Button btnNow;
        private CheckBox cbxShowWeek;
        private Container components;

        /// <summary>
        /// Chooses which lower date bound OnLoad applies; it must be set before the dialog loads.
        /// </summary>
        protected bool mUseAFTime = true;

        #region Constructors
        public DateTimeDialog()
        {
            InitializeComponent();

            // Shrinks the calendar so it shows exactly one month.
            monthCalendar.Size = monthCalendar.SingleMonthSize;

            mAFMenu = new AFMenu();
            mAFMenu.Opened += mAFMenu_Opened;
            mAFMenu.ItemClicked += mAFMenu_ItemClicked;
            // One menu serves the form and both pickers, so a right-click on any of them offers
            // the same commands.
            this.ContextMenuStrip = mAFMenu;

            datePicker.ContextMenuStrip = mAFMenu;
            timePicker.ContextMenuStrip = mAFMenu;

            // A missing key or value leaves the box unchecked; checking it raises CheckedChanged,
            // which turns on week numbers and writes the value back.
            using (RegistryKey rkey = Registry.CurrentUser.OpenSubKey(UserSettings.AFUICommonRegPath))
            {
                if (rkey != null && (int)rkey.GetValue(kShowWeekKey, 0) != 0)
                    cbxShowWeek.Checked = true;
            }

            Control [] array = { btnNow, cbxShowWeek };
            // These two controls are left out of the base class layout pass because
            // AdjustTheControlsForLocalization places them itself.
            AddExcludedFromLayoutAdjustmentControl(array);
        }
        #endregion

        #region Designer
        /// <summary>
        /// The 1970 minimum dates set here are replaced in OnLoad.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DateTimeDialog));
            btnOK = new Button();
            btnCancel = new Button();
            monthCalendar = new MonthCalendar();
            datePicker = new DateTimePicker();
            timePicker = new DateTimePicker();
            btnNow = new Button();
            cbxShowWeek = new CheckBox();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Name = "btnOK";
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.CausesValidation = false;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            // 
            // monthCalendar
            // 
            resources.ApplyResources(monthCalendar, "monthCalendar");
            monthCalendar.MaxSelectionCount = 1;
            monthCalendar.MinDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            monthCalendar.Name = "monthCalendar";
            monthCalendar.ShowToday = false;
            monthCalendar.DateChanged += monthCalendar_DateChanged;
            monthCalendar.DateSelected += monthCalendar_DateSelected;
            // 
            // datePicker
            // 
            resources.ApplyResources(datePicker, "datePicker");
            datePicker.Format = DateTimePickerFormat.Short;
            datePicker.MinDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            datePicker.Name = "datePicker";
            datePicker.ShowUpDown = true;
            datePicker.ValueChanged += datePicker_ValueChanged;
            // 
            // timePicker
            // 
            resources.ApplyResources(timePicker, "timePicker");
            timePicker.Format = DateTimePickerFormat.Time;
            timePicker.MinDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            timePicker.Name = "timePicker";
            timePicker.ShowUpDown = true;
            // 
            // btnNow
            // 
            resources.ApplyResources(btnNow, "btnNow");
            btnNow.Name = "btnNow";
            btnNow.Click += btnNow_Click;
            // 
            // cbxShowWeek
            // 
            resources.ApplyResources(cbxShowWeek, "cbxShowWeek");
            cbxShowWeek.Name = "cbxShowWeek";
            cbxShowWeek.CheckedChanged += cbxShowWeek_CheckedChanged;
            // 
            // DateTimeDialog
            // 
            AcceptButton = btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            this.Controls.Add(cbxShowWeek);
            this.Controls.Add(btnNow);
            this.Controls.Add(timePicker);
            this.Controls.Add(datePicker);
            this.Controls.Add(monthCalendar);
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnOK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = "DateTimeDialog";
            SaveWindowState = false;
            ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Clipboard

        /// <summary>
        /// Hides Refresh and adds Copy and Paste on the first opening only; the Copy lookup keeps
        /// later openings from adding them twice.
        /// </summary>
        void mAFMenu_Opened(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = mAFMenu.FindMenuItem(AFMenu.MenuCommand.Refresh);
            if (mi != null)
            {
                mi.Visible = false;
            }

            mi = mAFMenu.FindMenuItem(AFMenu.MenuCommand.Copy);
            if (mi == null)
            {
                mAFMenu.AddMenuItem(mAFMenu.Items, AFMenu.MenuCommand.Copy);
                mAFMenu.AddMenuItem(mAFMenu.Items, AFMenu.MenuCommand.Paste);
            }
        }

        private bool Pasting
        {
            get { return mPasting; }
            set { mPasting = value; }
        }


        /// <summary>
        /// Commands are told apart by MergeIndex, which holds the MenuCommand value; any exception,
        /// including one the setter rethrows while pasting, is shown to the user.
        /// </summary>
        void mAFMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (mAFMenu == null)
                return;

            try
            {
                if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.Copy)
                {
                    Clipboard.SetText(DateTimeString);
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.Paste)
                {
                    // The previous flag is restored in finally so that an exception does not leave
                    // the dialog in paste mode.
                    bool prevPasting = Pasting;
                    try
                    {
                        Pasting = true;

                        string content = Clipboard.GetText();
                        DateTime dummy;
                        // Text the current culture cannot parse as a date and time is ignored, and
                        // the pickers keep their values.
                        if (DateTime.TryParse(content, out dummy)) // a kind of error checking
                            DateTimeString = content;
                    }
                    finally
                    {
                        Pasting = prevPasting;
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }
        #endregion

        #region Show Overloads
        
        /// <summary>
        /// The handle comes in as an int and the result goes back as a 4-byte integer for unmanaged
        /// callers; a zero handle means no host window, and the dialog is centered on its parent.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        public DialogResult ShowDialog(int hWnd)
        {
            if (hWnd == 0)
                return ShowDialog(Rectangle.Empty);

            RECT wrect;
            GetWindowRect((IntPtr)hWnd, out wrect);
            // For example, a window rect of left 100, top 50, right 500, bottom 350 becomes a
            // rectangle 400 wide and 300 high at (100, 50).
            return ShowDialog(Rectangle.FromLTRB(wrect.Left, wrect.Top, wrect.Right, wrect.Bottom));
        }
        public DialogResult ShowDialog(Rectangle parentRectangle)
        {
            return this.ShowDialog(null, parentRectangle);
        }
        public DialogResult ShowDialog(IWin32Window window, Rectangle parentRectangle)
        {
            if (parentRectangle.IsEmpty)
            {
                this.CenterToParent();
            }
            else
            {
                // Centers the dialog under the rectangle, one pixel below it: with left 100, width
                // 400, bottom 350 and a 300-wide dialog, the location is (150, 351).
                Point loc = new Point(parentRectangle.Left + (parentRectangle.Width / 2) - (this.Width / 2), parentRectangle.Bottom + 1);
                this.Location = loc;
            }
            return base.ShowDialog(window);
        }


        public override DialogResult ShowDialog(IWin32Window window)
        {
            // A dialog with no owner is centered on the screen.
            if (window == null)
            {
                this.StartPosition = FormStartPosition.CenterScreen;
            }
            return base.ShowDialog(window);
        }
        #endregion

        #region Time Properties

        public DateTime Value
        {
            get
            {
                // Only the date of datePicker and only the time of day of timePicker are used, so
                // whatever time datePicker holds has no effect.
                return DateTime.SpecifyKind(datePicker.Value.Date + timePicker.Value.TimeOfDay, DateTimeKind.Local);
            }
            set
            {
                // Both pickers get the whole value and each shows only its own part; the calendar
                // is then moved to the same day.
                datePicker.Value = value;
                timePicker.Value = value;
                monthCalendar.SetDate(datePicker.Value);
            }
        }

        [Localizable(true)]
        public string DateTimeString
        {
            get
            {
                DateTime dp = datePicker.Value;
                DateTime tp = timePicker.Value;
                // Built from the same two parts as Value, then formatted through AFTime's local
                // time.
                return new AFTime(new DateTime(dp.Year, dp.Month, dp.Day, tp.Hour, tp.Minute, tp.Second, tp.Millisecond, DateTimeKind.Local)).LocalTime.ToString();
            }
            set
            {
                string date;
                string time;
                DateTime dateTime = DateTime.MinValue;
                try
                {
                    // A false result, for null, blank or unparseable text, leaves all three
                    // controls unchanged.
                    if (GetDateAndTime(value, out date, out time, ref dateTime))
                    {
                        bool dateIsEmpty = string.IsNullOrEmpty(date);
                        if (!dateIsEmpty)
                            datePicker.Text = date;

                        if (!string.IsNullOrEmpty(time))
                            timePicker.Text = time;
                        else if (!dateIsEmpty && !Pasting)
                            timePicker.Value = dateTime;
                        monthCalendar.SetDate(datePicker.Value);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are swallowed for ordinary assignments but passed on while pasting so
                    // the menu handler can report them.
                    if (Pasting)
                        throw ex;
                }
            }
        }

        /// <summary>
        /// The whole string must parse in the current culture first. It is then split on spaces,
        /// and the first token TimeSpan.TryParse accepts is taken as the time. A lone time token
        /// gives time only. Otherwise the first other token that parses alone as a date becomes the
        /// date text. Time text always comes from the full parse, so 14:30 becomes 14:30:00. When
        /// no other token parses alone, only time is filled and true is still returned.
        /// </summary>
        private bool GetDateAndTime(string value, out string date, out string time, ref DateTime result)
        {
            date = string.Empty;
            time = string.Empty;
            
            if (value == null)
                return false;
            value = value.Trim();
            if (string.IsNullOrEmpty(value))
                return false;

            if (!DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
                return false;

            string[] elements = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (elements == null || elements.Length == 0)
                return false;

            bool haveTime = false;
            int timeElementIndex = -1;
            for (int i = 0; i < elements.Length; ++i)
            {
                string element = elements[i];
                TimeSpan tsValue = TimeSpan.Zero;
                // A bare number such as 5 also parses as a TimeSpan (five days), so such a token
                // can be taken as the time token.
                if (TimeSpan.TryParse(element, CultureInfo.CurrentCulture, out tsValue))
                {
                    haveTime = true;
                    timeElementIndex = i;
                    break;
                }
            }

            if (haveTime)
            {
                time = result.TimeOfDay.ToString(kCommonTimeFormat, CultureInfo.CurrentCulture);

                if (timeElementIndex == 0 && elements.Length == 1)
                    return true; // Time Only!

                for (int i = 0; i < elements.Length; ++i)
                {
                    if (i != timeElementIndex)
                    {
                        string element = elements[i];
                        DateTime dateValue;
                        if (DateTime.TryParse(element, CultureInfo.CurrentCulture, DateTimeStyles.None, out dateValue))
                        {
                            date = element;
                            return true;
                        }
                    }
                }
            }

            if (!haveTime) // to process A DATE ONLY string...
                date = result.Date.ToString(CultureInfo.CurrentCulture);

            return true;
        }

        #endregion

        public bool UseAFTime
        {
            get { return mUseAFTime; }
            set { mUseAFTime = value; }
        }

        #region Dispose
        /// <summary>
        /// Detaches the shared context menu from the form and both pickers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }

                this.ContextMenuStrip = null;
                datePicker.ContextMenuStrip = null;
                timePicker.ContextMenuStrip = null;
            }

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Does nothing until the form is visible. It finds the top of the highest control other
        /// than the calendar and the horizontal extent of all controls, then grows the form so the
        /// calendar clears that top by 8 pixels and fits the extent with 8 pixels on each side, and
        /// centers the calendar horizontally. Any exception is ignored.
        /// </summary>
        private void CenterMonthCalendar()
        {
            if (!Visible)
                return;

            try
            {
                int minY = int.MaxValue;
                int minX = int.MaxValue;
                int maxX = int.MinValue;
                foreach (Control aControl in Controls)
                {
                    if (aControl != null)
                    {
                        if (!aControl.Equals(monthCalendar))
                        {
                            if (aControl.Location.Y < minY)
                                minY = aControl.Location.Y;
                        }

                        if (aControl.Location.X < minX)
                            minX = aControl.Location.X;

                        if ((aControl.Location.X + aControl.Width) > maxX)
                            maxX = (aControl.Location.X + aControl.Width);
                    }
                }

                minY -= 8;

                bool extendVertically = monthCalendar.Bottom >= minY;
                if (extendVertically)
                {
                    minY += 8;

                    // For example, with the calendar bottom at 170 and the next control's top at
                    // 165, the height grows by 170 - 165 + 8 = 13.
                    int neededHeight = monthCalendar.Bottom - minY + 8;

                    if (neededHeight > 0)
                        Size = new Size(Width, Height + neededHeight);
                }

                // For example, controls spanning x = 10 to 210 need 216 pixels, so a 200-pixel
                // client area makes the form 16 pixels wider.
                int minControlWidth = maxX - minX + 8 + 8;

                // Guards the case of no controls, where maxX stays at int.MinValue.
                if (maxX > 0)
                {
                    int neededWidth = ClientRectangle.Width - minControlWidth;
                    if (neededWidth < 0)
                        Size = new Size(Width - neededWidth, Height);

                    int xLocation = (ClientRectangle.Width - monthCalendar.Width) / 2;
                    monthCalendar.Location = new Point(xLocation, monthCalendar.Location.Y);
                }
            }

            catch (Exception)
            {
            }
        }

        private void btnNow_Click(object sender, EventArgs e)
        {
            try
            {
                DateTime now = DateTime.Now;
                // Drops the fraction of a second, so a remainder of 4,500,000 ticks (0.45 s) is
                // removed.
                now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
                monthCalendar.SetDate(now);
                datePicker.Value = now;
                timePicker.Value = now;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Returns at once while Initializing is set, which it sets itself so nested calls do
        /// nothing. It spreads out Now and Show Week if they overlap, widens the form when the
        /// checkbox runs past the client area, then puts OK just left of Cancel. Layout errors are
        /// ignored.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();

            if (Initializing)
                return;

            if (!AutoLayoutChildren)
                return;

            try
            {
                Initializing = true;
                SuspendLayout();
                Control[] array = { btnNow, cbxShowWeek };
                if (DrawingHelper.OverlappingHorizontalControlsExist(array))
                {
                    DrawingHelper.LayoutControlsHorizontal(array, -1, true);
                }

                if (cbxShowWeek.Right > ClientSize.Width)
                {
                    var extra = cbxShowWeek.Right - ClientSize.Width;
                    MinimumSize = new Size(MinimumSize.Width + extra, MinimumSize.Height);
                    Width += extra;
                    // Resuming and suspending again applies the new width before the controls are
                    // centered against ClientSize.
                    ResumeLayout();
                    SuspendLayout();
                    DrawingHelper.CenterInWidth(array, ClientSize.Width, false);
                    CenterMonthCalendar();
                    DrawingHelper.CenterInWidth(datePicker, ClientSize.Width);
                    DrawingHelper.CenterInWidth(timePicker, ClientSize.Width);
                }

                // For example, Cancel at left 200, margins of 3 each and an OK width of 75 put OK
                // at 119; a negative result is clamped to 0.
                int newLeft = btnCancel.Left - btnCancel.Margin.Left - btnOK.Margin.Right - btnOK.Width;
                btnOK.Left = (newLeft >= 0) ? newLeft : 0;
            }
            catch (Exception)
            {
            }
            finally
            {
                ResumeLayout();
                Initializing = false;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            CenterMonthCalendar();
            try
            {
                // The lower bound is AFTime.MinValue, or the picker's own minimum when UseAFTime
                // is false; a failure leaves the 1970 bounds in place.
                DateTime minDateTime = (DateTime)AFTime.MinValue;
                if (!UseAFTime)
                    minDateTime = DateTimePicker.MinDateTime;

                datePicker.MinDate = minDateTime;
                timePicker.MinDate = minDateTime;
                monthCalendar.MinDate = minDateTime;
            }
            catch (Exception)
            {
            }
            // Turns on localization layout only after the load-time layout is done.
            AdjustControlsForLocalization = true;
        }
        #region Event Handlers
        /// <summary>
        /// Week numbers change the calendar width, so it is centered again; if the key cannot be
        /// created, the method returns before centering.
        /// </summary>
        private void cbxShowWeek_CheckedChanged(object sender, EventArgs e)
        {
            monthCalendar.ShowWeekNumbers = cbxShowWeek.Checked;
            using (RegistryKey rkey = Registry.CurrentUser.CreateSubKey(UserSettings.AFUICommonRegPath))
            {
                if (rkey == null)
                    return;

                rkey.SetValue(kShowWeekKey, cbxShowWeek.Checked ? 1 : 0);
            }
            CenterMonthCalendar();
        }
        /// <summary>
        /// MaxSelectionCount is 1, so the start is the chosen day; its midnight time does not
        /// affect Value, which takes only the date from datePicker.
        /// </summary>
        private void monthCalendar_DateChanged(object sender, DateRangeEventArgs e)
        {
            try
            {
                datePicker.Value = e.Start;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        private void monthCalendar_DateSelected(object sender, DateRangeEventArgs e)
        {
            try
            {
                datePicker.Value = e.Start;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Keeps the calendar on the picker's day when the date is changed by typing or paste.
        /// </summary>
        private void datePicker_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                monthCalendar.SetDate(datePicker.Value);
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }
        #endregion

        /// <summary>
        /// Opens the dialog's help topic only when the base handler has not handled the request,
        /// then marks it handled.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);

            if (hevent.Handled)
                return;

            AFHelp.ShowHelpTopic("AF.chm", "GUID-68B3E0FC-763C-4D98-A394-0F3137BDBDF8.html");
            hevent.Handled = true;
        }
    }
}
