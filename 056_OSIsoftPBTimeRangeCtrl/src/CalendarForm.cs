/*
 * Shows a borderless pop-up month calendar whose 42 day buttons, month header and PIDateTimePicker
 * all follow one shared date, mDateTime. Paging buttons, clicks on a day cell, the SelectedDate
 * setter and the picker's ValueChanged handler each change that date and then call
 * UpdateCalendarLayout, which rewrites the header and has SetMonthNav refill the six-by-seven
 * grid. SelectThis then marks the chosen day. Each cell carries its own DateTime in Tag, so
 * SetMonthNav must fill the grid before SelectThis or a click reads it. OK raises DateChanged with
 * mDateTime, while OK, Cancel and losing focus only hide the form, so it keeps its month,
 * selection and time mode for the next showing.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;
using System.ComponentModel;

namespace OSIsoft.PB.TimeRangeCtrl
{
    /// <summary>
    /// The form moves itself to the mouse pointer each time it is activated and hides when it is
    /// deactivated. Because it is hidden rather than closed, an instance can be shown again with
    /// its last state intact.
    /// </summary>
    public class CalendarForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The date the grid shows and OK reports; its month decides which cells are drawn as the
        /// current month. The constructor, SelectedDate, paging, day clicks and picker changes all
        /// write it. Paging keeps the day of month where that month has it, and clicking a cell
        /// from a neighbouring month sets it to midnight of that day.
        /// </summary>
        private DateTime mDateTime;
        private DateTime mMinDate;
        private DateTime mMaxDate;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// This nested delegate named EventHandler hides System.EventHandler inside the class,
        /// which is why InitializeComponent spells out System.EventHandler for ordinary control
        /// events. Its argument carries a start and an end date.
        /// </summary>
        [Serializable]
        public delegate void EventHandler ( object sender, DateRangeEventArgs e );
        /// <summary>
        /// Raised only from butOk_Click, and only when at least one handler is attached. Start and
        /// end of its arguments are both mDateTime, so a single point in time is reported, not a
        /// span.
        /// </summary>
        public event EventHandler DateChanged;

        /// <summary>
        /// The getter returns mDateTime, which no longer equals the value a caller set once the
        /// user pages or clicks a day. The setter stores the value, pushes it into the picker,
        /// redraws the grid for its month and then highlights it. SelectThis must come after
        /// UpdateCalendarLayout because it matches against the Tags that SetMonthNav writes; run
        /// earlier, it would compare against the previous month's cells and highlight nothing.
        /// </summary>
        public DateTime SelectedDate
        {
            get
            {
                return this.mDateTime;
            }
            set
            {
                mDateTime = value;
                // If the picker raises ValueChanged for this assignment,
                // piDateTimePicker1_ValueChanged repeats the next two steps with the same value,
                // which only repaints the same state again.
                this.piDateTimePicker1.Value = value;
                UpdateCalendarLayout();
                SelectThis(piDateTimePicker1.Value);
            }
        }
        public DateTime MaxDate
        {
            get
            {
                return this.mMaxDate;
            }
            set
            {
                this.mMaxDate = value;
            }
        }
        public DateTime MinDate
        {
            get
            {
                return this.mMinDate;
            }
            set
            {
                this.mMinDate = value;
            }
        }
        /// <summary>
        /// InitializeComponent has to run first so that every control referenced below exists. The
        /// picker value written here replaces the fixed value the designer code assigned, and
        /// UpdateCalendarLayout fills every cell's Tag so that clicks and SelectThis never meet an
        /// empty cell. No cell is highlighted until a date is selected through SelectedDate, the
        /// picker or a click.
        /// </summary>
        public CalendarForm ()
        {
            InitializeComponent();
            mDateTime = DateTime.Now;
            // Resource.sToday is joined directly to the short date, so any separator or trailing
            // space has to be part of the resource text. The label is set only here, so it keeps
            // the date of construction while the instance lives.
            this.labToday.Text = Resource.sToday +
                                mDateTime.ToShortDateString();
            this.piDateTimePicker1.Value = mDateTime;
            UpdateCalendarLayout();
        }

        /// <summary>
        /// Returns the full localized month name from Resource for the month of dtVal.
        /// DateTime.Month is 1 to 12 for any valid DateTime, so one case always matches and the
        /// empty starting value is not returned.
        /// </summary>
        string GetMonthTextFull ( DateTime dtVal )
        {
            string sVal = "";
            switch (dtVal.Month)
            {
                case 1:
                    sVal = Resource.sJanuary;
                    break;
                case 2:
                    sVal = Resource.sFebruary;
                    break;
                case 3:
                    sVal = Resource.sMarch;
                    break;
                case 4:
                    sVal = Resource.sApril;
                    break;
                case 5:
                    sVal = Resource.sMay;
                    break;
                case 6:
                    sVal = Resource.sJune;
                    break;
                case 7:
                    sVal = Resource.sJuly;
                    break;
                case 8:
                    sVal = Resource.sAugust;
                    break;
                case 9:
                    sVal = Resource.sSeptember;
                    break;
                case 10:
                    sVal = Resource.sOctober;
                    break;
                case 11:
                    sVal = Resource.sNovember;
                    break;
                case 12:
                    sVal = Resource.sDecember;
                    break;
            }
            return sVal;
        }

        /// <summary>
        /// The header reads month name, a comma and space, then the year formatted for the current
        /// culture; for April 2009 it shows the April resource text followed by ", 2009".
        /// SetMonthNav then repaints all 42 cells. Every change to mDateTime in this class is
        /// followed by a call here, and new code that changes mDateTime needs the same call to keep
        /// the header and grid in step.
        /// </summary>
        void UpdateCalendarLayout ()
        {
            this.labMMYYYY.Text = GetMonthTextFull(mDateTime) + ", "
                                + mDateTime.Year.ToString(CultureInfo.CurrentCulture);
            SetMonthNav();
        }

        /// <summary>
        /// Maps a one-based cell index, counted row by row with seven cells per row, to the button
        /// in that grid position; 42 cells cover six weeks. For idx 9, Col is 8 % 7 = 1 and the row
        /// is 8 / 7 = 1, the second cell of the second week; idx 42 gives column 6, row 5. Indexes
        /// above 42 return null. The cast relies on InitializeComponent placing one Button at each
        /// of the 42 positions, and the callers in this class pass only 1 to 42.
        /// </summary>
        Button GetLabelAt ( Int32 idx )
        {
            if (idx <= 42)
            {
                int Col = (idx - 1) % 7;
                int idy = (idx - 1) / 7;
                return (Button)this.tableLayoutDates.GetControlFromPosition(Col, idy);
            }
            else
                return null;
        }


        /// <summary>
        /// Fills the six-week grid for the month of mDateTime in three passes that share one
        /// running date and one cell index: days from the previous month, the month itself, then
        /// days of the next month up to cell 42. Neighbouring-month cells get the Control
        /// background, in-month cells get HighlightText, and a cell equal to today's date gets red
        /// text. Every Tag is overwritten with that cell's midnight date. Example, April 2009: the
        /// 1st is a Wednesday, so weekday is 3 and the grid starts on 29 March; cells 1 to 3 hold
        /// 29 to 31 March, cells 4 to 33 hold April 1 to 30, and cells 34 to 42 hold May 1 to 9.
        /// </summary>
        void SetMonthNav ()
        {
            int lDaysInMonth = DateTime.DaysInMonth(mDateTime.Year, mDateTime.Month);
            DateTime dtStartFirstWeek = new DateTime(mDateTime.Year, mDateTime.Month, 1);
            DayOfWeek dtWeekValue = dtStartFirstWeek.DayOfWeek;
            // labelChar is the one-based cell index passed to GetLabelAt, shared by all three
            // loops so each one continues where the previous stopped.
            Int32 labelChar = 1;
            Int32 weekday = 0;

            // Turns the weekday of the 1st into the number of cells that precede it, with Sunday
            // in the first column; the values equal DayOfWeek's own numbering, Sunday 0 through
            // Saturday 6.
            switch (dtWeekValue)
            {
                case DayOfWeek.Sunday:
                    weekday = 0;
                    break;
                case DayOfWeek.Monday:
                    weekday = 1;
                    break;
                case DayOfWeek.Tuesday:
                    weekday = 2;
                    break;
                case DayOfWeek.Wednesday:
                    weekday = 3;
                    break;
                case DayOfWeek.Thursday:
                    weekday = 4;
                    break;
                case DayOfWeek.Friday:
                    weekday = 5;
                    break;
                case DayOfWeek.Saturday:
                    weekday = 6;
                    break;
            }
            Button label = null;

            // Stepping back weekday days puts the running date on the Sunday that begins the first
            // row. When the month starts on a Sunday, weekday is 0, nothing from the previous
            // month is shown and the loop below does not run.
            if (weekday > 0) // Write day from previous month
                dtStartFirstWeek = dtStartFirstWeek.AddDays((Double)weekday * -1.0);

            // Because labelChar starts at 1, this loop runs exactly weekday times, covering cells
            // 1 to weekday.
            while (labelChar <= weekday)
            {
                label = GetLabelAt(labelChar);
                if (label != null)
                {
                    label.BackColor = SystemColors.Control;
                    label.ForeColor = SystemColors.ControlText;
                    label.Text = dtStartFirstWeek.Day.ToString(CultureInfo.CurrentCulture);
                    label.Tag = dtStartFirstWeek;
                    // Day, month and year are compared with the clock separately, and DateTime.Now
                    // is read again for each comparison, so only the cell matching today's full
                    // date turns red.
                    if (dtStartFirstWeek.Day.Equals(DateTime.Now.Day))
                        if (dtStartFirstWeek.Month.Equals(DateTime.Now.Month))
                            if (dtStartFirstWeek.Year.Equals(DateTime.Now.Year))
                                label.ForeColor = Color.Red;
                }
                // The running date advances in step with the cell index, so after this loop it
                // holds the 1st of the displayed month.
                dtStartFirstWeek = dtStartFirstWeek.AddDays(1.0);
                ++labelChar;
            }

            // Write current month day
            for (Int32 iNowday = 1; iNowday <= lDaysInMonth; ++iNowday)
            {
                // iNowday only counts the month's days; the cell index and running date advance
                // together. At most 6 leading cells plus 31 days make 37, so this loop never
                // reaches past cell 42.
                label = GetLabelAt(labelChar);
                if (label != null)
                {
                    // HighlightText marks an in-month cell that is not selected; SelectThis uses
                    // the same colour to clear an earlier selection, so the two must stay the
                    // same.
                    label.BackColor = SystemColors.HighlightText;
                    label.ForeColor = SystemColors.ControlText;
                    label.Text = dtStartFirstWeek.Day.ToString(CultureInfo.CurrentCulture);
                    label.Tag = dtStartFirstWeek;
                    if (dtStartFirstWeek.Day.Equals(DateTime.Now.Day))
                        if (dtStartFirstWeek.Month.Equals(DateTime.Now.Month))
                            if (dtStartFirstWeek.Year.Equals(DateTime.Now.Year))
                                label.ForeColor = Color.Red;
                }
                ++labelChar;
                dtStartFirstWeek = dtStartFirstWeek.AddDays(1.0);
            }

            // Write rest of month
            while (labelChar <= 42)
            {
                // The remaining cells take the following month's days, from 5 cells (6 leading
                // cells plus 31 days) up to 14, as with a 28-day February that starts on a Sunday
                // and leaves cells 29 to 42.
                label = GetLabelAt(labelChar);
                if (label != null)
                {
                    label.BackColor = SystemColors.Control;
                    label.ForeColor = SystemColors.ControlText;
                    label.Text = dtStartFirstWeek.Day.ToString(CultureInfo.CurrentCulture);
                    label.Tag = dtStartFirstWeek;
                    if (dtStartFirstWeek.Day.Equals(DateTime.Now.Day))
                        if (dtStartFirstWeek.Month.Equals(DateTime.Now.Month))
                            if (dtStartFirstWeek.Year.Equals(DateTime.Now.Year))
                                label.ForeColor = Color.Red;
                }
                ++labelChar;
                dtStartFirstWeek = dtStartFirstWeek.AddDays(1.0);
            }
        }

        /// <summary>
        /// AddMonths keeps the day of month but clamps it to the target month's length, so 31 March
        /// becomes 28 or 29 February. The grid is redrawn but SelectThis is not called, so no cell
        /// carries the Highlight colour after paging. Because OK reports mDateTime, paging alone
        /// moves the reported date by one month, keeping its time of day.
        /// </summary>
        private void butPrev_Click ( object sender, EventArgs e )
        {
            mDateTime = mDateTime.AddMonths(-1);
            UpdateCalendarLayout();
        }

        /// <summary>
        /// Same as butPrev_Click one month forward; 31 January becomes 28 or 29 February, and
        /// paging back from there gives the 28th or 29th of January, not the 31st.
        /// </summary>
        private void butNext_Click ( object sender, EventArgs e )
        {
            mDateTime = mDateTime.AddMonths(1);
            UpdateCalendarLayout();
        }

        /// <summary>
        /// Scans all 42 cells. The cell whose Tag has the same year, month and day as pSelDate gets
        /// the Highlight background and the picker is set to pSelDate; other cells of that month
        /// are reset to HighlightText, which clears any earlier selection. Cells outside that month
        /// keep the colours SetMonthNav gave them. If pSelDate is not among the six displayed
        /// weeks, nothing is highlighted and the picker is left alone. Each Tag must already hold a
        /// DateTime, which the constructor's first layout ensures.
        /// </summary>
        private void SelectThis ( DateTime pSelDate )
        {
            for (Int32 dayidx = 1; dayidx <= 42; dayidx++)
            {
                Button label = GetLabelAt(dayidx);
                DateTime dt = (DateTime)label.Tag;
                if (dt.Day.Equals(pSelDate.Day)
                    && dt.Month.Equals(pSelDate.Month)
                    && dt.Year.Equals(pSelDate.Year))
                {
                    label.BackColor = SystemColors.Highlight;
                    // The picker receives pSelDate itself rather than the cell's midnight Tag, so
                    // a time of day in pSelDate is kept.
                    this.piDateTimePicker1.Value = pSelDate;
                }
                else
                {
                    // Only month
                    if (dt.Month.Equals(pSelDate.Month))
                        label.BackColor = SystemColors.HighlightText;
                }
            }
        }

        /// <summary>
        /// Shared click handler of all 42 day cells; sender is the clicked button and its Tag gives
        /// the date at midnight. A click inside the displayed month only moves the highlight. A
        /// click on a cell from a neighbouring month first switches the grid to that month, so the
        /// date lands in a current-month cell before it is highlighted.
        /// </summary>
        private void labDaySel_Click ( object sender, EventArgs e )
        {
            Button label = sender as Button;
            DateTime dtVal = (DateTime)label.Tag;

            // Only months are compared because the six displayed weeks span at most three
            // consecutive months, so none of them repeats the displayed month in another year.
            if (dtVal.Month.Equals(mDateTime.Month))
            {
                // This path does not assign mDateTime itself. It changes only if setting the
                // picker inside SelectThis leads to piDateTimePicker1_ValueChanged, which copies
                // the picker's value back.
                SelectThis(dtVal);
                return;
            }
            // Here mDateTime becomes midnight of the clicked day, and the redraw must come before
            // SelectThis so the Tags belong to the new month. Example: with April 2009 shown,
            // clicking cell 34 (1 May) redraws May 2009, whose 1st is a Friday, so weekday is 5
            // and 1 May is highlighted in cell 6.
            mDateTime = dtVal;
            UpdateCalendarLayout();
            SelectThis(dtVal);
        }

        /// <summary>
        /// The picker is the other way to edit the date, so its value, time of day included,
        /// becomes mDateTime and the grid follows it. SelectThis then assigns the picker the same
        /// value it was just read from.
        /// </summary>
        private void piDateTimePicker1_ValueChanged ( object sender, EventArgs e )
        {
            this.mDateTime = this.piDateTimePicker1.Value;
            UpdateCalendarLayout();
            SelectThis(piDateTimePicker1.Value);
        }

        /// <summary>
        /// Hides without raising DateChanged. mDateTime keeps any paging or clicks made before
        /// Cancel, so the SelectedDate getter and a later OK see them.
        /// </summary>
        private void butCancel_Click ( object sender, EventArgs e )
        {
            this.Hide();
        }

        /// <summary>
        /// Event arguments are built only when someone listens. With PI time selected, the picker's
        /// relative-time validation runs before mDateTime is read into the arguments. The form
        /// hides whether or not the event was raised.
        /// </summary>
        private void butOk_Click ( object sender, EventArgs e )
        {
            if (DateChanged != null)
            {
                if (this.radioPITime.Checked)
                {
                    this.piDateTimePicker1.ValidatePiRelativeTime();
                }
                DateRangeEventArgs evtArgs = new DateRangeEventArgs(mDateTime, mDateTime);
                // The sender passed on is the OK button that raised Click, not the form.
                DateChanged(sender, evtArgs);
            }
            this.Hide();
        }

        /// <summary>
        /// Each activation copies the PI-time radio state into the picker and moves the form's
        /// top-left corner to the mouse pointer. Cursor.Position is in screen coordinates, the same
        /// space as the Location of a top-level form, so the pop-up opens at the pointer.
        /// </summary>
        private void CalendarForm_Activated ( object sender, EventArgs e )
        {
            this.piDateTimePicker1.PITimeMode = this.radioPITime.Checked;
            this.Location = new Point(Cursor.Position.X, Cursor.Position.Y);
        }

        /// <summary>
        /// Hiding on deactivation makes the form behave as a pop-up. Clicking anywhere outside it
        /// dismisses it without raising DateChanged.
        /// </summary>
        private void CalendarForm_Deactivate ( object sender, EventArgs e )
        {
            this.Hide();
        }

        /// <summary>
        /// CheckedChanged is raised both when a radio button becomes checked and when it is
        /// cleared. These handlers ignore Checked and set their own mode on either change; the
        /// Activated handler reapplies the mode from radioPITime.Checked.
        /// </summary>
        private void radioClockTime_CheckedChanged ( object sender, EventArgs e )
        {
            this.piDateTimePicker1.PITimeMode = false;

        }

        /// <summary>
        /// Counterpart of radioClockTime_CheckedChanged for PI time mode; it also runs when this
        /// button is cleared.
        /// </summary>
        private void radioPITime_CheckedChanged ( object sender, EventArgs e )
        {
            this.piDateTimePicker1.PITimeMode = true;

        }

        #region Dispose
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose ( bool disposing )
        {
            // Only an explicit Dispose (disposing true) releases the container's components. The
            // base call then disposes the form and its child controls.
            if (disposing && components != null)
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
        private void InitializeComponent ()
        {
            // Layout, text and sizes for each control come from the form's resource file through
            // ApplyResources, keyed by the string passed with each call, so renaming a key here
            // needs a matching key in the resources.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalendarForm));
            this.flowLayoutHeader = new System.Windows.Forms.FlowLayoutPanel();
            this.butPrev = new System.Windows.Forms.Button();
            this.labMMYYYY = new System.Windows.Forms.Label();
            this.butNext = new System.Windows.Forms.Button();
            this.flowLayoutSunSat = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.tableLayoutDates = new System.Windows.Forms.TableLayoutPanel();
            this.label10 = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Button();
            this.label15 = new System.Windows.Forms.Button();
            this.label16 = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Button();
            this.label18 = new System.Windows.Forms.Button();
            this.label19 = new System.Windows.Forms.Button();
            this.label20 = new System.Windows.Forms.Button();
            this.label22 = new System.Windows.Forms.Button();
            this.label23 = new System.Windows.Forms.Button();
            this.label24 = new System.Windows.Forms.Button();
            this.label25 = new System.Windows.Forms.Button();
            this.label26 = new System.Windows.Forms.Button();
            this.label27 = new System.Windows.Forms.Button();
            this.label28 = new System.Windows.Forms.Button();
            this.label29 = new System.Windows.Forms.Button();
            this.label30 = new System.Windows.Forms.Button();
            this.label31 = new System.Windows.Forms.Button();
            this.label32 = new System.Windows.Forms.Button();
            this.label33 = new System.Windows.Forms.Button();
            this.label34 = new System.Windows.Forms.Button();
            this.label35 = new System.Windows.Forms.Button();
            this.label36 = new System.Windows.Forms.Button();
            this.label37 = new System.Windows.Forms.Button();
            this.label38 = new System.Windows.Forms.Button();
            this.label39 = new System.Windows.Forms.Button();
            this.label40 = new System.Windows.Forms.Button();
            this.label41 = new System.Windows.Forms.Button();
            this.label42 = new System.Windows.Forms.Button();
            this.label43 = new System.Windows.Forms.Button();
            this.label44 = new System.Windows.Forms.Button();
            this.label45 = new System.Windows.Forms.Button();
            this.label46 = new System.Windows.Forms.Button();
            this.label47 = new System.Windows.Forms.Button();
            this.label48 = new System.Windows.Forms.Button();
            this.label49 = new System.Windows.Forms.Button();
            this.label50 = new System.Windows.Forms.Button();
            this.labDaySel = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Button();
            this.label21 = new System.Windows.Forms.Button();
            this.labToday = new System.Windows.Forms.Label();
            this.butCancel = new System.Windows.Forms.Button();
            this.butOk = new System.Windows.Forms.Button();
            this.radioClockTime = new System.Windows.Forms.RadioButton();
            this.radioPITime = new System.Windows.Forms.RadioButton();
            this.piDateTimePicker1 = new PIDateTimePicker();
            // Layout of the three panels and the form is suspended during setup and resumed by the
            // ResumeLayout calls at the end, so it is computed once rather than after every
            // change.
            this.flowLayoutHeader.SuspendLayout();
            this.flowLayoutSunSat.SuspendLayout();
            this.tableLayoutDates.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutHeader
            // 
            this.flowLayoutHeader.BackColor = System.Drawing.SystemColors.HotTrack;
            this.flowLayoutHeader.Controls.Add(this.butPrev);
            this.flowLayoutHeader.Controls.Add(this.labMMYYYY);
            this.flowLayoutHeader.Controls.Add(this.butNext);
            resources.ApplyResources(this.flowLayoutHeader, "flowLayoutHeader");
            this.flowLayoutHeader.Name = "flowLayoutHeader";
            // 
            // butPrev
            // 
            this.butPrev.BackColor = System.Drawing.SystemColors.HotTrack;
            resources.ApplyResources(this.butPrev, "butPrev");
            this.butPrev.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.butPrev.Name = "butPrev";
            this.butPrev.UseVisualStyleBackColor = false;
            this.butPrev.Click += new System.EventHandler(this.butPrev_Click);
            // 
            // labMMYYYY
            // 
            resources.ApplyResources(this.labMMYYYY, "labMMYYYY");
            this.labMMYYYY.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.labMMYYYY.Name = "labMMYYYY";
            // 
            // butNext
            // 
            this.butNext.BackColor = System.Drawing.SystemColors.HotTrack;
            resources.ApplyResources(this.butNext, "butNext");
            this.butNext.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.butNext.Name = "butNext";
            this.butNext.UseVisualStyleBackColor = false;
            this.butNext.Click += new System.EventHandler(this.butNext_Click);
            // 
            // flowLayoutSunSat
            // 
            this.flowLayoutSunSat.Controls.Add(this.label1);
            this.flowLayoutSunSat.Controls.Add(this.label2);
            this.flowLayoutSunSat.Controls.Add(this.label3);
            this.flowLayoutSunSat.Controls.Add(this.label4);
            this.flowLayoutSunSat.Controls.Add(this.label5);
            this.flowLayoutSunSat.Controls.Add(this.label6);
            this.flowLayoutSunSat.Controls.Add(this.label7);
            this.flowLayoutSunSat.Controls.Add(this.label8);
            resources.ApplyResources(this.flowLayoutSunSat, "flowLayoutSunSat");
            this.flowLayoutSunSat.Name = "flowLayoutSunSat";
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.SystemColors.HotTrack;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.SystemColors.HotTrack;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.SystemColors.HotTrack;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            this.label4.ForeColor = System.Drawing.SystemColors.HotTrack;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            this.label5.ForeColor = System.Drawing.SystemColors.HotTrack;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            this.label6.ForeColor = System.Drawing.SystemColors.HotTrack;
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            this.label7.ForeColor = System.Drawing.SystemColors.HotTrack;
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            this.label8.BackColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // tableLayoutDates
            // 
            resources.ApplyResources(this.tableLayoutDates, "tableLayoutDates");
            // Each of the 42 day buttons is placed at a fixed (column, row) position, covering
            // columns 0 to 6 and rows 0 to 5 once each. GetLabelAt depends on this to find a
            // Button at every index 1 to 42. Field names do not follow cell order: labDaySel is
            // cell (0,0), label13 is (4,0) and label21 is (5,1).
            this.tableLayoutDates.Controls.Add(this.label10, 1, 0);
            this.tableLayoutDates.Controls.Add(this.label11, 2, 0);
            this.tableLayoutDates.Controls.Add(this.label12, 3, 0);
            this.tableLayoutDates.Controls.Add(this.label14, 5, 0);
            this.tableLayoutDates.Controls.Add(this.label15, 6, 0);
            this.tableLayoutDates.Controls.Add(this.label16, 0, 1);
            this.tableLayoutDates.Controls.Add(this.label17, 1, 1);
            this.tableLayoutDates.Controls.Add(this.label18, 2, 1);
            this.tableLayoutDates.Controls.Add(this.label19, 3, 1);
            this.tableLayoutDates.Controls.Add(this.label20, 4, 1);
            this.tableLayoutDates.Controls.Add(this.label22, 6, 1);
            this.tableLayoutDates.Controls.Add(this.label23, 0, 2);
            this.tableLayoutDates.Controls.Add(this.label24, 1, 2);
            this.tableLayoutDates.Controls.Add(this.label25, 2, 2);
            this.tableLayoutDates.Controls.Add(this.label26, 3, 2);
            this.tableLayoutDates.Controls.Add(this.label27, 4, 2);
            this.tableLayoutDates.Controls.Add(this.label28, 5, 2);
            this.tableLayoutDates.Controls.Add(this.label29, 6, 2);
            this.tableLayoutDates.Controls.Add(this.label30, 0, 3);
            this.tableLayoutDates.Controls.Add(this.label31, 1, 3);
            this.tableLayoutDates.Controls.Add(this.label32, 2, 3);
            this.tableLayoutDates.Controls.Add(this.label33, 3, 3);
            this.tableLayoutDates.Controls.Add(this.label34, 4, 3);
            this.tableLayoutDates.Controls.Add(this.label35, 5, 3);
            this.tableLayoutDates.Controls.Add(this.label36, 6, 3);
            this.tableLayoutDates.Controls.Add(this.label37, 0, 4);
            this.tableLayoutDates.Controls.Add(this.label38, 1, 4);
            this.tableLayoutDates.Controls.Add(this.label39, 2, 4);
            this.tableLayoutDates.Controls.Add(this.label40, 3, 4);
            this.tableLayoutDates.Controls.Add(this.label41, 4, 4);
            this.tableLayoutDates.Controls.Add(this.label42, 5, 4);
            this.tableLayoutDates.Controls.Add(this.label43, 6, 4);
            this.tableLayoutDates.Controls.Add(this.label44, 0, 5);
            this.tableLayoutDates.Controls.Add(this.label45, 1, 5);
            this.tableLayoutDates.Controls.Add(this.label46, 2, 5);
            this.tableLayoutDates.Controls.Add(this.label47, 3, 5);
            this.tableLayoutDates.Controls.Add(this.label48, 4, 5);
            this.tableLayoutDates.Controls.Add(this.label49, 5, 5);
            this.tableLayoutDates.Controls.Add(this.label50, 6, 5);
            this.tableLayoutDates.Controls.Add(this.labDaySel, 0, 0);
            this.tableLayoutDates.Controls.Add(this.label13, 4, 0);
            this.tableLayoutDates.Controls.Add(this.label21, 5, 1);
            this.tableLayoutDates.Name = "tableLayoutDates";
            // 
            // label10
            // 
            this.label10.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            this.label10.UseCompatibleTextRendering = true;
            // Every day button is wired to labDaySel_Click. A cell added to the grid needs the
            // same wiring and a position that GetLabelAt covers, or its Tag is never set.
            this.label10.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label11
            // 
            this.label11.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            this.label11.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label12
            // 
            this.label12.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            this.label12.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label14
            // 
            this.label14.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            this.label14.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label15
            // 
            this.label15.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            this.label15.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label16
            // 
            this.label16.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            this.label16.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label17
            // 
            this.label17.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            this.label17.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label18
            // 
            this.label18.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            this.label18.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label19
            // 
            this.label19.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            this.label19.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label20
            // 
            this.label20.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            this.label20.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label22
            // 
            this.label22.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            this.label22.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label23
            // 
            this.label23.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            this.label23.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label24
            // 
            this.label24.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            this.label24.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label25
            // 
            this.label25.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label25, "label25");
            this.label25.Name = "label25";
            this.label25.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label26
            // 
            this.label26.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label26, "label26");
            this.label26.Name = "label26";
            this.label26.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label27
            // 
            this.label27.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label27, "label27");
            this.label27.Name = "label27";
            this.label27.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label28
            // 
            this.label28.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label28, "label28");
            this.label28.Name = "label28";
            this.label28.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label29
            // 
            this.label29.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label29, "label29");
            this.label29.Name = "label29";
            this.label29.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label30
            // 
            this.label30.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label30, "label30");
            this.label30.Name = "label30";
            this.label30.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label31
            // 
            this.label31.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label31, "label31");
            this.label31.Name = "label31";
            this.label31.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label32
            // 
            this.label32.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label32, "label32");
            this.label32.Name = "label32";
            this.label32.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label33
            // 
            this.label33.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label33, "label33");
            this.label33.Name = "label33";
            this.label33.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label34
            // 
            this.label34.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label34, "label34");
            this.label34.Name = "label34";
            this.label34.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label35
            // 
            this.label35.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label35, "label35");
            this.label35.Name = "label35";
            this.label35.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label36
            // 
            this.label36.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label36, "label36");
            this.label36.Name = "label36";
            this.label36.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label37
            // 
            this.label37.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label37, "label37");
            this.label37.Name = "label37";
            this.label37.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label38
            // 
            this.label38.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label38, "label38");
            this.label38.Name = "label38";
            this.label38.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label39
            // 
            this.label39.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label39, "label39");
            this.label39.Name = "label39";
            this.label39.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label40
            // 
            this.label40.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label40, "label40");
            this.label40.Name = "label40";
            this.label40.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label41
            // 
            this.label41.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label41, "label41");
            this.label41.Name = "label41";
            this.label41.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label42
            // 
            this.label42.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label42, "label42");
            this.label42.Name = "label42";
            this.label42.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label43
            // 
            this.label43.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label43, "label43");
            this.label43.Name = "label43";
            this.label43.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label44
            // 
            this.label44.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label44, "label44");
            this.label44.Name = "label44";
            this.label44.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label45
            // 
            this.label45.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label45, "label45");
            this.label45.Name = "label45";
            this.label45.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label46
            // 
            this.label46.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label46, "label46");
            this.label46.Name = "label46";
            this.label46.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label47
            // 
            this.label47.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label47, "label47");
            this.label47.Name = "label47";
            this.label47.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label48
            // 
            this.label48.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label48, "label48");
            this.label48.Name = "label48";
            this.label48.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label49
            // 
            this.label49.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label49, "label49");
            this.label49.Name = "label49";
            this.label49.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label50
            // 
            this.label50.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label50, "label50");
            this.label50.Name = "label50";
            this.label50.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // labDaySel
            // 
            this.labDaySel.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.labDaySel, "labDaySel");
            this.labDaySel.Name = "labDaySel";
            this.labDaySel.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label13
            // 
            this.label13.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            this.label13.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // label21
            // 
            this.label21.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            this.label21.Click += new System.EventHandler(this.labDaySel_Click);
            // 
            // labToday
            // 
            this.labToday.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            resources.ApplyResources(this.labToday, "labToday");
            this.labToday.Name = "labToday";
            // 
            // butCancel
            // 
            resources.ApplyResources(this.butCancel, "butCancel");
            this.butCancel.BackColor = System.Drawing.SystemColors.Control;
            this.butCancel.Name = "butCancel";
            this.butCancel.UseVisualStyleBackColor = false;
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // butOk
            // 
            resources.ApplyResources(this.butOk, "butOk");
            this.butOk.Name = "butOk";
            this.butOk.UseVisualStyleBackColor = true;
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // radioClockTime
            // 
            resources.ApplyResources(this.radioClockTime, "radioClockTime");
            // The clock-time button starts checked, matching the PITimeMode false set on the
            // picker below. Its CheckedChanged handler is attached only after this assignment, so
            // the handler does not run during setup.
            this.radioClockTime.Checked = true;
            this.radioClockTime.Name = "radioClockTime";
            this.radioClockTime.TabStop = true;
            this.radioClockTime.UseVisualStyleBackColor = true;
            this.radioClockTime.CheckedChanged += new System.EventHandler(this.radioClockTime_CheckedChanged);
            // 
            // radioPITime
            // 
            resources.ApplyResources(this.radioPITime, "radioPITime");
            this.radioPITime.Name = "radioPITime";
            this.radioPITime.TabStop = true;
            this.radioPITime.UseVisualStyleBackColor = true;
            this.radioPITime.CheckedChanged += new System.EventHandler(this.radioPITime_CheckedChanged);
            // 
            // piDateTimePicker1
            // 
            resources.ApplyResources(this.piDateTimePicker1, "piDateTimePicker1");
            this.piDateTimePicker1.Name = "piDateTimePicker1";
            this.piDateTimePicker1.PITimeMode = false;
            // The constructor overwrites this value with the current time as soon as
            // InitializeComponent returns. The ValueChanged handler is attached on the next line,
            // so this assignment does not reach piDateTimePicker1_ValueChanged.
            this.piDateTimePicker1.Value = new System.DateTime(2009, 4, 6, 17, 42, 51, 569);
            // The picker declares its own nested delegate type, which is why the handler is
            // wrapped in PIDateTimePicker.EventHandler rather than System.EventHandler.
            this.piDateTimePicker1.ValueChanged += new OSIsoft.PB.TimeRangeCtrl.PIDateTimePicker.EventHandler(this.piDateTimePicker1_ValueChanged);
            // 
            // CalendarForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.HighlightText;
            // With no control box, no border, no icon and no taskbar entry, the form appears as a
            // bare panel. The Deactivate and Activated handlers attached below give it its
            // show-at-pointer, hide-on-blur behaviour.
            this.ControlBox = false;
            this.Controls.Add(this.radioPITime);
            this.Controls.Add(this.radioClockTime);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.labToday);
            this.Controls.Add(this.piDateTimePicker1);
            this.Controls.Add(this.tableLayoutDates);
            this.Controls.Add(this.flowLayoutHeader);
            this.Controls.Add(this.flowLayoutSunSat);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CalendarForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            // These two are the only event handlers attached to the form itself.
            this.Deactivate += new System.EventHandler(this.CalendarForm_Deactivate);
            this.Activated += new System.EventHandler(this.CalendarForm_Activated);
            this.flowLayoutHeader.ResumeLayout(false);
            this.flowLayoutSunSat.ResumeLayout(false);
            this.tableLayoutDates.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutHeader;
        private System.Windows.Forms.Button butPrev;
        private System.Windows.Forms.Button butNext;
        private System.Windows.Forms.Label labMMYYYY;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutSunSat;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TableLayoutPanel tableLayoutDates;
        /// <summary>
        /// The 42 day cells, declared as Button. Code reaches them by grid position through
        /// GetLabelAt rather than by field name.
        /// </summary>
        private System.Windows.Forms.Button labDaySel;
        private System.Windows.Forms.Button label10;
        private System.Windows.Forms.Button label11;
        private System.Windows.Forms.Button label12;
        private System.Windows.Forms.Button label13;
        private System.Windows.Forms.Button label14;
        private System.Windows.Forms.Button label15;
        private System.Windows.Forms.Button label16;
        private System.Windows.Forms.Button label17;
        private System.Windows.Forms.Button label18;
        private System.Windows.Forms.Button label19;
        private System.Windows.Forms.Button label20;
        private System.Windows.Forms.Button label21;
        private System.Windows.Forms.Button label22;
        private System.Windows.Forms.Button label23;
        private System.Windows.Forms.Button label24;
        private System.Windows.Forms.Button label25;
        private System.Windows.Forms.Button label26;
        private System.Windows.Forms.Button label27;
        private System.Windows.Forms.Button label28;
        private System.Windows.Forms.Button label29;
        private System.Windows.Forms.Button label30;
        private System.Windows.Forms.Button label31;
        private System.Windows.Forms.Button label32;
        private System.Windows.Forms.Button label33;
        private System.Windows.Forms.Button label34;
        private System.Windows.Forms.Button label35;
        private System.Windows.Forms.Button label36;
        private System.Windows.Forms.Button label37;
        private System.Windows.Forms.Button label38;
        private System.Windows.Forms.Button label39;
        private System.Windows.Forms.Button label40;
        private System.Windows.Forms.Button label41;
        private System.Windows.Forms.Button label42;
        private System.Windows.Forms.Button label43;
        private System.Windows.Forms.Button label44;
        private System.Windows.Forms.Button label45;
        private System.Windows.Forms.Button label46;
        private System.Windows.Forms.Button label47;
        private System.Windows.Forms.Button label48;
        private System.Windows.Forms.Button label49;
        private System.Windows.Forms.Button label50;
        /// <summary>
        /// The picker shares the date with the grid in both directions: SelectThis writes to it,
        /// and its ValueChanged handler writes back into mDateTime.
        /// </summary>
        private PIDateTimePicker piDateTimePicker1;
        private System.Windows.Forms.Label labToday;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.Button butOk;
        private System.Windows.Forms.RadioButton radioClockTime;
        private System.Windows.Forms.RadioButton radioPITime;

        #endregion
    }
}
