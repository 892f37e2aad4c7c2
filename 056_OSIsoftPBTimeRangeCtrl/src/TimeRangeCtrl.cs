/*
 * Draws and edits two nested time ranges. The outer range, mPPTime (a ScrollRange), spans the
 * track between the two arrow images. The inner range, mDRTime (a DisplayRange), is drawn as a
 * thumb with a start button, a fill and an end button. Mouse, wheel and arrow-key input is
 * hit-tested against rectangles rebuilt from the current pixel positions of both ranges, then
 * turned into moves, resizes or one-ended spans of mDRTime. mDRTime's change delegates are relayed
 * to the public delegate fields unless m_bHoldSetRange is set during a drag. Times are shown
 * through PITimeFormat, either in a PI server's time zone or in local time, as
 * mUsePIServerTimeZone selects.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Reflection;

using PITimeServer;
using PISDK;
using PBObjLib;
using OSIsoft.PB.Utilities;

namespace OSIsoft.PB.TimeRangeCtrl
{
    /// <summary>
    /// Layout is never cached: paint, hit-testing and hover each recompute the thumb rectangles
    /// from mDRTime.PosLeft, mDRTime.RangeWidth and the button image widths. A change to the
    /// thumb-width clamping or the image widths must be made the same way in OnPaint, the mouse
    /// handlers and DRRangeTick, or clicks stop matching what is drawn.
    /// </summary>
    public class TimeRangeCtrl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Fill colour for the track between the arrows, read by OnPaint on every paint.
        /// </summary>
        private Color moPPRangeColor;
        private Color moDRRangeColor;
        private Color moDRRangeBorderColor;

        /// <summary>
        /// Width in pixels of the hot zones at each end of the track that open the calendar;
        /// MouseDown and MouseHover build their calendar rectangles from it.
        /// </summary>
        private int moPPCalendarReg;
        /// <summary>
        /// Backing field of Minimum, the smallest width in pixels the thumb is clamped to; the
        /// constructor's later Minimum = 2 replaces the 24 stored here.
        /// </summary>
        private int moMinimum;

        /// <summary>
        /// While true, SetUTCDPRange, SetDPRangeString and SetScrollTime drop mDRTime's
        /// notifications; MouseMove sets it during drags when bPreemptiveSetRange is on, and
        /// MouseUp clears it.
        /// </summary>
        private bool m_bHoldSetRange;
        private bool m_bPreemptiveSetRange = false;

        /// <summary>
        /// When true, listeners hear nothing while the thumb is dragged or spanned; MouseUp clears
        /// the hold before asking mDRTime to send MOUSEDRAG, so that final notification can pass
        /// the relays.
        /// </summary>
        public bool bPreemptiveSetRange
        {
            get { return m_bPreemptiveSetRange; }
            set { m_bPreemptiveSetRange = value; }
        }

        /// <summary>
        /// Copied into PITimeFormat.LocaleIndependent each time getStringDate formats a time.
        /// </summary>
        private bool mUsePITimeFormat = true;
        /// <summary>
        /// Chooses between the server zone in mServerTimeZoneInfo and the machine's local zone in
        /// every display and calendar conversion; forced false when the SDK or the named server
        /// cannot be reached.
        /// </summary>
        private bool mUsePIServerTimeZone = true;
        /// <summary>
        /// When true the thumb fill paints light green and UpdateDisplaySettings copies the
        /// caller's start and end strings into mDRTime; when false the fill paints silver and
        /// ShowChangeDRDialog prefills from the current UTC times instead.
        /// </summary>
        private bool mUpdating = true;
        /// <summary>
        /// Forwarded unchanged to the ChangeDRDlg constructor.
        /// </summary>
        private bool mIsAV = true;

        /// <summary>
        /// Press position; MouseMove compares only its X with the current X to decide that a thumb
        /// press has become a drag.
        /// </summary>
        private Point mouseDownPoint;

        /// <summary>
        /// SDK root object, created in the constructor and used for server lookups in
        /// UpdateDisplaySettings; nulled by Dispose.
        /// </summary>
        PISDK.PISDKClass pPISDK;

        /// <summary>
        /// Starts as the default server's zone and is replaced by the zone of the server named in
        /// UpdateDisplaySettings when that server is connected.
        /// </summary>
        private PITimeZoneInfo mServerTimeZoneInfo;
        public PITimeZoneInfo ServerTimeZoneInfo
        {
            get { return mServerTimeZoneInfo; }
        }

        /// <summary>
        /// When false, getStringDate drops fractional seconds before formatting.
        /// </summary>
        bool mShowSubSeconds;
        public bool ShowSubSeconds
        {
            get { return mShowSubSeconds; }
            set { mShowSubSeconds = value; }
        }

        public bool UsePITimeFormat
        {
            get { return mUsePITimeFormat; }
            set { mUsePITimeFormat = value; }
        }

        public bool UsePIServerTimeZone
        {
            get { return mUsePIServerTimeZone; }
            set { mUsePIServerTimeZone = value; }
        }

        public bool Updating
        {
            get { return mUpdating; }
            set { mUpdating = value; }
        }

        public bool IsAV
        {
            get { return mIsAV; }
            set { mIsAV = value; }
        }

        /// <summary>
        /// Step in pixels for one arrow tick in TickDRSpan; the wheel and the up and down keys use
        /// mnPPTicks + 1, which is 2, so DRRangeWidthAdjust splits it as 1 pixel per side.
        /// </summary>
        private int mnPPTicks = 1;

        /// <summary>
        /// Public delegate fields rather than events, so any holder can replace them; each is
        /// invoked only through its private relay, which checks for null and for m_bHoldSetRange.
        /// </summary>
        public DelUTCTimeRangeChanged TimeRangeChanged = null;

        public DelStringTimeRangeChanged TimeRangeChangedString = null;

        public DelScrollByTime TimeScrollChanged = null;

        /// <summary>
        /// Supplies the Display object and its start and end strings to ShowChangeDRDialog; while
        /// null, the dialog never opens.
        /// </summary>
        public DelGetDisplayTimes GetDisplayTimes = null;

        /// <summary>
        /// mPPTime is the outer scroll range laid out across the track; mDRTime is the thumb, built
        /// on top of mPPTime in the constructor.
        /// </summary>
        private ScrollRange mPPTime;
        private DisplayRange mDRTime;

        public ScrollRange PPTime
        {
            get { return mPPTime; }
            set { mPPTime = value; }
        }

        public DisplayRange DRTime
        {
            get { return mDRTime; }
            set { mDRTime = value; }
        }

        /// <summary>
        /// Order matters: InitializeComponent creates the timers before their interval is changed,
        /// Height is set from the arrow image before the ranges are sized, and mPPTime must exist
        /// before mDRTime is built on it.
        /// </summary>
        public TimeRangeCtrl()
        {
            // Any failure creating the SDK or reading the default server leaves
            // mServerTimeZoneInfo null and turns the server zone off, so display conversions fall
            // back to local time.
            try
            {
                pPISDK = new PISDK.PISDKClass();
                if (pPISDK != null)
                {
                    mServerTimeZoneInfo = pPISDK.Servers.DefaultServer.PITimeZoneInfo;
                }
            }
            catch (Exception)
            {
                //base exception..just ignore it
                mUsePIServerTimeZone = false;
            }

            moPPCalendarReg = 12;
            moMinimum = 24;
            InitializeComponent();

            // A held arrow gets one immediate tick in MouseDown; when this timer fires it starts
            // timerClickHoldSpinner, whose 1000 ms interval from InitializeComponent sets the
            // repeat rate, so the first repeat comes about 1.75 s after the press.
            timerClickDelay.Interval = 750; // Wait for double-click

            // Both cursors are read from embedded manifest resources by their full resource names;
            // MouseHover falls back to the arrow cursor only where these fields are null.
            mpCalCur = new Cursor(Assembly.GetExecutingAssembly().GetManifestResourceStream("OSIsoft.PB.TimeRangeCtrl.Resources.Calendar.CUR"));
            mpTRCur = new Cursor(Assembly.GetExecutingAssembly().GetManifestResourceStream("OSIsoft.PB.TimeRangeCtrl.Resources.Timerange.cur"));

            // One calendar form serves both ends of the track; iButtonDoubleClickCode, set just
            // before Show, tells CalendarDateSelEvent which end the chosen date replaces.
            mpMonthCalForm = new CalendarForm();
            mpMonthCalForm.DateChanged += new CalendarForm.EventHandler(this.CalendarDateSelEvent);
            mpToolTipForm = new ToolTipForm();
            mpToolTipForm.TopMost = true;

            // Both tooltip windows are topmost so they stay above the owning form while the cursor
            // moves over the control.
            mpToolTipFloat = new ToolTipFloat();
            mpToolTipFloat.TopMost = true;

            // User-painted and double-buffered so OnPaint draws the whole control in one pass;
            // ResizeRedraw is needed because every layout position depends on Width.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            moPPRangeColor = Color.FromArgb(0x33, 0xA6, 03);
            moDRRangeColor = Color.FromArgb(0xE0, 0xE0, 0xE0);
            moDRRangeBorderColor = Color.FromArgb(0x33, 0xA6, 03);

            // Goes through the property so the control is invalidated with the new clamp.
            Minimum = 2;

            //Define the height of the component
            this.Height = Resource.LeftArrow.Height;

            // The track range is built from the two arrow widths and the current Width; the thumb
            // range is built from the time button widths over that track.
            mPPTime = new ScrollRange(Resource.LeftArrow.Width, Resource.RightArrow.Width, this.Width);
            mDRTime = new DisplayRange(Resource.TimeButton.Width, Resource.TimeButton.Width, mPPTime);

            // Changes made inside mDRTime come back through these three private relays, which
            // forward them to the public delegates.
            mDRTime.TimeRangeChanged += new DelUTCTimeRangeChanged(this.SetUTCDPRange);
            mDRTime.TimeRangeChangedString += new DelStringTimeRangeChanged(this.SetDPRangeString);
            mDRTime.TimeScrollChanged += new DelScrollByTime(this.SetScrollTime);

            this.Refresh();
        }

        /// <summary>
        /// Each owned timer, form, cursor and the component container is disposed once and its
        /// field nulled, so a repeated call skips it; the two range objects and the SDK reference
        /// are only dropped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (timerClickDelay != null)
            {
                timerClickDelay.Dispose();
                timerClickDelay = null;
            }

            if (timerClickHoldSpinner != null)
            {
                timerClickHoldSpinner.Dispose();
                timerClickHoldSpinner = null;
            }

            if (errorProvider1 != null)
            {
                errorProvider1.Dispose();
                errorProvider1 = null;
            }

            if (mpCalCur != null)
            {
                mpCalCur.Dispose();
                mpCalCur = null;
            }

            if (mpTRCur != null)
            {
                mpTRCur.Dispose();
                mpTRCur = null;
            }

            if (mpMonthCalForm != null)
            {
                mpMonthCalForm.Dispose();
                mpMonthCalForm = null;
            }

            if (mpToolTipForm != null)
            {
                mpToolTipForm.Dispose();
                mpToolTipForm = null;
            }

            if (mpToolTipFloat != null)
            {
                mpToolTipFloat.Dispose();
                mpToolTipFloat = null;
            }

            if (mPPTime != null)
            {
                mPPTime = null;
            }

            if (mDRTime != null)
            {
                mDRTime = null;
            }

            if (components != null)
            {
                components.Dispose();
                components = null;
            }

            pPISDK = null;

            base.Dispose(disposing);
            GC.Collect();
        }

        ~TimeRangeCtrl()
        {
        }

        /// <summary>
        /// Sets the thumb from UTC seconds. With updatePP the track is rebuilt to end where the
        /// thumb ends and to span five thumb lengths: a thumb from 10:00 to 11:00 gives a track
        /// from 06:00 to 11:00. Without updatePP the track is only widened to contain the thumb.
        /// Returns quietly while either range is null.
        /// </summary>
        public void UpdateDisplaySettings(double dStart, double dEnd, bool updatePP)
        {
            if (DRTime == null)
                return;
            if (PPTime == null)
                return;

            DRTime.SetStartTimeUTC(dStart);
            DRTime.SetEndTimeUTC(dEnd);

            if (updatePP == true)
            {
                PPTime.EndTime = DRTime.EndTime;
                TimeSpan ts = DRTime.EndTime - DRTime.StartTime;

                // End minus five lengths; AddTicks takes a negative tick count here, so the start
                // moves back in time.
                PPTime.StartTime = DRTime.EndTime.AddTicks(-ts.Ticks * 5);
                // A start at or before UTC second 0 is pinned to second 1, the same lower bound
                // that moveDROneTimePeriod and CalendarDateSelEvent keep.
                if (TimeRangeBase.ConvertDateTimeToUTC(PPTime.StartTime) <= 0)
                {
                    PPTime.StartTime = TimeRangeBase.ConvertUTCTimeToDateTime(1); //swallow the error
                }
            }
            else
            {
                // Widening only: the track never shrinks here, so it keeps any history it already
                // showed on either side of the thumb.
                if (PPTime.StartTime > DRTime.StartTime)
                {
                    PPTime.StartTime = DRTime.StartTime;
                }
                if (PPTime.EndTime < DRTime.EndTime)
                {
                    PPTime.EndTime = DRTime.EndTime;
                }
            }
        }

        /// <summary>
        /// mUsePIServerTimeZone is reset to false first, so it ends up true only when strPIServer
        /// names a connected server and bPIServerTimeZone is true; an empty name, a missing server
        /// or any lookup exception leaves local time.
        /// </summary>
        public void UpdateDisplaySettings(string strPIServer, bool bPIServerTimeZone, double dStart, double dEnd, string strStart, string strEnd, bool updatePP)
        {
            if (DRTime == null)
                return;
            if (PPTime == null)
                return;

            mUsePIServerTimeZone = false;

            // Updating is cleared only when String.Compare reports exactly 1 for strEnd against
            // "*"; any other result sets it.
            if (String.Compare(strEnd, "*") == 1)
            {
                this.Updating = false;
            }
            else
            {
                Updating = true;
            }

            if (pPISDK != null && String.Compare(strPIServer, string.Empty) != 0)
            {
                PISDK.Server LoopServer = null;
                try
                {
                    LoopServer = pPISDK.Servers[strPIServer];
                    if (LoopServer != null && LoopServer.Connected)
                    {
                        mServerTimeZoneInfo = LoopServer.PITimeZoneInfo;
                        mUsePIServerTimeZone = bPIServerTimeZone;
                    }

                }
                catch (Exception)
                {
                    mUsePIServerTimeZone = false;

                }
            }

            // Runs after the time zone choice above, so the times set here are shown in that zone.
            UpdateDisplaySettings(dStart, dEnd, updatePP);

            if (updatePP == true)
            {
                // A rebuilt track gets AlignTimeRange; otherwise the caller's strings are copied
                // only while Updating and the thumb is repositioned with SETTIMEATTRIBUTE.
                DRTime.AlignTimeRange(false);
            }
            else
            {
                if (Updating == true)
                {
                    DRTime.StartTimeString = strStart;
                    DRTime.EndTimeString = strEnd;
                    
                }
                DRTime.PositionTimeRange(false, General.TimeAction.SETTIMEATTRIBUTE);
            }
        }
 

        /// <summary>
        /// Shifts the thumb by its own length. Backwards the shift is cut so the start lands on UTC
        /// second 1: start 100, end 400 gives a shift of -300, but 100 - 300 &lt;= 0, so the shift
        /// becomes -100 + 1 = -99 and the thumb becomes 1 to 301. Forwards the shift is cut so the
        /// end lands on MaxUTC. The track widens to follow, and the signed shift is reported
        /// through SetScrollTime.
        /// </summary>
        public void moveDROneTimePeriod(bool bBackwards)
        {
            double dseconds = mDRTime.GetEndTimeUTC() - mDRTime.GetStartTimeUTC();
            if (bBackwards == true)
            {
                dseconds = dseconds * -1;
                if (DRTime.GetStartTimeUTC() + dseconds <= 0)
                {
                    dseconds = DRTime.GetStartTimeUTC() * -1 + 1;
                }
                // Backwards the end is moved first and forwards the start is moved first, so
                // between the two setters the start never lies after the end.
                mDRTime.SetEndTimeUTC(mDRTime.GetEndTimeUTC() + dseconds);
                mDRTime.SetStartTimeUTC(mDRTime.GetStartTimeUTC() + dseconds);

                if (mDRTime.GetStartTimeUTC() < mPPTime.GetStartTimeUTC())
                {
                    mPPTime.SetStartTimeUTC(mDRTime.GetStartTimeUTC());
                }
            }
            else
            {
                if (DRTime.GetEndTimeUTC() + dseconds > TimeRangeBase.MaxUTC)
                {
                    dseconds = TimeRangeBase.MaxUTC - DRTime.GetEndTimeUTC();
                }
                mDRTime.SetStartTimeUTC(mDRTime.GetStartTimeUTC() + dseconds);
                mDRTime.SetEndTimeUTC(mDRTime.GetEndTimeUTC() + dseconds);

                if (mDRTime.GetEndTimeUTC() > mPPTime.GetEndTimeUTC())
                {
                    mPPTime.SetEndTimeUTC(mDRTime.GetEndTimeUTC());
                }
            }
            mDRTime.PositionTimeRange(false, General.TimeAction.SETTIMEATTRIBUTE);
            // Reports the shift actually applied, after clamping, with synching false.
            SetScrollTime(dseconds, false);
            Refresh();
        }

        /* @brief get a date string for a UTC time, in the server or local time zone
        * bShowJustTime only returns the long time string
        * @parm utcTime time in UTC format
        */
        public string getPartialStringDate(double utcTime, bool bShowJustTime)
        {
            string ret_val = string.Empty;
            // Unlike getStringDate, this uses .NET conversions and culture formatting rather than
            // PITimeFormat, giving the short labels that OnPaint draws at each end of the track.
            DateTime ts = TimeRangeBase.ConvertUTCTimeToDateTime(utcTime);
            if (mUsePIServerTimeZone == true)
            {
                ts = TimeZoneConvert(ts, ServerTimeZoneInfo);
            }
            else
            {
                ts = ts.ToLocalTime() ;
            }
            if (bShowJustTime == true)
            {
                // ToLongTimeString and ToShortDateString follow the current culture, so label
                // width varies by culture; OnPaint measures the end label to right-align it.
                ret_val = ts.ToLongTimeString();
            }
            else
            {
                ret_val = ts.ToShortDateString();
            }
            return ret_val;
        }

        /* @brief pass in a UTCTime, and return a PI formatted time string */
        public string getStringDate(double utcTime)
        {
            string ret_val = string.Empty;

            PITimeFormat ti = new PITimeFormat();

            if (!ShowSubSeconds)
            {
                // The int cast drops the fraction, so 90.6 seconds becomes 90 and the string shows
                // no subseconds.
                utcTime = (int)utcTime;
            }

            if (ti != null)
            {
                if (mUsePIServerTimeZone == true)
                {
                    // Without the server zone, PITimeFormat formats in its own default zone.
                    ti.TimeZoneInfo = mServerTimeZoneInfo;
                }
                ti.UTCSeconds = utcTime;
                ti.LocaleIndependent = mUsePITimeFormat;
                ret_val = ti.OutputString;
                // The COM object is released as soon as OutputString has been read, since this
                // runs on every tooltip update.
                Interop.ReleaseCOM(ti);
            }
            return ret_val;
        }

        #region Class Events

        /// <summary>
        /// Repaints once the control is loaded and has its final size.
        /// </summary>
        private void TimeRangeCtrl_Load(object sender, System.EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Designer-generated: both timers start at 1000 ms, the constructor then shortens
        /// timerClickDelay, and all mouse handlers except the mouse wheel are wired to this
        /// control's events here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeRangeCtrl));
            this.timerClickDelay = new System.Windows.Forms.Timer(this.components);
            this.timerClickHoldSpinner = new System.Windows.Forms.Timer(this.components);
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // timerClickDelay
            // 
            this.timerClickDelay.Interval = 1000;
            this.timerClickDelay.Tick += new System.EventHandler(this.timerClickDelay_Tick);
            // 
            // timerClickHoldSpinner
            // 
            this.timerClickHoldSpinner.Interval = 1000;
            this.timerClickHoldSpinner.Tick += new System.EventHandler(this.timerClickHoldSpinner_Tick);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // TimeRangeCtrl
            // 
            this.Name = "TimeRangeCtrl";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.TimeRangeCtrl_Load);
            this.DoubleClick += new System.EventHandler(this.TimeRangeCtrl_DoubleClick);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.TimeRangeCtrl_MouseWheel);
            this.MouseLeave += new System.EventHandler(this.TimeRangeCtrl_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TimeRangeCtrl_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TimeRangeCtrl_MouseDown);
            this.MouseHover += new System.EventHandler(this.TimeRangeCtrl_MouseHover);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TimeRangeCtrl_MouseUp);
            this.MouseEnter += new System.EventHandler(this.TimeRangeCtrl_MouseEnter);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The setter invalidates because the value changes how wide the thumb is drawn and
        /// hit-tested.
        /// </summary>
        [Category("Behavior"), Browsable(true), DefaultValue(false), EditorBrowsable(EditorBrowsableState.Always), Description("Minimum")]
        public int Minimum
        {
            get
            {
                return moMinimum;
            }

            set
            {
                moMinimum = value;

                Invalidate();
            }
        }

        /// <summary>
        /// These colour setters only store the value; the change appears on the next paint.
        /// </summary>
        [Category("Skin"), Browsable(true), DefaultValue(false), EditorBrowsable(EditorBrowsableState.Always), Description("Channel Color")]
        public Color PPRangeColor
        {
            get
            {
                return moPPRangeColor;
            }

            set
            {
                moPPRangeColor = value;
            }
        }

        [Category("Skin"), Browsable(true), DefaultValue(false), EditorBrowsable(EditorBrowsableState.Always), Description("Time Range Color")]
        public Color DRRangeBorderColor
        {
            get
            {
                return moDRRangeBorderColor;
            }

            set
            {
                this.moDRRangeBorderColor = value;
            }
        }

        [Category("Skin"), Browsable(true), DefaultValue(false), EditorBrowsable(EditorBrowsableState.Always), Description("Time Range Color")]
        public Color DRRangeColor
        {
            get
            {
                return moDRRangeColor;
            }

            set
            {
                this.moDRRangeColor = value;
            }
        }

        /// <summary>
        /// Paints left to right: left arrow, a thin strip above and below the track, the track
        /// fill, date labels at both track ends, the thumb (start button, translucent fill, end
        /// button) and the right arrow. The thumb width is clamped between Minimum and the track
        /// width, exactly as the mouse handlers clamp it.
        /// </summary>
        [Category("Skin"), Browsable(true), DefaultValue(false), EditorBrowsable(EditorBrowsableState.Always), Description("Start Time Graphic")]
        protected override void OnPaint(PaintEventArgs e)
        {
            int EdgeAlpha = 128;
            int BackAlpha = 128;
            int PenWidth = 1;

            // Disabled controls use the gray images, which have the same sizes, so layout does not
            // change with Enabled.
            Image imgLeftArrowBmp = this.Enabled == true ? Resource.LeftArrow : Resource.LeftArrowGray;
            Image imgRightArrowBmp = this.Enabled == true ? Resource.RightArrow : Resource.RightArrowGray;
            Image imgStartTimeBmp = this.Enabled == true ? Resource.TimeButton : Resource.TimeButtonGray;
            Image imgEndTimeBmp = this.Enabled == true ? Resource.TimeButton : Resource.TimeButtonGray;

            // Nearest-neighbour sampling keeps the button bitmaps crisp when they are stretched to
            // Height - 2.
            e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;

            //start date button
            if (imgLeftArrowBmp != null)
                e.Graphics.DrawImage(imgLeftArrowBmp, new Rectangle(new Point(0, 0), new Size(imgLeftArrowBmp.Width, this.Height)));

            SolidBrush PPBrush = new SolidBrush(PPRangeColor);
            SolidBrush DPBrush = new SolidBrush(Color.FromArgb(255, 255, 192));
            SolidBrush Font = new SolidBrush(this.Enabled == true ? Color.Black : Color.Gray);

            e.Graphics.FillRectangle(DPBrush, new Rectangle(imgLeftArrowBmp.Width, 0, this.Width - imgLeftArrowBmp.Width - imgRightArrowBmp.Width, 1));
            // This strip starts at the bottom row and runs past the control, so only one row of it
            // is visible.
            e.Graphics.FillRectangle(DPBrush, new Rectangle(imgLeftArrowBmp.Width, this.Height - 1, this.Width - imgLeftArrowBmp.Width - imgRightArrowBmp.Width, 19));


            // Track fill between the arrows, inset one pixel top and bottom so the strips above
            // show.
            e.Graphics.FillRectangle(PPBrush, new Rectangle(imgLeftArrowBmp.Width, 1, this.Width - imgLeftArrowBmp.Width - imgRightArrowBmp.Width, this.Height - 2));

            // Clamp: a thumb range of 500 px on a 400 px track draws 400 px wide, and one of 1 px
            // draws Minimum wide.
            int DRWidth = (int)Math.Round(mDRTime.RangeWidth);

            if (DRWidth > mPPTime.RangeWidth)
                DRWidth = (int)Math.Round(mPPTime.RangeWidth);

            if (DRWidth < Minimum)
                DRWidth = Minimum;

            // Fill width between the two buttons; with a 100 px thumb and two 8 px buttons it is
            // 84 px.
            int DRFill = DRWidth - (imgStartTimeBmp.Width + imgEndTimeBmp.Width);
            int PosLeft = (int)Math.Round(mDRTime.PosLeft);

            TimeSpan ts = mPPTime.EndTime - mPPTime.StartTime;
            bool bShowHMSOnly = false;
            // For a track shorter than a day both labels show only the time, since the dates would
            // be the same; Math.Abs covers a reversed track.
            if (Math.Abs(ts.TotalHours) < 24)
            {
                bShowHMSOnly = true;
            }
            Font ff = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular,
                GraphicsUnit.Point, ((byte)(0)));
            e.Graphics.DrawString(getPartialStringDate(mPPTime.GetStartTimeUTC(), bShowHMSOnly), ff, Font, (float)imgLeftArrowBmp.Width, 0);
            SizeF area = new SizeF(this.Size.Width, this.Size.Height);
            SizeF nn = e.Graphics.MeasureString(getPartialStringDate(mPPTime.GetEndTimeUTC(), bShowHMSOnly), ff, area);
            // Right-aligns the end label to the track end: with a 16 px arrow, a 400 px track and
            // a 70 px label it starts at 16 + 400 - 70 = 346.
            int rightX = imgLeftArrowBmp.Width + (int)Math.Round(mPPTime.RangeWidth) - (int)nn.Width;
            e.Graphics.DrawString(getPartialStringDate(mPPTime.GetEndTimeUTC(), bShowHMSOnly), ff, Font, rightX, 0);

            if (imgStartTimeBmp != null)
                e.Graphics.DrawImage(imgStartTimeBmp, new Rectangle(new Point(PosLeft, 1), new Size(imgStartTimeBmp.Width, this.Height - 2)));

            PosLeft += imgStartTimeBmp.Width;
            Color EdgeColor = Color.FromArgb(EdgeAlpha, Color.Gainsboro);
            Color BackColor;
            // Green while enabled and Updating, silver otherwise; both use alpha 128, so the track
            // colour shows through.
            if (this.Enabled == true && Updating == true)
            {
                BackColor = Color.FromArgb(BackAlpha, Color.LightGreen);
            }
            else
            {
                BackColor = Color.FromArgb(BackAlpha, Color.Silver);
            }
            Pen Edge = new Pen(EdgeColor, (float)PenWidth);
            Rectangle rc = new Rectangle(PosLeft, 1, DRFill, this.Height - 2);
            // The rectangle actually drawn is inset one pixel on every side inside the fill area.
            rc = new Rectangle(PosLeft + 1, 2, DRFill - 2, this.Height - 4);
            PPBrush.Dispose();
            PPBrush = new SolidBrush(BackColor);
            e.Graphics.DrawRectangle(Edge, rc);
            e.Graphics.FillRectangle(PPBrush, rc);

            PosLeft += DRFill;
            if (imgEndTimeBmp != null)
                e.Graphics.DrawImage(imgEndTimeBmp, new Rectangle(new Point(PosLeft, 1), new Size(imgEndTimeBmp.Width, this.Height - 2)));

            PosLeft += imgEndTimeBmp.Width;

            if (imgRightArrowBmp != null)
                e.Graphics.DrawImage(imgRightArrowBmp, new Rectangle(new Point(this.Width - imgLeftArrowBmp.Width, 0), new Size(imgRightArrowBmp.Width, this.Height)));

            // The brushes, pen, font and the four images fetched from Resource above are released
            // before returning.
            PPBrush.Dispose();
            DPBrush.Dispose();
            Font.Dispose();
            Edge.Dispose();
            ff.Dispose();

            if (imgLeftArrowBmp != null)
                imgLeftArrowBmp.Dispose();
            if (imgRightArrowBmp != null)
                imgRightArrowBmp.Dispose();
            if (imgStartTimeBmp != null)
                imgStartTimeBmp.Dispose();
            if (imgEndTimeBmp != null)
                imgEndTimeBmp.Dispose();

            imgLeftArrowBmp = null;
            imgRightArrowBmp = null;
            imgStartTimeBmp = null;
            imgEndTimeBmp = null;

        }

        /// <summary>
        /// Converts a DateTime to UTC seconds and returns the wall-clock time in zone tz that
        /// PITimeFormat computes for that instant.
        /// </summary>
        public static DateTime TimeZoneConvert(DateTime dt, PITimeZoneInfo tz)
        {
            double ptime = TimeRangeBase.ConvertDateTimeToUTC(dt);
            PITimeFormat to = new PITimeFormat();
            to.UTCSeconds = ptime;
            to.TimeZoneInfo = tz;
            return to.LocalDate;
        }

        /// <summary>
        /// Inverse of TimeZoneConvert: dt is taken as wall-clock time in zone tz, PITimeFormat
        /// yields its UTC seconds, and those are turned back into a DateTime.
        /// </summary>
        public static DateTime ToUTCTime(DateTime dt, PITimeZoneInfo tz)
        {
            PITimeFormat to = new PITimeFormat();
            to.TimeZoneInfo = tz;
            to.LocalDate = dt;
            double ptime = to.UTCSeconds;
            return TimeRangeBase.ConvertUTCTimeToDateTime(ptime);
        }
        #endregion

        #region Mouse Events

        /// <summary>
        /// Hit-tests the press in priority order: thumb start button, thumb fill, thumb end button,
        /// calendar zones (skipped during playback), the rest of the track, then the arrows. The
        /// first four matches and the track match return at once. The position comes from
        /// Cursor.Position converted to client coordinates, not from e.Location.
        /// </summary>
        private void TimeRangeCtrl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Point ClientMousePos = PointToClient(Cursor.Position);
            // Kept for MouseMove, which starts a drag only after X changes from here.
            mouseDownPoint = e.Location;
            Image  imgLeftArrowBmp = this.Enabled == true ? Resource.LeftArrow : Resource.LeftArrowGray;
            Image imgRightArrowBmp = this.Enabled == true ? Resource.RightArrow : Resource.RightArrowGray;
            Image imgStartTimeBmp = this.Enabled == true ? Resource.TimeButton : Resource.TimeButtonGray;
            Image imgEndTimeBmp = this.Enabled == true ? Resource.TimeButton : Resource.TimeButtonGray;

            int DRWidth = (int)Math.Round(mDRTime.RangeWidth);
            if (DRWidth > mPPTime.RangeWidth)
            {
                DRWidth = (int)Math.Round(mPPTime.RangeWidth);
            }
            if (DRWidth < Minimum)
            {
                DRWidth = Minimum;
            }
            int DRFill = DRWidth - (imgStartTimeBmp.Width + imgEndTimeBmp.Width);
            int PosLeft = (int)Math.Round(mDRTime.PosLeft);

            //Start button
            Rectangle StartTime = new Rectangle(new Point(PosLeft, 1), new Size(imgStartTimeBmp.Width, imgStartTimeBmp.Height));
            if (StartTime.Contains(ClientMousePos) == true)
            {
                // nClickPoint is the grab offset inside the button and nStartPoint the press X:
                // PosLeft 40 and a press at 45 give offset 5 and start point 45, the baseline
                // SpanningThumb measures from.
                nClickPoint = ClientMousePos.X - PosLeft;
                nStartPoint = PosLeft + nClickPoint;
                mbDRStartMouseDown = true;

                errorProvider1.Clear();

                if (imgLeftArrowBmp != null)
                    imgLeftArrowBmp.Dispose();
                if (imgRightArrowBmp != null)
                    imgRightArrowBmp.Dispose();
                if (imgStartTimeBmp != null)
                    imgStartTimeBmp.Dispose();
                if (imgEndTimeBmp != null)
                    imgEndTimeBmp.Dispose();

                imgLeftArrowBmp = null;
                imgRightArrowBmp = null;
                imgStartTimeBmp = null;
                imgEndTimeBmp = null;

                return;
            }

            PosLeft += imgStartTimeBmp.Width;

            //Scroll bar
            Rectangle DisplayTimeRange = new Rectangle(new Point(PosLeft, 1), new Size(DRFill, imgStartTimeBmp.Height));
            // A press on the fill records the grab offset so MoveThumb keeps that point of the
            // thumb under the cursor; the drag itself starts only in MouseMove.
            if (DisplayTimeRange.Contains(ClientMousePos) == true)
            {
                mpToolTipForm.CursorPos = Cursor.Position;
                mpToolTipForm.ClientPos = ClientMousePos;
                nClickPoint = ClientMousePos.X - PosLeft;
                moDRRangeMouseDown = true;
                errorProvider1.Clear();

                if (imgLeftArrowBmp != null)
                    imgLeftArrowBmp.Dispose();
                if (imgRightArrowBmp != null)
                    imgRightArrowBmp.Dispose();
                if (imgStartTimeBmp != null)
                    imgStartTimeBmp.Dispose();
                if (imgEndTimeBmp != null)
                    imgEndTimeBmp.Dispose();

                imgLeftArrowBmp = null;
                imgRightArrowBmp = null;
                imgStartTimeBmp = null;
                imgEndTimeBmp = null;
                return;
            }

            PosLeft += DRFill;
            Rectangle EndTime = new Rectangle(new Point(PosLeft, 1), new Size(imgEndTimeBmp.Width, imgEndTimeBmp.Height));
            if (EndTime.Contains(ClientMousePos) == true)
            {
                nClickPoint = ClientMousePos.X - PosLeft;
                nStartPoint = PosLeft + nClickPoint;
                mbDRPEndedMouseDown = true;

                if (imgLeftArrowBmp != null)
                    imgLeftArrowBmp.Dispose();
                if (imgRightArrowBmp != null)
                    imgRightArrowBmp.Dispose();
                if (imgStartTimeBmp != null)
                    imgStartTimeBmp.Dispose();
                if (imgEndTimeBmp != null)
                    imgEndTimeBmp.Dispose();

                imgLeftArrowBmp = null;
                imgRightArrowBmp = null;
                imgStartTimeBmp = null;
                imgEndTimeBmp = null;

                errorProvider1.Clear();
                return;
            }

            //Calendar
            if (IsPlayBackRunning == false)
            {
                Rectangle rcStart = new Rectangle(new Point(imgLeftArrowBmp.Width, 0), new Size(moPPCalendarReg, imgLeftArrowBmp.Height));
                if (rcStart.Contains(ClientMousePos) == true)
                {
                    mpMonthCalForm.MinDate = new System.DateTime(1970, 01, 01);
                    mpMonthCalForm.MaxDate = new System.DateTime(3000, 12, 31);
                    if (mUsePIServerTimeZone == true)
                    {
                        // SpecifyKind marks the stored track time as UTC before converting it,
                        // because the range keeps UTC values.
                        mpMonthCalForm.SelectedDate = TimeZoneConvert(DateTime.SpecifyKind(mPPTime.StartTime, DateTimeKind.Utc), mServerTimeZoneInfo);
                    }
                    else
                    {
                        mpMonthCalForm.SelectedDate = DateTime.SpecifyKind(mPPTime.StartTime, DateTimeKind.Utc).ToLocalTime();
                    }
                    // Code 1 makes CalendarDateSelEvent replace the track start; code 2 below
                    // makes it replace the track end.
                    iButtonDoubleClickCode = 1;

                    errorProvider1.Clear();
                    mpMonthCalForm.Show();
                    if (imgLeftArrowBmp != null)
                        imgLeftArrowBmp.Dispose();
                    if (imgRightArrowBmp != null)
                        imgRightArrowBmp.Dispose();
                    if (imgStartTimeBmp != null)
                        imgStartTimeBmp.Dispose();
                    if (imgEndTimeBmp != null)
                        imgEndTimeBmp.Dispose();

                    imgLeftArrowBmp = null;
                    imgRightArrowBmp = null;
                    imgStartTimeBmp = null;
                    imgEndTimeBmp = null;
                    return;
                }

                Rectangle rcEnd = new Rectangle(new Point((int)Math.Round(mPPTime.PosRight) - moPPCalendarReg, 0), new Size(moPPCalendarReg, this.Height));
                if (rcEnd.Contains(ClientMousePos) == true)
                {
                    mpMonthCalForm.MinDate = new System.DateTime(1970, 01, 01);
                    mpMonthCalForm.MaxDate = new System.DateTime(3000, 12, 31);

                    if (mUsePIServerTimeZone == true)
                    {
                        mpMonthCalForm.SelectedDate = TimeZoneConvert(DateTime.SpecifyKind(mPPTime.EndTime, DateTimeKind.Utc), mServerTimeZoneInfo);
                    }
                    else
                    {
                        mpMonthCalForm.SelectedDate = DateTime.SpecifyKind(mPPTime.EndTime, DateTimeKind.Utc).ToLocalTime();
                    }
                    iButtonDoubleClickCode = 2;
                    errorProvider1.Clear();
                    mpMonthCalForm.Show();
                    if (imgLeftArrowBmp != null)
                        imgLeftArrowBmp.Dispose();
                    if (imgRightArrowBmp != null)
                        imgRightArrowBmp.Dispose();
                    if (imgStartTimeBmp != null)
                        imgStartTimeBmp.Dispose();
                    if (imgEndTimeBmp != null)
                        imgEndTimeBmp.Dispose();

                    imgLeftArrowBmp = null;
                    imgRightArrowBmp = null;
                    imgStartTimeBmp = null;
                    imgEndTimeBmp = null;
                    return;
                }
            }

            // A press that reaches here is on the track outside the thumb rectangles. dClickPoint
            // is the signed distance to the nearer thumb edge: with PosLeft 100 and width 50, a
            // press at 80 gives -20 and one at 200 gives 50. The thumb moves by it only on
            // MouseUp.
            Rectangle PPTimeRange = new Rectangle(new Point(imgLeftArrowBmp.Width + 1, 0), new Size((int)Math.Round(mPPTime.RangeWidth), Height));
            if (PPTimeRange.Contains(ClientMousePos) == true)
            {
                if (ClientMousePos.X < mDRTime.PosLeft)
                {
                    dClickPoint = ClientMousePos.X - mDRTime.PosLeft;
                }
                else
                {
                    dClickPoint = ClientMousePos.X - (mDRTime.PosLeft + mDRTime.RangeWidth);
                }
                moPPRangeMouseDown = true;
                return;
            }

            Point p = PointToScreen(Cursor.Position);

            //change start time
            Rectangle rcStartTimeHit = new Rectangle(new Point(1, 0), new Size(imgLeftArrowBmp.Width, imgLeftArrowBmp.Height));
            // Pressing an arrow moves the thumb one step at once and starts the delay timer that
            // leads to auto-repeat; both arrow tests run, since neither returns.
            if (rcStartTimeHit.Contains(ClientMousePos) == true)
            {
                mbPPStartMouseDown = true;
                nClickPoint = p.X;
                timerClickDelay.Start();
                TickDRSpan(VK_LEFT);
            }

            //change end time
            Rectangle rcEndTimeHit = new Rectangle(new Point(imgLeftArrowBmp.Width + (int)Math.Round(mPPTime.RangeWidth), 0), new Size(imgRightArrowBmp.Width, this.Height));
            if (rcEndTimeHit.Contains(ClientMousePos) == true)
            {
                mbPPEndedMouseDown = true;
                nClickPoint = p.X;
                timerClickDelay.Start();
                TickDRSpan(VK_RIGHT);
            }

            if (imgLeftArrowBmp != null)
                imgLeftArrowBmp.Dispose();
            if (imgRightArrowBmp != null)
                imgRightArrowBmp.Dispose();
            if (imgStartTimeBmp != null)
                imgStartTimeBmp.Dispose();
            if (imgEndTimeBmp != null)
                imgEndTimeBmp.Dispose();

            imgLeftArrowBmp = null;
            imgRightArrowBmp = null;
            imgStartTimeBmp = null;
            imgEndTimeBmp = null;
        }

        /// <summary>
        /// Ends every press and drag mode and stops both timers. m_bHoldSetRange is cleared before
        /// SendTimeRangeChanged, so the single MOUSEDRAG notification after a drag or span reaches
        /// listeners. A pending track click is applied here, on release.
        /// </summary>
        private void TimeRangeCtrl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            errorProvider1.Clear();

            timerClickDelay.Stop();
            timerClickHoldSpinner.Stop();

            mbPPStartMouseDown = false;
            mbPPEndedMouseDown = false;
            mbDRStartMouseDown = false;
            mbDRPEndedMouseDown = false;

            moDRRangeMouseDown = false;
            isHoldingSpinner = false;
            m_bHoldSetRange = false;
            if (moDRRangeDragging == true || moDRThumbDragging == true)
            {
                mDRTime.SendTimeRangeChanged(General.TimeAction.MOUSEDRAG);
            }

            moDRRangeDragging = false;
            moDRThumbDragging = false;
            mpToolTipForm.Hide();
            mpToolTipFloat.Hide();

            if (moPPRangeMouseDown == true)
            {
                mDRTime.MoveTime(dClickPoint);
                moPPRangeMouseDown = false;
                Refresh();
            }
        }

        /// <summary>
        /// Moves the thumb so the grab offset stays under x, clamped between the left arrow edge
        /// and the far end of its travel. PosRight is the free travel: a 400 px track and a 100 px
        /// thumb give 300, so with a 16 px arrow the left edge stays within 16 to 316. When the
        /// thumb fills the track, PosRight is 0 and nothing moves.
        /// </summary>
        private void MoveThumb(int x)
        {
            int DRWidth = (int)Math.Round(mDRTime.RangeWidth);
            if (DRWidth > (int)Math.Round(mPPTime.RangeWidth))
                DRWidth = (int)Math.Round(mPPTime.RangeWidth);
            if (DRWidth < Minimum)
                DRWidth = Minimum;

            int ptClickPoint = nClickPoint;
            int PosRight = (int)Math.Round(mPPTime.RangeWidth) - DRWidth;

            if (moDRRangeMouseDown == true)
            {
                Image imgLeftArrowBmp = this.Enabled == true ? Resource.LeftArrow : Resource.LeftArrowGray;
                if (PosRight > 0)
                {
                    int left = x - (ptClickPoint);
                    if (left < imgLeftArrowBmp.Width)
                    {
                        left = imgLeftArrowBmp.Width;
                        mDRTime.PosTime(left);
                    }
                    else if (left > PosRight + imgLeftArrowBmp.Width)
                    {
                        mDRTime.PosTime(mPPTime.RangeWidth - mDRTime.RangeWidth
                            + mPPTime.StartButWidth);
                    }
                    else
                    {
                        mDRTime.PosTime(left);
                    }

                    mpToolTipFloat.Hide();
                    // The range tooltip is refreshed on every move, so it shows the times being
                    // dragged to.
                    mpToolTipForm.SetToolTip(this, getStringDate(mDRTime.GetStartTimeUTC()) + " - " + getStringDate(mDRTime.GetEndTimeUTC()));
                    Refresh();
                }
                imgLeftArrowBmp.Dispose();
            }

        }

        /// <summary>
        /// Moves only the pressed end of the thumb by the pixel change since the previous call;
        /// nStartPoint is advanced to x first, so each call applies only the increment. Pulled past
        /// a limit, that end snaps to the limit and its press flag is cleared, so later moves in
        /// the same drag leave it alone.
        /// </summary>
        private void SpanningThumb(int x)
        {
            if (x == nStartPoint)
            {
                return;
            }

            // Despite its name this is a pixel delta: nStartPoint 120 and x 126 give +6, moving
            // the end 6 px right.
            int nTotalDispSeconds = x - nStartPoint;

            bool bToRight = nTotalDispSeconds > 0 ? true : false;
            bool bToLeft = !bToRight;

            Image imgLeftArrowBmp = this.Enabled == true ? Resource.LeftArrow : Resource.LeftArrowGray;
            Image imgRightArrowBmp = this.Enabled == true ? Resource.RightArrow : Resource.RightArrowGray;
            Image imgStartTimeBmp = this.Enabled == true ? Resource.TimeButton : Resource.TimeButtonGray;
            Image imgEndTimeBmp = this.Enabled == true ? Resource.TimeButton : Resource.TimeButtonGray;

            nStartPoint = x;
            if (mbDRStartMouseDown == true)
            {
                if ((bToLeft == true) && (x < imgLeftArrowBmp.Width))
                {
                    mbDRStartMouseDown = false;
                    mDRTime.MoveStartTimeTo(imgLeftArrowBmp.Width);
                }
                else if ((bToRight == true) && ((x + imgStartTimeBmp.Width) > (mDRTime.PosRight - imgEndTimeBmp.Width - Minimum)))
                {
                    mbDRStartMouseDown = false;
                    mDRTime.MoveStartTimeTo((mDRTime.PosRight - imgEndTimeBmp.Width - imgStartTimeBmp.Width - Minimum));
                }
                else
                    mDRTime.MoveStartTimeBy(nTotalDispSeconds);

                mpToolTipFloat.SetToolTip(this, getStringDate(mDRTime.GetStartTimeUTC()));
            }
            else if (mbDRPEndedMouseDown == true)
            {
                // The end may not pass the right arrow, nor come within Minimum pixels of the
                // start button.
                if ((bToRight == true) && (x > (mPPTime.Width - imgRightArrowBmp.Width - imgEndTimeBmp.Width)))
                {
                    mbDRPEndedMouseDown = false;
                    mDRTime.MoveEndTimeTo(mPPTime.Width - imgLeftArrowBmp.Width);
                }
                else if ((bToLeft == true) && (x < (mDRTime.PosLeft + imgStartTimeBmp.Width + Minimum)))
                {
                    mbDRPEndedMouseDown = false;
                    mDRTime.MoveEndTimeTo((mDRTime.PosLeft + imgStartTimeBmp.Width + imgEndTimeBmp.Width + Minimum));
                }
                else
                    mDRTime.MoveEndTimeBy(nTotalDispSeconds);

                mpToolTipFloat.SetToolTip(this, getStringDate(mDRTime.GetEndTimeUTC()));
            }

            Refresh();

            imgLeftArrowBmp.Dispose();
            imgRightArrowBmp.Dispose();
            imgStartTimeBmp.Dispose();
            imgEndTimeBmp.Dispose();
        }

        /// <summary>
        /// Grows the thumb for iValue &gt; 1 and shrinks it for iValue &lt; 1, by up to iValue
        /// pixels. It returns without change when a shrink would go below both buttons plus
        /// Minimum, a grow would exceed the track, or the thumb already lies outside the track.
        /// Otherwise it resizes about both ends when each side has room, or moves only one end when
        /// one side is short.
        /// </summary>
        public void DRRangeWidthAdjust(int iValue)
        {
            if ((iValue < 1 && mDRTime.RangeWidth <= (mDRTime.EndButWidth + mDRTime.StartButWidth + Minimum))
                          || (iValue > 1 && mDRTime.RangeWidth >= mPPTime.RangeWidth)
                          || Math.Round(mDRTime.PosRight) > mPPTime.PosRight || Math.Round(mDRTime.PosLeft) < mPPTime.PosLeft)
                {
                    return;
                }
            else
            {
                // Integer halves: iValue 2 gives 1 and SizingTime(-1); iValue -2 gives -1, and
                // since the room on each side is never negative here, a shrink always takes this
                // branch with SizingTime(1).
                if (Math.Round(mDRTime.PosLeft) - mPPTime.PosLeft >= iValue / 2 && Math.Round(mPPTime.PosRight) - mDRTime.PosRight >= iValue / 2)
                {
                    mDRTime.SizingTime(iValue / 2 * -1);
                }
                else if (Math.Round(mDRTime.PosLeft) - mPPTime.PosLeft < iValue / 2)
                {
                    // This reduces to the absolute value of iValue / 2; for iValue 2 it is 1, so
                    // only the end moves, by one pixel.
                    double dRange = Math.Abs(mDRTime.RangeWidth + iValue / 2 - mDRTime.RangeWidth);
                    if (iValue > 1)
                    {
                        mDRTime.MoveEndTimeBy(dRange);
                    }
                    else
                    {
                        mDRTime.MoveEndTimeBy(-dRange);
                    }
                }
                else if ((mPPTime.PosRight - Math.Round(mDRTime.PosRight)) < (iValue / 2))
                {
                    double dRange = Math.Abs(mDRTime.RangeWidth + iValue / 2 - mDRTime.RangeWidth);
                    if (iValue > 1)
                    {
                        mDRTime.MoveStartTimeBy(-dRange);
                    }
                    else
                    {
                        mDRTime.MoveStartTimeBy(dRange);
                    }
                }
            }

            Refresh();
        }

        /// <summary>
        /// Wheel up grows the thumb by mnPPTicks + 1 pixels and wheel down shrinks it by the same
        /// amount; a zero delta does nothing.
        /// </summary>
        private void TimeRangeCtrl_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                DRRangeWidthAdjust(mnPPTicks + 1);
            }
            if (e.Delta < 0)
            {
                DRRangeWidthAdjust((mnPPTicks + 1) * -1);
            }
        }

        /// <summary>
        /// Routes moves to the active mode. A thumb press becomes a drag once X differs from the
        /// press point, so a press and release without horizontal movement sends no MOUSEDRAG.
        /// Button presses span the thumb at once. With no press active, the move is passed to the
        /// hover logic for cursors and tooltips.
        /// </summary>
        private void TimeRangeCtrl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            bool bHasMoved = e.Location.X != mouseDownPoint.X;
            bool bMouseFromControl = false;

            if (moDRRangeMouseDown == true)
            {
                if (bHasMoved == true)
                {
                    moDRRangeDragging = true;
                }
                bMouseFromControl = true;
            }

            // moDRRangeDragging stays true until MouseUp, so later moves keep dragging even after
            // moDRRangeMouseDown's first-move check.
            if (moDRRangeDragging == true)
            {
                if (bPreemptiveSetRange)
                    m_bHoldSetRange = true;
                bMouseFromControl = true;
                mpToolTipFloat.Hide();
                mpToolTipForm.Show();
                MoveThumb(e.X);
            }

            if (mbDRStartMouseDown == true)
            {
                if (bPreemptiveSetRange)
                    m_bHoldSetRange = true;
                bMouseFromControl = true;
                moDRThumbDragging = true;
                SpanningThumb(e.X);
            }

            if (mbDRPEndedMouseDown == true)
            {
                bMouseFromControl = true;
                if (bPreemptiveSetRange)
                    m_bHoldSetRange = true;
                moDRThumbDragging = true;
                SpanningThumb(e.X);
            }
            if (bMouseFromControl == false)
            {
                Console.WriteLine("TimeRangeCtrl_MouseMove");

                TimeRangeCtrl_MouseHover(sender, e);
            }
     
        }

        /// <summary>
        /// When the cursor enters over the thumb fill, the range tooltip is shown at once with the
        /// thumb's start and end times; anywhere else nothing is shown.
        /// </summary>
        private void TimeRangeCtrl_MouseEnter(object sender, System.EventArgs e)
        {

            Console.WriteLine("TimeRangeCtrl_MouseEnter");

            Point ClientMousePos = PointToClient(Cursor.Position);

            int DRWidth = (int)Math.Round(mDRTime.RangeWidth);
            if (DRWidth > mPPTime.RangeWidth)
            {
                DRWidth = (int)Math.Round(mPPTime.RangeWidth);
            }
            if (DRWidth < Minimum)
            {
                DRWidth = Minimum;
            }
            Image imgStartTimeBmp = this.Enabled == true ? Resource.TimeButton : Resource.TimeButtonGray;
            Image imgEndTimeBmp = this.Enabled == true ? Resource.TimeButton : Resource.TimeButtonGray;
            int DRFill = DRWidth - (imgStartTimeBmp.Width + imgEndTimeBmp.Width);
            int PosLeft = (int)Math.Round(mDRTime.PosLeft);

            PosLeft += imgStartTimeBmp.Width;
            Rectangle DisplayTimeRange = new Rectangle(new Point(PosLeft, 0), new Size(DRFill, imgStartTimeBmp.Height + 2));
            if (DisplayTimeRange.Contains(ClientMousePos) == true)
            {
                this.Cursor = Cursors.Arrow;

                mpToolTipForm.CursorPos = Cursor.Position;
                mpToolTipForm.ClientPos = ClientMousePos;

                mpToolTipFloat.Hide();

                Console.WriteLine("TimeRangeCtrl_MouseEnter");

                mpToolTipForm.Show();
                mpToolTipForm.SetToolTip(this, getStringDate(mDRTime.GetStartTimeUTC()) + " - " + getStringDate(mDRTime.GetEndTimeUTC()));

                imgStartTimeBmp.Dispose();
                imgEndTimeBmp.Dispose();

                imgStartTimeBmp = null;
                imgEndTimeBmp = null;
                return;
            }

            imgStartTimeBmp.Dispose();
            imgEndTimeBmp.Dispose();

            imgStartTimeBmp = null;
            imgEndTimeBmp = null;
        }

        /// <summary>
        /// Picks the cursor and tooltip for the zone under the cursor: range cursor over the thumb
        /// fill, calendar cursor over the calendar zones, and the arrow cursor elsewhere. Over the
        /// rest of the track the floating tooltip shows the time under the cursor; over the arrows
        /// it shows the track start or end. The range and calendar cursors are not used during
        /// playback.
        /// </summary>
        private void TimeRangeCtrl_MouseHover(object sender, System.EventArgs e)
        {
            Console.WriteLine("TimeRangeCtrl_MouseHover");

            Point ClientMousePos = PointToClient(Cursor.Position);
            int DRWidth = (int)Math.Round(mDRTime.RangeWidth);
            if (DRWidth > mPPTime.RangeWidth)
            {
                DRWidth = (int)Math.Round(mPPTime.RangeWidth);
            }
            if (DRWidth < Minimum)
            {
                DRWidth = Minimum;
            }
            Image imgLeftArrowBmp = this.Enabled == true ? Resource.LeftArrow : Resource.LeftArrowGray;
            Image imgRightArrowBmp = this.Enabled == true ? Resource.RightArrow : Resource.RightArrowGray;
            Image imgStartTimeBmp = this.Enabled == true ? Resource.TimeButton : Resource.TimeButtonGray;
            Image imgEndTimeBmp = this.Enabled == true ? Resource.TimeButton : Resource.TimeButtonGray;
            int DRFill = DRWidth - (imgStartTimeBmp.Width + imgEndTimeBmp.Width);
            int PosLeft = (int)Math.Round(mDRTime.PosLeft);

            //Start button
            Rectangle StartTime = new Rectangle(new Point(PosLeft, 1), new Size(imgStartTimeBmp.Width, imgStartTimeBmp.Height));
            StartTime.Contains(ClientMousePos);

            PosLeft += imgStartTimeBmp.Width;
            Rectangle DisplayTimeRange = new Rectangle(new Point(PosLeft, 0), new Size(DRFill, imgStartTimeBmp.Height + 2));
            if (DisplayTimeRange.Contains(ClientMousePos) == true)
            {
                if (mpTRCur != null && IsPlayBackRunning == false)
                {
                    this.Cursor = mpTRCur;
                }

                mpToolTipFloat.Hide();

                imgStartTimeBmp.Dispose();
                imgEndTimeBmp.Dispose();

                imgStartTimeBmp = null;
                imgEndTimeBmp = null;
                return;
            }

            PosLeft += DRFill;
            Rectangle EndTime = new Rectangle(new Point(PosLeft, 1), new Size(imgEndTimeBmp.Width, imgEndTimeBmp.Height));
            EndTime.Contains(ClientMousePos);

            //Calendar
            if (IsPlayBackRunning == false)
            {
                Rectangle rcStart = new Rectangle(new Point(imgLeftArrowBmp.Width, 0), new Size(moPPCalendarReg, imgLeftArrowBmp.Height));
                if (rcStart.Contains(ClientMousePos) == true)
                {
                    mpToolTipFloat.Hide();
                    mpToolTipForm.Hide();

                    if (mpCalCur != null)
                    {
                        this.Cursor = mpCalCur;
                    }

                    imgStartTimeBmp.Dispose();
                    imgEndTimeBmp.Dispose();

                    imgStartTimeBmp = null;
                    imgEndTimeBmp = null;
                    return;
                }

                Rectangle rcEnd = new Rectangle(new Point((int)Math.Round(mPPTime.PosRight) - moPPCalendarReg, 0), new Size(moPPCalendarReg, this.Height));
                if (rcEnd.Contains(ClientMousePos) == true)
                {
                    mpToolTipFloat.Hide();
                    mpToolTipForm.Hide();

                    if (mpCalCur != null)
                    {
                        this.Cursor = mpCalCur;
                    }

                    imgStartTimeBmp.Dispose();
                    imgEndTimeBmp.Dispose();

                    imgStartTimeBmp = null;
                    imgEndTimeBmp = null;
                    return;
                }
            }

            // Reset here so leaving the thumb or a calendar zone restores the normal cursor.
            this.Cursor = Cursors.Arrow;

            //UTC
            Rectangle PPTimeRange = new Rectangle(new Point(imgLeftArrowBmp.Width + 1, 0), new Size((int)Math.Round(mPPTime.RangeWidth), this.Height));
            if (PPTimeRange.Contains(ClientMousePos) == true)
            {
                mpToolTipForm.Hide();

                // PPosToTime maps the cursor position on the track to a time, which is shown in
                // the display zone.
                double time = TimeRangeBase.ConvertDateTimeToUTC(mPPTime.PPosToTime(ClientMousePos));
                mpToolTipFloat.SetToolTip(this, getStringDate(time));

                imgStartTimeBmp.Dispose();
                imgEndTimeBmp.Dispose();

                imgStartTimeBmp = null;
                imgEndTimeBmp = null;
                return;
            }

            //Start time
            Rectangle rcStart2 = new Rectangle(new Point(1, 0), new Size(imgLeftArrowBmp.Width, imgLeftArrowBmp.Height));
            if (rcStart2.Contains(ClientMousePos) == true)
            {
                mpToolTipFloat.SetToolTip(this, getStringDate(mPPTime.GetStartTimeUTC()));
            }

            //End time
            Rectangle rcEnd2 = new Rectangle(new Point((int)Math.Round(mPPTime.PosRight), 0), new Size(imgRightArrowBmp.Width, this.Height));
            if (rcEnd2.Contains(ClientMousePos) == true)
            {
                mpToolTipFloat.SetToolTip(this, getStringDate(mPPTime.GetEndTimeUTC()));
            }

        }

        /// <summary>
        /// Hides both tooltip windows when the cursor leaves, since they are separate topmost forms
        /// and would otherwise stay on screen.
        /// </summary>
        private void TimeRangeCtrl_MouseLeave(object sender, System.EventArgs e)
        {
            mpToolTipForm.Hide();
            mpToolTipFloat.Hide();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Handles a date picked for the track start (code 1) or end (code 2). The date is clamped
        /// to UTC seconds 1 through MaxUTC, its seconds are zeroed, and it is converted from the
        /// display zone to UTC. It is refused when it would put the start after the end, or leave
        /// the track shorter than the thumb: with a thumb of 12 days, a start only 10 days before
        /// the track end posts an error.
        /// </summary>
        public void CalendarDateSelEvent(object sender, DateRangeEventArgs e)
        {
            DateTime utcStart;
            // If it is beyond UTC, adjust it
            DateTime dt = e.Start;
            double dt_utc = TimeRangeBase.ConvertDateTimeToUTC(dt);
            if (dt_utc < 1)
            {
                dt = TimeRangeBase.ConvertUTCTimeToDateTime(1);
            }

            if (dt_utc > TimeRangeBase.MaxUTC)
            {
                dt = TimeRangeBase.ConvertUTCTimeToDateTime(TimeRangeBase.MaxUTC);
            }

            // Only whole seconds are removed: 08:15:42 becomes 08:15:00, and milliseconds are left
            // as they are.
            if (dt.Second > 0)
            {
                dt = dt.AddSeconds(-dt.Second);
            }

            if (this.mUsePIServerTimeZone == true)
            {
                utcStart = ToUTCTime(dt, mServerTimeZoneInfo);
            }
            else
            {
                utcStart = DateTime.SpecifyKind(dt, DateTimeKind.Local).ToUniversalTime();
            }

            errorProvider1.Clear();
            errorProvider1.Icon = Resource.error;

            if (iButtonDoubleClickCode == 1)
            {
                if (utcStart > mPPTime.EndTime)
                {
                    //post wrong message;
                    PostErrorProvider(Resource.sPPStartGreaterPPEndErrMsg, ICON_ERROR);
                }
                else if ((mPPTime.EndTime - utcStart) < (mDRTime.EndTime - mDRTime.StartTime))
                {
                    //post a message for pp range < dr range
                    PostErrorProvider(Resource.sPPeroidGreaterDRangeErrMsg, ICON_ERROR);
                }
                else
                {
                    // The track end moves first and the thumb is repositioned on the new track
                    // with MOUSEDRAG.
                    mPPTime.StartTime = utcStart;
                    mDRTime.PositionTimeRange(false, General.TimeAction.MOUSEDRAG);
                }
            }
            else if (iButtonDoubleClickCode == 2)
            {
                if ((utcStart) < mPPTime.StartTime)
                {
                    //post wrong message
                    PostErrorProvider(Resource.sPPEndSmallerPPStartErrMsg, ICON_ERROR);
                }
                else if ((utcStart - mPPTime.StartTime) < (mDRTime.EndTime - mDRTime.StartTime))
                {
                    // post another message for pp < dr
                    PostErrorProvider(Resource.sPPeroidGreaterDRangeErrMsg, ICON_ERROR);
                }
                else
                {
                    mPPTime.EndTime = utcStart;
                    mDRTime.PositionTimeRange(false, General.TimeAction.MOUSEDRAG);
                }
            }

            // Resetting to 0 means a later DateChanged event with no end chosen matches neither
            // branch and changes nothing.
            iButtonDoubleClickCode = 0;
            Refresh();
        }

        /// <summary>
        /// Opens the range dialog, prefilled from GetDisplayTimes or, when not Updating, from the
        /// thumb's current times. A reversed entry is swapped, both ends are converted from the
        /// display zone to UTC, and if the new range leaves the track, the track is rebuilt to end
        /// at the new end and span five lengths. Unparsable entries post an error; exceptions are
        /// swallowed and whatever was already assigned stays.
        /// </summary>
        public void ShowChangeDRDialog()
        {
            try
            {
                if (GetDisplayTimes != null)
                {
                    string ls, le;
                    PBObjLib.Display d = GetDisplayTimes(out ls, out le);
                    if (this.Updating == false)
                    {
                        ls = getStringDate(mDRTime.GetStartTimeUTC());
                        le = getStringDate(mDRTime.GetEndTimeUTC());
                    }

                    ChangeDRDlg pDlg = new ChangeDRDlg(ls, le, d, IsAV);
                    if (this.mUsePIServerTimeZone == true)
                    {
                        // The dialog's entry boxes parse and show times in the server zone,
                        // matching the conversion applied after OK.
                        pDlg.fromCombo.TimeZoneInfo = mServerTimeZoneInfo;
                        pDlg.toCombo.TimeZoneInfo = mServerTimeZoneInfo;
                    }
                    if (pDlg.ShowDialog() == DialogResult.OK)
                    {
                        DateTime dtStart;
                        DateTime dtEnd;

                        if ((pDlg.fromCombo.GetValue(out dtStart)) && (pDlg.toCombo.GetValue(out dtEnd)))
                        {
                            if (dtStart > dtEnd)
                            {
                                DateTime dd = dtStart;
                                dtStart = dtEnd;
                                dtEnd = dd;
                            }

                            // Convert DateTime from the server's zone or Local to UTC
                            if (this.mUsePIServerTimeZone == true)
                            {
                                dtStart = ToUTCTime(dtStart, mServerTimeZoneInfo);
                                dtEnd = ToUTCTime(dtEnd, mServerTimeZoneInfo);
                            }
                            else
                            {
                                dtStart = DateTime.SpecifyKind(dtStart, DateTimeKind.Local).ToUniversalTime();
                                dtEnd = DateTime.SpecifyKind(dtEnd, DateTimeKind.Local).ToUniversalTime();
                            }

                            // PPTime follows DRTime
                            if ((dtStart < mPPTime.StartTime) || (dtEnd > mPPTime.EndTime))
                            {
                                // Same five-length rule as UpdateDisplaySettings: a new 2-hour
                                // range gives a 10-hour track ending at the new end.
                                TimeSpan d123 = dtEnd - dtStart;
                                mPPTime.EndTime = dtEnd;

                                mPPTime.StartTime = dtEnd.AddTicks(-d123.Ticks * 5);
                            }
                            mDRTime.StartTime = dtStart;
                            mDRTime.EndTime = dtEnd;
                            // The dialog text is kept beside the UTC values, so entries such as
                            // relative PI expressions are passed on as typed.
                            mDRTime.StartTimeString = pDlg.fromCombo.Text;
                            mDRTime.EndTimeString = pDlg.toCombo.Text;

                            mDRTime.PositionTimeRange(false, General.TimeAction.DRTOOLTIP);

                            Refresh();
                        }
                        else
                        {
                            PostErrorProvider(Resource.sPiTimeErrMsg, ICON_ERROR);
                        }
                    }
                }
            }
            catch (Exception)
            {
                //base exception..just ignore it
            }
        }

        /// <summary>
        /// Stops the click delay timer so a double-click on an arrow does not start auto-repeat. A
        /// double-click on the thumb's start button, fill or end button opens the range dialog
        /// unless playback is running; these rectangles sit side by side, so at most one matches.
        /// </summary>
        private void TimeRangeCtrl_DoubleClick(object sender, System.EventArgs e)
        {
            timerClickDelay.Stop();

            Point ClientMousePos = PointToClient(Cursor.Position);

            int DRWidth = (int)Math.Round(mDRTime.RangeWidth);
            if (DRWidth > mPPTime.RangeWidth)
            {
                DRWidth = (int)Math.Round(mPPTime.RangeWidth);
            }
            if (DRWidth < Minimum)
            {
                DRWidth = Minimum;
            }
            Image imgLeftArrowBmp = this.Enabled == true ? Resource.LeftArrow : Resource.LeftArrowGray;
            Bitmap imgRightArrowBmp = this.Enabled == true ? Resource.RightArrow : Resource.RightArrowGray;
            Image imgStartTimeBmp = this.Enabled == true ? Resource.TimeButton : Resource.TimeButtonGray;
            Image imgEndTimeBmp = this.Enabled == true ? Resource.TimeButton : Resource.TimeButtonGray;
            int DRFill = DRWidth - (imgStartTimeBmp.Width + imgEndTimeBmp.Width);
            int PosLeft = (int)Math.Round(mDRTime.PosLeft);

            if (IsPlayBackRunning == false)
            {
                Rectangle StartTime = new Rectangle(new Point(PosLeft, 1), new Size(imgStartTimeBmp.Width, imgStartTimeBmp.Height));
                if (StartTime.Contains(ClientMousePos) == true)
                {
                    ShowChangeDRDialog();
                }
            }

            PosLeft += imgStartTimeBmp.Width;
            if (IsPlayBackRunning == false)
            {
                Rectangle DisplayTimeRange = new Rectangle(new Point(PosLeft, 1), new Size(DRFill, imgStartTimeBmp.Height));
                if (DisplayTimeRange.Contains(ClientMousePos) == true)
                {
                    ShowChangeDRDialog();
                }
            }

            PosLeft += DRFill;
            if (IsPlayBackRunning == false)
            {
                Rectangle EndTime = new Rectangle(new Point(PosLeft, 1), new Size(imgEndTimeBmp.Width, imgEndTimeBmp.Height));
                if (EndTime.Contains(ClientMousePos) == true)
                {
                    ShowChangeDRDialog();
                }
            }

            Refresh();
            imgLeftArrowBmp.Dispose();
            imgRightArrowBmp.Dispose();
            imgStartTimeBmp.Dispose();
            imgEndTimeBmp.Dispose();
        }

        /* @brief reset the timerange to end at now, keeping its length */
        public void GoToNow()
        {
            // Builds a PI relative start from the current length in seconds: a one-hour thumb
            // gives "*-3600" followed by Resource.sSeconds, and "*" as the end.
            string strStart = "*-" + (DRTime.GetEndTimeUTC() - DRTime.GetStartTimeUTC()) + Resource.sSeconds;
            string strEnd = "*";

            PITimeFormat ti = new PITimeFormat();

            ti.InputString = strStart;
            // PITimeFormat resolves both strings against the current time; LocalDate is taken as
            // machine local time and converted to UTC, whatever mUsePIServerTimeZone is.
            DRTime.StartTime = DateTime.SpecifyKind(ti.LocalDate, DateTimeKind.Local).ToUniversalTime();
            ti.InputString = strEnd;
            DRTime.EndTime = DateTime.SpecifyKind(ti.LocalDate, DateTimeKind.Local).ToUniversalTime();

            DRTime.StartTimeString = strStart;
            DRTime.EndTimeString = strEnd;
            DRTime.PositionTimeRange(false, General.TimeAction.DRTOOLTIP);
            // The new strings are reported through the relay directly, so m_bHoldSetRange still
            // applies.
            SetDPRangeString(strStart, strEnd, false);

            Invalidate();
        }

        /// <summary>
        /// Fires repeatedly while an arrow is held and starts the repeat timer; starting a timer
        /// that is already running leaves it running. Both timers stop on MouseUp.
        /// </summary>
        private void timerClickDelay_Tick(object sender, System.EventArgs e)
        {
            if (mbPPStartMouseDown == true)
            {
                timerClickHoldSpinner.Start();
            }
            else if (mbPPEndedMouseDown == true)
            {
                timerClickHoldSpinner.Start();
            }
        }

        /// <summary>
        /// Each repeat moves the thumb one step and sets isHoldingSpinner, which MouseUp clears.
        /// </summary>
        private void timerClickHoldSpinner_Tick(object sender, System.EventArgs e)
        {
            isHoldingSpinner = true;
            if (mbPPStartMouseDown == true)
            {
                TickDRSpan(VK_LEFT);
            }
            else if (mbPPEndedMouseDown == true)
            {
                TickDRSpan(VK_RIGHT);
            }
        }

        /// <summary>
        /// Moves the thumb mnPPTicks pixels toward the left or right arrow, or snaps it against the
        /// track end and stops the repeat timer when less than one step remains. Each direction
        /// runs when its key code is passed or the cursor is over that arrow.
        /// </summary>
        private void TickDRSpan(int nVK)
        {
            Image imgLeftArrowBmp = this.Enabled == true ? Resource.LeftArrow : Resource.LeftArrowGray;
            Image imgRightArrowBmp = this.Enabled == true ? Resource.RightArrow : Resource.RightArrowGray;

            Point ptMouse = PointToClient(Cursor.Position);
            //Jump to previous interval
            if ((nVK == VK_LEFT) || (new Rectangle(new Point(1, 0), new Size(imgLeftArrowBmp.Width, imgLeftArrowBmp.Height)).Contains(ptMouse) == true))
            {
                // Room left of the thumb: PosLeft 17 with a 16 px arrow gives 1, which is not more
                // than a 1 px step, so the thumb snaps to 16 and repeating stops.
                if ((mDRTime.PosLeft - imgLeftArrowBmp.Width) > mnPPTicks)
                {
                    mDRTime.MoveTime(-1 * mnPPTicks);
                }
                else
                {
                    mDRTime.PosTime(imgLeftArrowBmp.Width);
                    timerClickHoldSpinner.Stop();
                }
                Refresh();
            }

            //Jump to next interval
            Rectangle rcRightKnob = new Rectangle(new Point(imgLeftArrowBmp.Width + (int)Math.Round(mPPTime.RangeWidth), 0), new Size(imgRightArrowBmp.Width, this.Height));
            if ((nVK == VK_RIGHT) || (rcRightKnob.Contains(ptMouse) == true))
            {
                // Room right of the thumb is the track end (arrow width plus track width) minus
                // the thumb's right edge.
                if ((mPPTime.RangeWidth + imgLeftArrowBmp.Width) - (mDRTime.PosLeft + mDRTime.RangeWidth) > mnPPTicks)
                {
                    mDRTime.MoveTime(mnPPTicks);
                }
                else
                {
                    mDRTime.PosTime(imgLeftArrowBmp.Width + mPPTime.RangeWidth - mDRTime.RangeWidth);
                    timerClickHoldSpinner.Stop();
                }
                Refresh();
            }
            imgLeftArrowBmp.Dispose();
            imgRightArrowBmp.Dispose();
        }

        #endregion

        #region KeyEvents

        /// <summary>
        /// Answering WM_GETDLGCODE with 1 (DLGC_WANTARROWS) makes the arrow keys come to this
        /// control instead of moving focus. Every key-down message, including keys not listed and
        /// Alt combinations, is consumed here and never reaches base.WndProc, so normal key events
        /// are not raised for it.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_GETDLGCODE = 0x0087;
            const int WM_KEYDOWN = 0x00000100;
            const int WM_SYSKEYDOWN = 0x00000104;

            switch (m.Msg)
            {
                case WM_GETDLGCODE:
                    // Ask to receive the arrow keys
                    m.Result = (IntPtr)1;
                    break;

                case WM_KEYDOWN:
                case WM_SYSKEYDOWN:

                    // hide any visible tool tips
                    mpToolTipForm.Hide();
                    mpToolTipFloat.Hide();

                    // WParam carries the virtual-key code, compared with the VK constants below.
                    int nKeyCode = (int)m.WParam;

                    switch (nKeyCode)
                    {
                        case VK_DOWN:
                            DRRangeWidthAdjust((mnPPTicks + 1) * -1);
                            break;
                        case VK_UP:
                            DRRangeWidthAdjust(mnPPTicks + 1);
                            break;
                        case VK_LEFT:
                            TickDRSpan(VK_LEFT);
                            break;
                        case VK_RIGHT:
                            TickDRSpan(VK_RIGHT);//jump to next interval
                            break;
                    }
                    break;

                default:
                    base.WndProc(ref m);
                    break;

            }
        }

        private void TimeRangeCtrl_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
        }
        #endregion

        #region Drag and Drop Methods

        /// <summary>
        /// Shifts the thumb by iValue pixels and reports whether it was clamped at either end of
        /// the track. With PosLeft 100, iValue -90 and a 16 px arrow, the new left of 10 is set to
        /// 16 and the call returns true. When the thumb fills the track, nothing moves and the
        /// result is false.
        /// </summary>
        public bool DRRangeTick(int iValue)
        {
            bool ret_val = false;

            int DRWidth = (int)Math.Round(mDRTime.RangeWidth);
            if (DRWidth > mPPTime.RangeWidth)
            {
                DRWidth = (int)Math.Round(mPPTime.RangeWidth);
            }
            if (DRWidth < Minimum)
            {
                DRWidth = Minimum;
            }
            Image imgLeftArrowBmp = this.Enabled == true ? Resource.LeftArrow : Resource.LeftArrowGray;
            int PosRight = (int)Math.Round(mPPTime.RangeWidth) - DRWidth;

            if (PosRight > 0)
            {
                int left = (int)Math.Round(mDRTime.PosLeft) + iValue;
                if (left < imgLeftArrowBmp.Width)
                {
                    left = imgLeftArrowBmp.Width;
                    mDRTime.PosTime(left);
                    ret_val = true;

                }
                else if (left > PosRight)
                {
                    left = PosRight + imgLeftArrowBmp.Width;
                    mDRTime.PosTime(left);
                    ret_val = true;
                }
                else
                {
                    mDRTime.PosTime(left);
                }
                Refresh();
            }
            imgLeftArrowBmp.Dispose();
            return ret_val;
        }

        /// <summary>
        /// Each relay forwards to its public delegate only when one is assigned and no drag hold is
        /// active; otherwise the notification is dropped, not queued.
        /// </summary>
        private void SetUTCDPRange(double dStartTime, double dEndtime, bool synching)
        {
            if (TimeRangeChanged != null && !m_bHoldSetRange)
            {
                TimeRangeChanged(dStartTime, dEndtime, synching);
            }
        }

        private void SetDPRangeString(string start, string end, bool synching)
        {
            if (TimeRangeChangedString != null && !m_bHoldSetRange)
            {
                TimeRangeChangedString(start, end, synching);
            }
        }

        private void SetScrollTime(double sSeconds, bool synching)
        {
            if (TimeScrollChanged != null && !m_bHoldSetRange)
            {
                TimeScrollChanged(sSeconds, synching);
            }

        }

        /// <summary>
        /// The interval step itself is done by mDRTime; this only repaints and returns its result.
        /// </summary>
        public bool DRIntervalTick(int iValue)
        {
            bool success = mDRTime.DRIntervalTick(iValue);
            this.Refresh();
            return success;
        }

        #endregion

        #region ErrorProvider Methods

        public void ResetErrorProvider()
        {
            errorProvider1.Clear();
        }

        /// <summary>
        /// Shows sMsg beside the control with the icon for the code; an unknown code keeps whatever
        /// icon was set before.
        /// </summary>
        public void PostErrorProvider(string sMsg, int tIcon)
        {
            this.errorProvider1.Clear();
            switch (tIcon)
            {
                case ICON_ERROR:
                    this.errorProvider1.Icon = Resource.error;
                    break;
                case ICON_WARNING:
                    this.errorProvider1.Icon = Resource.warning;
                    break;
                case ICON_INFO:
                    this.errorProvider1.Icon = Resource.INFO;
                    break;
            }
            this.errorProvider1.SetError(this, sMsg);
        }

        #endregion

        #region Class Variables

        //constant
        public const int ICON_ERROR = 0;
        /// <summary>
        /// Icon codes for PostErrorProvider, and Windows virtual-key codes for the four arrow keys.
        /// </summary>
        public const int ICON_WARNING = 1;
        public const int ICON_INFO = 2;
        private const int VK_DOWN = 0x28;
        private const int VK_UP = 0x26;
        private const int VK_LEFT = 0x25;
        private const int VK_RIGHT = 0x27;

        //components
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timerClickDelay;
        private System.Windows.Forms.Timer timerClickHoldSpinner;
        private CalendarForm mpMonthCalForm;
        private ToolTipForm mpToolTipForm;
        private ToolTipFloat mpToolTipFloat;
        private System.Windows.Forms.ErrorProvider errorProvider1;

        //others
        private bool mbPPStartMouseDown;
        /// <summary>
        /// Press flags: the PP flags mark a held arrow, the DR flags a held thumb button.
        /// SpanningThumb clears a DR flag when its end hits a limit; MouseUp clears all of them.
        /// </summary>
        private bool mbPPEndedMouseDown;
        private bool mbDRStartMouseDown;
        private bool mbDRPEndedMouseDown;

        /// <summary>
        /// moPPRangeMouseDown marks a track click waiting for MouseUp; the two dragging flags
        /// record that a drag or span happened, which makes MouseUp send MOUSEDRAG.
        /// </summary>
        private bool moPPRangeMouseDown;
        private bool moDRRangeMouseDown;
        private bool moDRRangeDragging;
        private bool moDRThumbDragging;

        /// <summary>
        /// nClickPoint is a grab offset within the thumb or button, or a screen X for arrow
        /// presses; dClickPoint is the signed page distance for a track click; nStartPoint is the
        /// last X that SpanningThumb applied.
        /// </summary>
        private int nClickPoint;
        double dClickPoint;
        private int nStartPoint;

        /// <summary>
        /// 0 when no calendar is open, 1 for the track start, 2 for the track end.
        /// </summary>
        private int iButtonDoubleClickCode = 0;
        private Cursor mpCalCur;
        private Cursor mpTRCur;

        #endregion

        /// <summary>
        /// Lets the host tell an auto-repeating arrow hold from a single step; true from the first
        /// repeat until MouseUp.
        /// </summary>
        private bool isHoldingSpinner;
        public bool IsHoldingSpinner
        {
            get { return isHoldingSpinner; }
        }

        public bool IsRangeDragging
        {
            get { return moDRRangeDragging; }
        }

        /// <summary>
        /// Set by the host; while true, the calendar zones, the range cursor and double-click
        /// editing are disabled, but dragging and arrow steps still work.
        /// </summary>
        bool isPlayBackRunning;
        public bool IsPlayBackRunning
        {
            get { return isPlayBackRunning; }
            set { isPlayBackRunning = value; }
        }
    }
}
