/*
 * A modal Windows Forms dialog that edits the Periodic time rule passed to its constructor.
 * PeriodicConfig_Load fills the unit, ordinal and weekday combo boxes, lines the three option
 * panels up beside the start-at box, sizes the form, and then LoadConfig copies the rule's
 * Frequency, Duration, Offset, Day, Month and Every into the controls. The three frequency radio
 * buttons pick which panel is visible through UpdateFrequency. On OK, GetValuesFromForm checks the
 * inputs of the chosen mode and sets the rule's properties only when every check passes; otherwise
 * the dialog stays open. m_iOffset carries the start offset in seconds between edits, and
 * m_bUpdating stops the code's own rewrites of the offset text from being parsed back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference;
using OSIsoft.AF.Analysis;
using System.Text.RegularExpressions;
using OSIsoft.AF.Time.TimeRule.Properties;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// This class implements the configuration popup window for AF periodic time rule. 
    /// </summary>
    public partial class PeriodicConfig : Form
    {
        /// <summary>
        /// Seconds conversion constants: kiSecondsInHour is 3600 and kiSecondsInDay is 86400, the
        /// upper bound used for the offset, the frequency and the duration.
        /// </summary>
        internal const int kiSecondsInMinute = 60;
        internal const int kiMinutesInHour = 60;
        internal const int kiSecondsInHour = kiSecondsInMinute * kiMinutesInHour;
        internal const int kiSecondsInDay = kiSecondsInHour * 24;

        /// <summary>
        /// Indexes into the items of comboHMS and comboHMS2, which PeriodicConfig_Load adds in the
        /// order hours, minutes, seconds; changing that order would break every unit conversion in
        /// this class.
        /// </summary>
        private const int kiHMSHours = 0;
        private const int kiHMSMinutes = 1;
        private const int kiHMSSeconds = 2;
        /// <summary>
        /// Set only while UpdateTextOffset writes txtOffset.Text, so txtOffset_TextChanged skips
        /// that write; otherwise a shortened display such as "01:01" for an offset of 3661 seconds
        /// would be parsed back as 61 seconds.
        /// </summary>
        private bool m_bUpdating = false;
        /// <summary>
        /// Separator placed between weekday names in the Day string and between month names in the
        /// Month string.
        /// </summary>
        private const char kcListSeparator = ',';
        private const char kcHHMMSSSeparator = ':';
        /// <summary>
        /// D2 pads each field to at least two digits but does not cut longer values, so 25 hours
        /// shows as "25:00:00".
        /// </summary>
        private const string ksHHMMSSFormat = "{0:D2}:{1:D2}:{2:D2}";
        private const string ksMMSSFormat = "{0:D2}:{1:D2}";
        private const string ksSSFormat = "{0:D2}";
        /// <summary>
        /// Used to fill empty fields in ConvertStringToSeconds and as the fixed offset text when
        /// the frequency is one second or less.
        /// </summary>
        private const string ksZero = "0";
        /// <summary>
        /// Current start offset in seconds: loaded from the rule in LoadConfig, replaced by every
        /// parsable edit of txtOffset, set again on a successful OK, and the value UpdateTextOffset
        /// formats.
        /// </summary>
        private int m_iOffset;

        /// <summary>
        /// Matches any character that is not a digit, so splitting on it gives the digit runs; any
        /// separator such as ':', '.' or a space divides fields, and two separators in a row give
        /// an empty field.
        /// </summary>
        private static System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[^0-9]");

        /// <summary>
        /// The rule being edited; only GetValuesFromForm writes to it, and only after all checks
        /// pass.
        /// </summary>
        private Periodic timeRule;
        /// <summary>
        /// Last frequency text and unit seen, used to decide whether the duration should keep
        /// following the frequency as the user edits it.
        /// </summary>
        private string prevFrequency;
        private int prevComboHMS;
        /// <summary>
        /// Font right after InitializeComponent; SetDialogFont compares against it to tell whether
        /// the font has been changed since construction.
        /// </summary>
        private Font mOriginalFont;

        private Label lblStartAt;
        private Label lblFrequency;
        private Button btnOK;
        private Button btnCancel;
        private GroupBox groupFrequency;
        private RadioButton rbtnMonthly;
        private RadioButton rbtnDaily;
        private RadioButton rbtnHourly;
        private TextBox txtOffset;
        private TextBox txtFrequency;
        /// <summary>
        /// Unit chooser for the frequency; its index is one of the kiHMS constants.
        /// </summary>
        MyComboBox comboHMS;
        private RadioButton rbtnMonthly1;
        private RadioButton rbtnMonthly2;
        private TextBox txtDay;
        /// <summary>
        /// Ordinal chooser: index 0 to 4 maps to Every values 1 to 5, where 4 is the last-week
        /// item.
        /// </summary>
        MyComboBox combo1234L;
        /// <summary>
        /// Weekday chooser whose index k is used directly as Periodic.WeekDayNames[k], with index 0
        /// being the Sunday item.
        /// </summary>
        MyComboBox comboSMTWTFS;
        private CheckBox cbxJan;
        private CheckBox cbxFeb;
        private CheckBox cbxMar;
        private CheckBox cbxApr;
        private CheckBox cbxMay;
        private CheckBox cbxJun;
        private CheckBox cbxJul;
        private CheckBox cbxAug;
        private CheckBox cbxSep;
        private CheckBox cbxOct;
        private CheckBox cbxNov;
        private CheckBox cbxDec;
        private CheckBox cbxMon;
        private CheckBox cbxTue;
        private CheckBox cbxWed;
        private CheckBox cbxThu;
        private CheckBox cbxFri;
        private CheckBox cbxSat;
        private CheckBox cbxSun;
        private Label lblDays;
        private Label lblDuration;
        /// <summary>
        /// Unit chooser for the duration, filled with the same three items as comboHMS.
        /// </summary>
        MyComboBox comboHMS2;
        private TextBox txtDuration;
        /// <summary>
        /// One panel per frequency mode; UpdateFrequency shows only the panel of the checked radio
        /// button.
        /// </summary>
        private Panel panelPeriodic;
        private Panel panelDaily;
        private Panel panelMonthly;

        /// <summary>
        /// Contructor of the class PeriodicConfig.
        /// </summary>
        public PeriodicConfig(Periodic timeRule, bool readOnly)
        {
            // Must run first, since it creates every control the rest of the constructor touches.
            InitializeComponent();

            // Captured before any localization so SetDialogFont can tell whether the font is still
            // the one set up by the form.
            mOriginalFont = Font;

            this.timeRule = timeRule;

            // In read-only mode only the form's direct children are visited here: txtOffset, the
            // two buttons, the label, the group box and the three panels.
            if (readOnly)
            {
                foreach (Control control in this.Controls)
                {
                    // MyComboBox is tested first, so such controls get ReadOnly set rather than
                    // falling into the later branches; btnCancel is left enabled so the dialog can
                    // still be closed.
                    if (control is MyComboBox)
                    {
                        ((MyComboBox)control).ReadOnly = true;
                    }
                    else if (control is ComboBox)
                    {
                        ((ComboBox)control).Enabled = false;
                    }
                    else if (control is ButtonBase && !object.Equals(control, this.btnCancel))
                    {
                        ((ButtonBase)control).Enabled = false;
                    }
                    else if (control is TextBox)
                    {
                        ((TextBox)control).ReadOnly = true;
                    }
                }

                // We want to display a combination of hours, days and months,
                // so we always leave the radio buttons unchecked.
                this.rbtnHourly.Enabled = false;
                // Disabling the mode buttons keeps the user from switching panels while viewing.
                this.rbtnDaily.Enabled = false;
                this.rbtnMonthly.Enabled = false;

                // Reposition the OK/Cancel buttons
                this.btnOK.Visible = false;
                this.btnOK.Enabled = false;
                // Moves Cancel to the midpoint of the two buttons' left edges, e.g. OK at 100 and
                // Cancel at 200 puts Cancel at 150, centring it once OK is hidden.
                this.btnCancel.Left = (this.btnOK.Left + this.btnCancel.Left) / 2;
                // Cancel is relabelled as a close button, and Enter now triggers it too.
                this.btnCancel.Text = Resources.BTN_Close;

                // Cancel button is now a Close button, but we'll keep it called "Cancel".
                this.AcceptButton = this.btnCancel;
            }
        }

        /// <summary>
        /// Apply the appropriate font for the UI language.
        /// </summary>
        protected void SetDialogFont()
        {
            // Skipped in the designer, where the localized font and scaling should not be applied.
            if (!DesignMode)
            {
                // The localized dialog font is applied only if the font still equals the one
                // captured in the constructor, so a font set from outside before loading is kept;
                // auto-scaling then runs for whichever font is in effect.
                if (object.Equals(this.mOriginalFont, this.Font))
                {
                    AFLocalization.SetDialogFont(this);
                }
                PerformAutoScale();
            }
        }

        /// <summary>
        /// Note: The override of OnLoad is placed here since it is the first function
        /// invoked when the Form is loaded.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Runs before base.OnLoad raises the Load event, so PeriodicConfig_Load measures and
            // positions controls with the final font and scale.
            this.SetDialogFont();
            base.OnLoad(e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer component container only on an explicit dispose, then lets the
            // Form base class clean up.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Copies the rule into the controls; PeriodicConfig_Load calls it last, after the combo
        /// boxes are filled, so the SelectedIndex assignments here have items to select.
        /// </summary>
        private void LoadConfig()
        {
            // Frequency, Duration and Offset are read as seconds; Day and Month are strings; Every
            // is the week-of-month number.
            int iFrequency = this.timeRule.Frequency;
            int iDuration = this.timeRule.Duration;
            this.m_iOffset = this.timeRule.Offset;
            string dayOfMonth = this.timeRule.Day;
            string monthOfYear = this.timeRule.Month;
            int nthWeeksOfMonth = this.timeRule.Every;

            // Select the appropriate radio buttons
            if (IsEmpty(monthOfYear) == false)
                this.rbtnMonthly.Checked = true;
            else if (IsEmpty(dayOfMonth) == false)
                this.rbtnDaily.Checked = true;
            else
                this.rbtnHourly.Checked = true;
            // Call OnCheckedChanged() manually
            UpdateFrequency();

            // Position the frequency properly
            //iFrequency = 86400 "1:00:00:00" (1 Day)
            //iFrequency = 82800 "0:23:00:00" (23 Hours)
            //iFrequency = 77400 "0:21:30:00" (21 Hours and 30 Minutes)
            if (iFrequency > 0 && (iFrequency < kiSecondsInMinute || (iFrequency % kiSecondsInMinute) != 0))
            {
				// A positive frequency that is not a whole number of minutes stays in seconds,
				// e.g. 90 is shown as 90 seconds.
				this.comboHMS.SelectedIndex = kiHMSSeconds;
            }
            else if (iFrequency > 0 && (iFrequency < kiSecondsInHour || (iFrequency % kiSecondsInHour) != 0))
            {
                // Whole minutes but not whole hours are shown in minutes, e.g. 1800 becomes 30 and
                // 77400 becomes 1290.
                this.comboHMS.SelectedIndex = kiHMSMinutes;
                iFrequency = iFrequency / kiSecondsInMinute;
            }
            else
            {
				// Whole hours, or a value of zero or less, are shown in hours: 82800 becomes 23
				// and 86400 becomes 24.
				this.comboHMS.SelectedIndex = kiHMSHours;
				iFrequency = iFrequency / kiSecondsInHour;
				// A frequency of 0, as saved for daily and monthly rules, is shown as 1 hour so
				// the hourly panel starts with a usable value.
				if (iFrequency == 0)
					iFrequency = 1;
            }

            this.txtFrequency.Text = iFrequency.ToString(CultureInfo.InvariantCulture);
            // Sets the baseline for the duration-following logic in txtFrequency_TextChanged and
            // comboHMS_SelectedIndexChanged from the loaded values.
            this.prevFrequency = this.txtFrequency.Text;
            this.prevComboHMS = this.comboHMS.SelectedIndex;

            // Position the duration properly
            if (iDuration > 0 && (iDuration < kiSecondsInMinute || (iDuration % kiSecondsInMinute) != 0))
            {
				// Same unit choice as for frequency, e.g. a duration of 45 stays 45 seconds.
				this.comboHMS2.SelectedIndex = kiHMSSeconds;
            }
            else if (iDuration > 0 && (iDuration < kiSecondsInHour || (iDuration % kiSecondsInHour) != 0))
            {
                // e.g. a duration of 5400 becomes 90 minutes.
                this.comboHMS2.SelectedIndex = kiHMSMinutes;
                iDuration = iDuration / kiSecondsInMinute;
            }
            else if (iDuration > 0 && (iDuration < kiSecondsInDay || (iDuration % kiSecondsInDay) != 0))
            {
                // Whole hours that are not whole days, e.g. 7200 becomes 2 hours.
                this.comboHMS2.SelectedIndex = kiHMSHours;
                iDuration = iDuration / kiSecondsInHour;
            }
            else
            {
				// Whole days, or zero or less, are shown in hours, e.g. 86400 becomes 24.
				this.comboHMS2.SelectedIndex = kiHMSHours;
				iDuration = iDuration / kiSecondsInHour;
				// A duration of 0 means GetValuesFromForm saved it as equal to the frequency, so
				// the already converted frequency number and unit are copied; e.g. a 1800-second
				// frequency with duration 0 shows the duration as 30 minutes.
				if (iDuration == 0)
				{
					iDuration = iFrequency;
					comboHMS2.SelectedIndex = comboHMS.SelectedIndex;
				}
            }

            // txtDuration has no change handler, so setting it here does not trigger any following
            // logic.
            this.txtDuration.Text = iDuration.ToString(CultureInfo.InvariantCulture);

            // Position the offset properly
            UpdateTextOffset();

            // A non-numeric Day is a weekday list, found by substring search. The checks run
            // Sunday, then Saturday down to Monday, and each match also sets the weekday combo, so
            // the combo ends on the lowest-index matched day other than Sunday, or Sunday if it
            // alone matches; e.g. Tuesday and Thursday leave index 2.
            if (IsEmpty(dayOfMonth) == false && Periodic.IsDecimalNumeric(dayOfMonth) == false)
            {
                // Find the appropriate week days.
                if (dayOfMonth.IndexOf(Periodic.WeekDayNames[0], StringComparison.Ordinal) >= 0)
                {
                    this.cbxSun.Checked = true;
                    this.comboSMTWTFS.SelectedIndex = 0;
                }
                if (dayOfMonth.IndexOf(Periodic.WeekDayNames[6], StringComparison.Ordinal) >= 0)
                {
                    this.cbxSat.Checked = true;
                    this.comboSMTWTFS.SelectedIndex = 6;
                }
                if (dayOfMonth.IndexOf(Periodic.WeekDayNames[5], StringComparison.Ordinal) >= 0)
                {
                    this.cbxFri.Checked = true;
                    this.comboSMTWTFS.SelectedIndex = 5;
                }
                if (dayOfMonth.IndexOf(Periodic.WeekDayNames[4], StringComparison.Ordinal) >= 0)
                {
                    this.cbxThu.Checked = true;
                    this.comboSMTWTFS.SelectedIndex = 4;
                }
                if (dayOfMonth.IndexOf(Periodic.WeekDayNames[3], StringComparison.Ordinal) >= 0)
                {
                    this.cbxWed.Checked = true;
                    this.comboSMTWTFS.SelectedIndex = 3;
                }
                if (dayOfMonth.IndexOf(Periodic.WeekDayNames[2], StringComparison.Ordinal) >= 0)
                {
                    this.cbxTue.Checked = true;
                    this.comboSMTWTFS.SelectedIndex = 2;
                }
                if (dayOfMonth.IndexOf(Periodic.WeekDayNames[1], StringComparison.Ordinal) >= 0)
                {
                    this.cbxMon.Checked = true;
                    this.comboSMTWTFS.SelectedIndex = 1;
                }
            }
            else
            {
                // With no weekday list, the daily panel defaults to Monday through Friday.
                this.cbxMon.Checked = true;
                this.cbxTue.Checked = true;
                this.cbxWed.Checked = true;
                this.cbxThu.Checked = true;
                this.cbxFri.Checked = true;
                this.cbxSat.Checked = false;
                this.cbxSun.Checked = false;
            }

            // day of month
            int day = (IsEmpty(dayOfMonth) || Periodic.IsDecimalNumeric(dayOfMonth) == false) ? 1 : Convert.ToInt32(dayOfMonth, CultureInfo.InvariantCulture);
            // The day box shows the stored number, e.g. "15", or 1 when Day is empty or holds
            // weekday names. Setting this text fires txtDay_TextChanged, which checks
            // rbtnMonthly1.
            this.txtDay.Text = day.ToString(CultureInfo.InvariantCulture);

            // nth weeks of month
            if (1 <= nthWeeksOfMonth && nthWeeksOfMonth <= 5)
            {
                this.rbtnMonthly2.Checked = true;
                this.combo1234L.SelectedIndex = nthWeeksOfMonth - 1;
            }
            else
                this.rbtnMonthly1.Checked = true;

            // month of year
            if (IsEmpty(monthOfYear) == false)
            {
                // Each month box is checked when that month's name appears anywhere in the Month
                // string.
                this.cbxJan.Checked = monthOfYear.IndexOf(Periodic.MonthNames[0], StringComparison.Ordinal) >= 0;
                this.cbxFeb.Checked = monthOfYear.IndexOf(Periodic.MonthNames[1], StringComparison.Ordinal) >= 0;
                this.cbxMar.Checked = monthOfYear.IndexOf(Periodic.MonthNames[2], StringComparison.Ordinal) >= 0;
                this.cbxApr.Checked = monthOfYear.IndexOf(Periodic.MonthNames[3], StringComparison.Ordinal) >= 0;
                this.cbxMay.Checked = monthOfYear.IndexOf(Periodic.MonthNames[4], StringComparison.Ordinal) >= 0;
                this.cbxJun.Checked = monthOfYear.IndexOf(Periodic.MonthNames[5], StringComparison.Ordinal) >= 0;
                this.cbxJul.Checked = monthOfYear.IndexOf(Periodic.MonthNames[6], StringComparison.Ordinal) >= 0;
                this.cbxAug.Checked = monthOfYear.IndexOf(Periodic.MonthNames[7], StringComparison.Ordinal) >= 0;
                this.cbxSep.Checked = monthOfYear.IndexOf(Periodic.MonthNames[8], StringComparison.Ordinal) >= 0;
                this.cbxOct.Checked = monthOfYear.IndexOf(Periodic.MonthNames[9], StringComparison.Ordinal) >= 0;
                this.cbxNov.Checked = monthOfYear.IndexOf(Periodic.MonthNames[10], StringComparison.Ordinal) >= 0;
                this.cbxDec.Checked = monthOfYear.IndexOf(Periodic.MonthNames[11], StringComparison.Ordinal) >= 0;
            }
            else
            {
                // With no stored months, all twelve are checked as the monthly default.
                this.cbxJan.Checked = true;
                this.cbxFeb.Checked = true;
                this.cbxMar.Checked = true;
                this.cbxApr.Checked = true;
                this.cbxMay.Checked = true;
                this.cbxJun.Checked = true;
                this.cbxJul.Checked = true;
                this.cbxAug.Checked = true;
                this.cbxSep.Checked = true;
                this.cbxOct.Checked = true;
                this.cbxNov.Checked = true;
                this.cbxDec.Checked = true;
            }
        }

        /// <summary>
        /// Tells the user the offset must be below the frequency, naming the largest allowed offset
        /// and the frequency in the unit chosen in comboHMS.
        /// </summary>
        private void ShowExceededFrequencyMessage(int frequency)
        {
            StringBuilder sb = new StringBuilder();
            // The largest allowed offset is one second less than the frequency, e.g. a frequency
            // of 3600 gives "00:59:59".
            sb.AppendFormat(CultureInfo.InvariantCulture, ksHHMMSSFormat, Hours(frequency - 1), Minutes(frequency - 1), Seconds(frequency - 1));

            string strUnits = string.Empty;
            int freq = 0;

            // Converts the frequency back to the chosen unit with a singular or plural label, e.g.
            // 7200 seconds with hours selected gives 2 and the plural hours label.
            switch (comboHMS.SelectedIndex)
            {
                case kiHMSHours:
                    freq = frequency / kiSecondsInHour;
                    if (1 < freq)
                        strUnits = Resources.LABEL_Hours;
                    else
                        strUnits = Resources.LABEL_Hour;
                    break;
                case kiHMSMinutes:
                    freq = frequency / kiSecondsInMinute;
                    if (1 < freq)
                        strUnits = Resources.LABEL_Minutes;
                    else
                        strUnits = Resources.LABEL_Minute;
                    break;
                case kiHMSSeconds:
                    freq = frequency;
                    if (1 < freq)
                        strUnits = Resources.LABEL_Seconds;
                    else
                        strUnits = Resources.LABEL_Second;
                    break;
            }

            MessageBox.Show(
                string.Format(CultureInfo.CurrentCulture,
                    Resources.ERR_StartTimeExceedFrequency, sb, freq, strUnits),
                Resources.TITLE_PeriodicTimeRule);
        }

        /// <summary>
        /// Validates the chosen mode and, only if every check passes, sets all six rule properties,
        /// so a false return leaves the rule unchanged. Each failure shows a message and selects
        /// the offending field. Any exception is reported and also yields false.
        /// </summary>
        private bool GetValuesFromForm()
        {
            try
            {
                // Flags marking which rule fields the chosen mode supplies; radio buttons in one
                // group box exclude each other, so at most one of the three mode blocks below
                // runs.
                bool bHour = false;
                bool bDuration = false;
                bool bDay = false;
                bool bMonth = false;
                bool bWeek = false;

                // Defaults of one hour; outside hourly mode they stay equal, so the saved Duration
                // becomes 0.
                int frequency = kiSecondsInHour;
                int duration = kiSecondsInHour;
                int offset = 0;
                
                // Day of Months.
                StringBuilder dayOfMonth = new StringBuilder();

                // Month of Year.
                StringBuilder monthOfYear = new StringBuilder();

                // N-th weeks of month.
                int nthWeeksOfMonth = 0;

                // Verify the Start At value.
                if (ConvertStringToSeconds(this.txtOffset.Text, out offset) == false)
                {
                    // The offset text is parsed by ConvertStringToSeconds; see its rules for which
                    // forms are accepted.
                    MessageBox.Show(Resources.ERR_StartTimeFormat, Resources.TITLE_PeriodicTimeRule);
                    SelectAllText(this.txtOffset);
                    return false;
                }

                // In every mode the offset must fall within one day, so "24:00:00", which is 86400
                // seconds, is rejected.
                if (offset >= kiSecondsInDay)
                {
                    MessageBox.Show(
                        Resources.ERR_StartTimeTooBig,
                        Resources.TITLE_PeriodicTimeRule);

                    SelectAllText(this.txtOffset);
                    return false;
                }

                // According to the view
                if (this.rbtnHourly.Checked)
                {
                    // Hourly mode supplies frequency and duration; Day, Month and Every are
                    // cleared when the rule is written.
                    bHour = true;

                    // Frequency in seconds.
                    if (int.TryParse(this.txtFrequency.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out frequency) == false)
                    {
                        MessageBox.Show(Resources.ERR_FrequencyNotInteger, Resources.TITLE_PeriodicTimeRule);
                        SelectAllText(this.txtFrequency);
                        return false;
                    }

                    // Converts to seconds by unit, e.g. "2" with hours selected becomes 7200; with
                    // seconds selected the number is used as typed.
                    if (this.comboHMS.SelectedIndex == kiHMSHours)
                        frequency *= kiSecondsInHour;
                    else if (this.comboHMS.SelectedIndex == kiHMSMinutes)
                        frequency *= kiSecondsInMinute;

                    // The frequency must be from 1 second up to 86400 seconds.
                    if (frequency > kiSecondsInDay)
                    {
                        MessageBox.Show(
                            Resources.ERR_FrequencyTooBig,
                            Resources.TITLE_PeriodicTimeRule);

                        SelectAllText(this.txtFrequency);
                        return false;
                    }
                    if (frequency <= 0)
                    {
                        MessageBox.Show(
                            Resources.ERR_FrequencyTooSmall,
                            Resources.TITLE_PeriodicTimeRule);

                        SelectAllText(this.txtFrequency);
                        return false;
                    }

                    // The offset must be less than the frequency, e.g. a 1-hour frequency rejects
                    // an offset of 01:00:00 and allows up to 00:59:59.
                    if (offset >= frequency)
                    {
                        this.ShowExceededFrequencyMessage(frequency);
                        this.SelectAllText(this.txtOffset);
                        return false;
                    }

                    // A frequency that does not divide a day evenly needs confirmation, e.g. 7
                    // hours leaves 10800 seconds over and warns, while 8 hours does not; Cancel
                    // keeps the dialog open.
                    if (kiSecondsInDay % frequency != 0)
                    {
                        if (
                            MessageBox.Show(
                                Resources.WARN_FrequencyMultiple,
                                Resources.TITLE_PeriodicTimeRule, MessageBoxButtons.OKCancel) !=
                            DialogResult.OK)
                        {
                            SelectAllText(this.txtFrequency);
                            return false;
                        }
                    }

                    // The duration is parsed and converted with comboHMS2 the same way, and must
                    // also be from 1 to 86400 seconds.
                    bDuration = true;
                    if (int.TryParse(this.txtDuration.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out duration) == false)
                    {
                        MessageBox.Show(Resources.ERR_DurationNotInteger, Resources.TITLE_PeriodicTimeRule);
                        SelectAllText(this.txtDuration);
                        return false;
                    }

                    if (this.comboHMS2.SelectedIndex == kiHMSHours)
                        duration *= kiSecondsInHour;
                    else if (this.comboHMS2.SelectedIndex == kiHMSMinutes)
                        duration *= kiSecondsInMinute;
                    if (duration > kiSecondsInDay)
                    {
                        MessageBox.Show(
                            Resources.ERR_DurationTooBig,
                            Resources.TITLE_PeriodicTimeRule);

                        SelectAllText(this.txtDuration);
                        return false;
                    }
                    if (duration <= 0)
                    {
                        MessageBox.Show(
                            Resources.ERR_DurationTooSmall,
                            Resources.TITLE_PeriodicTimeRule);

                        SelectAllText(this.txtDuration);
                        return false;
                    }
                }

                // Daily mode builds a comma list of the checked weekdays, Monday first and Sunday
                // last, e.g. Monday, Wednesday and Sunday give WeekDayNames[1], [3] and [0] joined
                // by commas.
                if (this.rbtnDaily.Checked)
                {
                    bDay = true;

                    // Day of Week.
                    if (this.cbxMon.Checked)
                        AppendToStringList(dayOfMonth, Periodic.WeekDayNames[1]);
                    if (this.cbxTue.Checked)
                        AppendToStringList(dayOfMonth, Periodic.WeekDayNames[2]);
                    if (this.cbxWed.Checked)
                        AppendToStringList(dayOfMonth, Periodic.WeekDayNames[3]);
                    if (this.cbxThu.Checked)
                        AppendToStringList(dayOfMonth, Periodic.WeekDayNames[4]);
                    if (this.cbxFri.Checked)
                        AppendToStringList(dayOfMonth, Periodic.WeekDayNames[5]);
                    if (this.cbxSat.Checked)
                        AppendToStringList(dayOfMonth, Periodic.WeekDayNames[6]);
                    if (this.cbxSun.Checked)
                        AppendToStringList(dayOfMonth, Periodic.WeekDayNames[0]);

                    // At least one weekday is required; focus moves to the Monday box.
                    if (dayOfMonth.Length <= 0)
                    {
                        MessageBox.Show(
                            Resources.ERR_OneDayRequired,
                            Resources.TITLE_PeriodicTimeRule);

                        this.cbxMon.Focus();
                        return false;
                    }
                }

                // Monthly mode sets both Day and Month; Day holds either a day number or a single
                // weekday name.
                if (this.rbtnMonthly.Checked)
                {
                    bDay = true;
                    bMonth = true;

                    // Day of Month.
                    if (this.rbtnMonthly1.Checked)
                    {
                        int day;

                        // The day must be an integer from 1 to 31.
                        if (int.TryParse(this.txtDay.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out day) == false)
                        {
                            MessageBox.Show(Resources.ERR_DayOfMonthNotInteger, Resources.TITLE_PeriodicTimeRule);
                            SelectAllText(this.txtDay);
                            return false;
                        }

                        if (day <= 0 || day > 31)
                        {
                            MessageBox.Show(
                                Resources.ERR_DayOfMonthOutOfRange,
                                Resources.TITLE_PeriodicTimeRule);

                            SelectAllText(this.txtDay);
                            return false;
                        }

                        // Days 29 to 31 do not occur in every month, so such a day needs
                        // confirmation with OK; the warning text is formatted with the current
                        // culture.
                        if (day > 28)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat(Resources.WARN_DayOfMonthLessThanX, day);

                            if (
                                MessageBox.Show(
                                    sb.ToString(),
                                    Resources.TITLE_PeriodicTimeRule, MessageBoxButtons.OKCancel) !=
                                DialogResult.OK)
                            {
                                SelectAllText(this.txtDay);
                                return false;
                            }
                        }

                        // Resets the builder before writing the day number, e.g. "15".
                        dayOfMonth.Length = 0;
                        dayOfMonth.Append(day);
                    }
                    else
                    {
                        // Weekday form: the ordinal index plus one becomes Every, so the last-week
                        // item at index 4 gives 5.
                        bWeek = true;

                        // Weekly
                        nthWeeksOfMonth = this.combo1234L.SelectedIndex + 1;

                        dayOfMonth.Length = 0;
                        // The weekday name comes straight from the combo index, which relies on
                        // comboSMTWTFS listing days in WeekDayNames order.
                        dayOfMonth.Append(Periodic.WeekDayNames[this.comboSMTWTFS.SelectedIndex]);
                    }

                    // Month of Year.
                    if (this.cbxJan.Checked)
                        AppendToStringList(monthOfYear, Periodic.MonthNames[0]);
                    // Months are appended in calendar order, comma separated.
                    if (this.cbxFeb.Checked)
                        AppendToStringList(monthOfYear, Periodic.MonthNames[1]);
                    if (this.cbxMar.Checked)
                        AppendToStringList(monthOfYear, Periodic.MonthNames[2]);
                    if (this.cbxApr.Checked)
                        AppendToStringList(monthOfYear, Periodic.MonthNames[3]);
                    if (this.cbxMay.Checked)
                        AppendToStringList(monthOfYear, Periodic.MonthNames[4]);
                    if (this.cbxJun.Checked)
                        AppendToStringList(monthOfYear, Periodic.MonthNames[5]);
                    if (this.cbxJul.Checked)
                        AppendToStringList(monthOfYear, Periodic.MonthNames[6]);
                    if (this.cbxAug.Checked)
                        AppendToStringList(monthOfYear, Periodic.MonthNames[7]);
                    if (this.cbxSep.Checked)
                        AppendToStringList(monthOfYear, Periodic.MonthNames[8]);
                    if (this.cbxOct.Checked)
                        AppendToStringList(monthOfYear, Periodic.MonthNames[9]);
                    if (this.cbxNov.Checked)
                        AppendToStringList(monthOfYear, Periodic.MonthNames[10]);
                    if (this.cbxDec.Checked)
                        AppendToStringList(monthOfYear, Periodic.MonthNames[11]);

                    // At least one month is required; focus moves to the January box.
                    if (monthOfYear.Length <= 0)
                    {
                        MessageBox.Show(Resources.ERR_OneMonthRequired, Resources.TITLE_PeriodicTimeRule);
                        this.cbxJan.Focus();
                        return false;
                    }
                }

                // For all of valid inputs, applies it to the current Periodic Time Rule.
                timeRule.Frequency = bHour ? frequency : 0;
                // Duration is saved as 0 when it equals the frequency or outside hourly mode, e.g.
                // both 3600 saves 0; LoadConfig turns 0 back into a duration equal to the
                // frequency.
                timeRule.Duration = !(frequency == duration) && bDuration ? duration : 0;
                timeRule.Offset = offset;
                // Keeps the offset display source in step with what was saved.
                m_iOffset = offset;
                // Day is cleared in hourly mode, Month is set only in monthly mode, and Every only
                // for the nth-weekday monthly option.
                timeRule.Day = bDay ? dayOfMonth.ToString() : string.Empty;
                timeRule.Month = bMonth ? monthOfYear.ToString() : string.Empty;
                timeRule.Every = bWeek ? nthWeeksOfMonth : 0;
            }
            catch (Exception e)
            {
                // Any exception during validation or writing is shown with its message and treated
                // as a failed OK.
                MessageBox.Show(
                    String.Format(CultureInfo.CurrentCulture, Resources.ERR_UnableToApply, e.Message),
                    Resources.TITLE_Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds a separator only between items, so appending A to an empty builder gives "A" and
        /// then B gives "A,B".
        /// </summary>
        private static void AppendToStringList(StringBuilder strList, String strAppend)
        {
            if (strList.Length > 0)
                strList.Append(kcListSeparator);
            strList.Append(strAppend);
        }

        /// <summary>
        /// Shows only the panel of the checked mode, leaving all three hidden if none is checked,
        /// then reformats the offset, because its format depends on the mode and frequency.
        /// </summary>
        private void UpdateFrequency()
        {
            bool bHourly = this.rbtnHourly.Checked;
            bool bDaily = this.rbtnDaily.Checked;
            bool bMonthly = this.rbtnMonthly.Checked;

            this.panelPeriodic.Visible = bHourly;
            this.panelDaily.Visible = bDaily;
            this.panelMonthly.Visible = bMonthly;

            this.UpdateTextOffset();
        }

        #region Static Utility Functions

        /// <summary>
        /// Returns whether the string contains a separator between HH:MM:SS.
        /// </summary>
        /// <param name="input">string to be tested on</param>
        /// <returns>true if the string contains a separator; false otherwise</returns>
        public static bool IsFormattedTimeString(string input)
        {
            // True when the input is non-empty and contains ':'; a plain count of seconds such as
            // "90" gives false.
            return String.IsNullOrEmpty(input) == false && (input.IndexOf(kcHHMMSSSeparator) < 0) == false;
        }

        /// <summary>
        /// Parses one to three digit fields as S, M:S or H:M:S, e.g. "1:30:05" gives 5405 and "90"
        /// gives 90. Empty fields count as zero, so "2:" gives 120, and fields are not
        /// range-checked, so "0:75:00" gives 4500. Returns false with 0 for empty input or more
        /// than three fields; a field too large for Int32 makes Convert throw.
        /// </summary>
        public static bool ConvertStringToSeconds(string input, out int seconds)
        {
            // The out value is 0 on every failure path.
            seconds = 0;

            if (string.IsNullOrEmpty(input))
                return false;

            // Any non-digit separates fields, so "1.5" gives two fields and means 1 minute 5
            // seconds, i.e. 65.
            string[] nums = regex.Split(input);
            if (nums.Length == 0 || nums.Length > 3)
                return false;

            // Fix the missing parts
            if (nums.Length >= 1 && nums[0].Length == 0)
                nums[0] = ksZero;
            if (nums.Length >= 2 && nums[1].Length == 0)
                nums[1] = ksZero;
            if (nums.Length >= 3 && nums[2].Length == 0)
                nums[2] = ksZero;

            if (nums.Length == 1)  // S
                seconds = Convert.ToInt32(nums[0], CultureInfo.InvariantCulture);
            else if (nums.Length == 2) // M:S
                seconds = Convert.ToInt32(nums[0], CultureInfo.InvariantCulture) * kiSecondsInMinute + Convert.ToInt32(nums[1], CultureInfo.InvariantCulture);
            else // H:M:S
                seconds =
                    Convert.ToInt32(nums[0], CultureInfo.InvariantCulture) * kiSecondsInHour +
                    Convert.ToInt32(nums[1], CultureInfo.InvariantCulture) * kiSecondsInMinute +
                    Convert.ToInt32(nums[2], CultureInfo.InvariantCulture);

            return true;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Fills the combo boxes, lays out and sizes the form, optionally hides the duration
        /// controls, and finally loads the rule; LoadConfig must come last because it selects combo
        /// items added here.
        /// </summary>
        private void PeriodicConfig_Load(object sender, EventArgs e)
        {
			this.comboHMS.Items.Add(Resources.LABEL_Hour_s);
			this.comboHMS.Items.Add(Resources.LABEL_Minute_s);
			this.comboHMS.Items.Add(Resources.LABEL_Second_s);
            // Item order must match the kiHMS constants. Setting SelectedIndex here fires
            // comboHMS_SelectedIndexChanged before any rule data is loaded.
            this.comboHMS.SelectedIndex = kiHMSHours;
			this.comboHMS2.Items.Add(Resources.LABEL_Hour_s);
			this.comboHMS2.Items.Add(Resources.LABEL_Minute_s);
			this.comboHMS2.Items.Add(Resources.LABEL_Second_s);
            this.comboHMS2.SelectedIndex = kiHMSHours;

            this.combo1234L.Items.Add(Resources.LABEL_1st);
            this.combo1234L.Items.Add(Resources.LABEL_2nd);
            this.combo1234L.Items.Add(Resources.LABEL_3rd);
            this.combo1234L.Items.Add(Resources.LABEL_4th);
            this.combo1234L.Items.Add(Resources.LABEL_Last);
            // Items map to Every values 1 to 5 in GetValuesFromForm and LoadConfig.
            this.combo1234L.SelectedIndex = 0;
            this.comboSMTWTFS.Items.Add(Resources.LABEL_Sunday);
            this.comboSMTWTFS.Items.Add(Resources.LABEL_Monday);
            this.comboSMTWTFS.Items.Add(Resources.LABEL_Tuesday);
            this.comboSMTWTFS.Items.Add(Resources.LABEL_Wednesday);
            this.comboSMTWTFS.Items.Add(Resources.LABEL_Thursday);
            this.comboSMTWTFS.Items.Add(Resources.LABEL_Friday);
            this.comboSMTWTFS.Items.Add(Resources.LABEL_Saturday);
            // Sunday is index 0 to match Periodic.WeekDayNames, which both LoadConfig and
            // GetValuesFromForm index with this combo's SelectedIndex.
            this.comboSMTWTFS.SelectedIndex = 0;

            // Moves each panel so its first label or option sits just right of the offset box, at
            // its vertical centre; only one panel is visible at a time, so all three share that
            // spot.
            CenterPanel(this.panelDaily, this.lblDays, this.txtOffset);
            CenterPanel(this.panelMonthly, this.rbtnMonthly1, this.txtOffset);
            CenterPanel(this.panelPeriodic, this.lblFrequency, this.txtOffset);

            // Buttons don't need layout.

            // Adjust the "start at" part.
            AFLocalization.AdjustLeft(this.txtOffset, this.lblStartAt.Right + 2);

            // Adjust the "hourly" part
            int rightMost = AFLocalization.GetRightMost(this.lblFrequency, this.lblDuration);
            // Only adjusts when the helper returns a positive right edge; the boxes are placed 2
            // pixels past the wider of the two labels.
            if (rightMost > 0)
                AFLocalization.AdjustLeft(new Control[] { this.txtFrequency, this.txtDuration }, rightMost + 2);

            // Adjust the "monthly" part
            rightMost = AFLocalization.GetRightMost(this.rbtnMonthly1, this.rbtnMonthly2);
            // The day box and ordinal combo are placed 2 pixels past the wider of the two monthly
            // options.
            if (rightMost > 0)
                AFLocalization.AdjustLeft(new Control[] { this.txtDay, this.combo1234L }, rightMost + 2);

            // Adjust the "daily" part
            Control[] controlArray = new Control[] { this.cbxMon, this.cbxTue, this.cbxWed, this.cbxThu };
            // The first four weekday boxes are placed after the days label, then Friday to Sunday
            // after the rightmost of those four.
            AFLocalization.AdjustLeft(controlArray, this.lblDays.Right + 2, false);
            rightMost = AFLocalization.GetRightMost(controlArray);
            if (rightMost > 0)
                AFLocalization.AdjustLeft(new Control[] { this.cbxFri, this.cbxSat, this.cbxSun }, rightMost + 2);

            // Re-calculate how large should the form be.
            Size fitSize = this.Size;
            rightMost = Math.Max(panelMonthly.Right, panelDaily.Right);
            rightMost = Math.Max(rightMost, panelPeriodic.Right);
            // The sum reduces to rightMost plus lblStartAt.Left, giving a right margin equal to
            // the left one, plus the window frame width; e.g. left 12 and rightMost 300 gives a
            // 312-pixel client area.
            fitSize.Width = (lblStartAt.Left) + (rightMost - lblStartAt.Left) + lblStartAt.Left + (Width - DisplayRectangle.Width);

            int bottomMost = Math.Max(panelMonthly.Bottom, panelDaily.Bottom);
            bottomMost = Math.Max(bottomMost, panelPeriodic.Bottom);
            int bottomMargin = this.ClientSize.Height - btnOK.Bottom;
            // The height covers the lowest panel, the OK button, and twice the bottom margin
            // measured before resizing, plus the frame height.
            int fitHeight = groupFrequency.Top + (bottomMost - groupFrequency.Top) + (bottomMargin * 2) + btnOK.Height + (Height - DisplayRectangle.Height);
            fitSize.Height = fitHeight;
            this.Size = fitSize;

            // Hides duration if analysis has notification
            //In the case of the analysis start/end times and the analysis is attached to a notification, the
            //Duration is not used so it should be disabled.  (Duration is used for event generation analysis, e.g. 
            //analysis that start and end with a static start time and duration.)  
            //In the Time Rule dialog we check the analysis to see if it has a notification object.  If it 
            //does then the Duration section is hidden from view.
            if (this.timeRule != null)
            {
                // The duration controls are hidden only when the stored duration is 0 or equals
                // the frequency, and the analysis or its template has a notification; a distinct
                // stored duration stays visible.
                if (this.timeRule.Frequency == this.timeRule.Duration ||
                    this.timeRule.Duration == 0)
                {
                    if ((this.timeRule.Analysis != null &&
                        this.timeRule.Analysis.Notification != null) ||
                       (this.timeRule.AnalysisTemplate != null &&
                        this.timeRule.AnalysisTemplate.NotificationTemplate != null))
                    {
                        this.lblDuration.Visible = false;
                        this.txtDuration.Visible = false;
                        this.comboHMS2.Visible = false;
                    }
                }
            }

            // Initialize all controls
            this.LoadConfig();
        }

        /// <summary>
        /// The center of the panel should locate in the (right, middle) of controlX and centeredOnControlY
        /// </summary>
        /// <param name="panel">The panel needed to be centered</param>
        /// <param name="centeredOnControl">The panel is centered on this control's vertical position</param>
        /// <param name="referenceControl">The panel is positioned on the left-right of this control</param>
        private void CenterPanel(Panel panel, Control centeredOnControl, Control referenceControl)
        {
            // centeredOnControl should be a child of panel
            if (panel == null || panel.Parent == null ||
                centeredOnControl == null || referenceControl == null ||
                referenceControl.Parent == null)
                return;

            // The control to align must be a direct child of the panel; otherwise the panel is
            // left where it is.
            if (!object.Equals(centeredOnControl.Parent, panel))
                return;

            // First, calculate the offset.
            // Because the control coordinates belong to different coordinate system,
            // we must change them to the global coordinate system.
            Point offset = referenceControl.Parent.PointToScreen(new Point(referenceControl.Right + 3, (referenceControl.Bottom + referenceControl.Top) / 2));
            // Both target points are taken in screen coordinates: 3 pixels right of the reference
            // control at its vertical middle, and the left edge of the aligned control at its
            // vertical middle.
            Point vertical = centeredOnControl.Parent.PointToScreen(new Point(centeredOnControl.Left, (centeredOnControl.Bottom + centeredOnControl.Top) / 2));

            // Panel's original location
            Point orgPanel = panel.Parent.PointToScreen(panel.Location);
            // The panel is shifted by the difference between the two points, e.g. if the aligned
            // control's left edge is 40 pixels right of the target, the panel moves 40 pixels
            // left.
            int dx = vertical.X - offset.X;
            int dy = vertical.Y - offset.Y;

            // Set the new location of panel
            panel.Location = panel.Parent.PointToClient(new Point(orgPanel.X - dx, orgPanel.Y - dy));
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // btnOK's DialogResult of OK would close the form after this handler; resetting it to
            // None on failed validation keeps the dialog open so the user can correct the selected
            // field.
            if (GetValuesFromForm() == false)
                this.DialogResult = DialogResult.None;
        }

        private void rbtnHourly_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires for both the button turning off and the one turning on; acting
            // only on the checked one refreshes the panels once per switch.
            if (rbtnHourly.Checked)
                UpdateFrequency();
        }

        private void rbtnDaily_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnDaily.Checked)
                UpdateFrequency();
        }

        private void rbtnMonthly_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnMonthly.Checked)
                UpdateFrequency();
        }

        private void txtDay_TextChanged(object sender, EventArgs e)
        {
            // Typing a day number selects the day-of-month option; this also fires when LoadConfig
            // sets the text.
            rbtnMonthly1.Checked = true;
        }

        private void combo1234L_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking an ordinal selects the nth-weekday option.
            rbtnMonthly2.Checked = true;
        }

        private void comboSMTWTFS_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking a weekday also selects the nth-weekday option.
            rbtnMonthly2.Checked = true;
        }

        #endregion

        #region Time Offset Controls

        private static int Hours(int offset)
        {
            // Whole hours of an offset, not wrapped at 24, e.g. 5405 gives 1.
            return offset / kiSecondsInHour;
        }

        private static int Minutes(int offset)
        {
            // Minutes within the hour, e.g. 5405 gives 1805 / 60 = 30.
            return (offset % kiSecondsInHour) / kiSecondsInMinute;
        }

        private static int Seconds(int offset)
        {
            // Seconds within the minute, e.g. 5405 gives 5.
            return offset % kiSecondsInMinute;
        }

        private void UpdateTextOffset()
        {
            // Formats m_iOffset with only as many fields as the offset can need below the current
            // frequency.
            StringBuilder strOffset = new StringBuilder();

            if (rbtnHourly.Checked)
            {
                int freq = 0;
                // If the frequency text is not an integer, such as while it is empty during
                // typing, the offset text is left as it is.
                if (int.TryParse(this.txtFrequency.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out freq) == false)
                    return;

                switch (this.comboHMS.SelectedIndex)
                {
                    case kiHMSHours: // Frequency in hours
                        // An hourly frequency above 1 hour shows HH:MM:SS; exactly 1 hour shows
                        // MM:SS, since the offset must stay below one hour.
                        if (1 < freq)
                            strOffset.AppendFormat(CultureInfo.InvariantCulture, ksHHMMSSFormat, Hours(this.m_iOffset), Minutes(this.m_iOffset), Seconds(this.m_iOffset));
                        else
                            strOffset.AppendFormat(CultureInfo.InvariantCulture, ksMMSSFormat, Minutes(this.m_iOffset), Seconds(this.m_iOffset));
                        this.txtOffset.Enabled = true;
                        break;
                    case kiHMSMinutes: // Frequency in minutes
                        // Minutes: 60 or more shows HH:MM:SS, 2 to 59 shows MM:SS, and 1 or less
                        // shows only seconds.
                        if (kiMinutesInHour <= freq)
                            strOffset.AppendFormat(CultureInfo.InvariantCulture, ksHHMMSSFormat, Hours(this.m_iOffset), Minutes(this.m_iOffset), Seconds(this.m_iOffset));
                        else if (1 < freq)
                            strOffset.AppendFormat(CultureInfo.InvariantCulture, ksMMSSFormat, Minutes(this.m_iOffset), Seconds(this.m_iOffset));
                        else
							strOffset.AppendFormat(CultureInfo.InvariantCulture, ksSSFormat, Seconds(this.m_iOffset));
                        this.txtOffset.Enabled = true;
                        break;
                    // Seconds: 3600 or more shows HH:MM:SS, 60 or more MM:SS, 2 to 59 SS; at 1 or
                    // less the only valid offset is 0, so "0" is shown and the box is disabled.
                    case kiHMSSeconds: // Frequency in seconds
                        this.txtOffset.Enabled = true;

                        if (kiSecondsInHour <= freq)
                        {
                            strOffset.AppendFormat(CultureInfo.InvariantCulture, ksHHMMSSFormat, Hours(this.m_iOffset), Minutes(this.m_iOffset), Seconds(this.m_iOffset));
                        }
                        else if (kiSecondsInMinute <= freq)
                        {
                            strOffset.AppendFormat(CultureInfo.InvariantCulture, ksMMSSFormat, Minutes(this.m_iOffset), Seconds(this.m_iOffset));
                        }
                        else if (1 < freq)
                        {
                            strOffset.AppendFormat(CultureInfo.InvariantCulture, ksSSFormat, Seconds(this.m_iOffset));
                        }
                        else
                        {
                            strOffset.AppendFormat(CultureInfo.InvariantCulture, ksZero);
                            this.txtOffset.Enabled = false;
                        }

                        break;
                    // With no unit selected the builder stays empty, so the offset box is cleared
                    // below.
                    default:
                        break;
                }
            }
            else
            {
                // Daily and monthly modes always show the full HH:MM:SS form with the box enabled.
                strOffset.AppendFormat(CultureInfo.InvariantCulture, ksHHMMSSFormat, Hours(this.m_iOffset), Minutes(this.m_iOffset), Seconds(this.m_iOffset));
                this.txtOffset.Enabled = true;
            }

            // Brackets the write so txtOffset_TextChanged does not parse the shortened text back
            // into m_iOffset.
            m_bUpdating = true;
            txtOffset.Text = strOffset.ToString();
            m_bUpdating = false;
        }

        private void txtOffset_TextChanged(object sender, EventArgs e)
        {
            // Ignores the code's own writes from UpdateTextOffset.
            if (m_bUpdating)
                return;
            // Only a parsable entry replaces m_iOffset; an overflow from Convert is swallowed, and
            // OK parses and checks the text again.
            try
            {
                int seconds;
                
                // If not valid, ignore the value.
                // Eventually OK button will verify it
                if (ConvertStringToSeconds(this.txtOffset.Text, out seconds))
                    this.m_iOffset = seconds;
            }
            catch
            {
            }
        }

        private void txtFrequency_TextChanged(object sender, EventArgs e)
        {
            // The duration follows the frequency only while its text and unit still match the last
            // frequency text and unit; e.g. both "1" hour, then typing "2" also sets the duration
            // to "2", but a duration changed to 30 minutes is left alone.
            if (txtDuration.Text == prevFrequency && comboHMS2.SelectedIndex == prevComboHMS)
            {
                txtDuration.Text = txtFrequency.Text;
            }
            prevFrequency = txtFrequency.Text;
            // The offset format depends on the frequency value, so it is redone on each change.
            UpdateTextOffset();
        }

        private void comboHMS_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same following rule for the unit: a duration whose text and unit still match the
            // frequency takes the new unit too.
            if (txtDuration.Text == prevFrequency && comboHMS2.SelectedIndex == prevComboHMS)
            {
                comboHMS2.SelectedIndex = comboHMS.SelectedIndex;
            }
            prevComboHMS = comboHMS.SelectedIndex;
            UpdateTextOffset();
        }

        #endregion

        #region Utility Functions

        private void SelectAllText(TextBox txt)
        {
            // Selecting before focusing lets the user retype the rejected value directly.
            txt.SelectAll();
            txt.Focus();
        }

        private static bool IsEmpty(string strValue)
        {
            // True for null or "", which both count as an unset Day or Month.
            return strValue == null || strValue.Length == 0;
        }

        #endregion
    }
}
