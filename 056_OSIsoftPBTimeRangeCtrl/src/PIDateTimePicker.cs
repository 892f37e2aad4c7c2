using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PITimeServer;
using OSIsoft.PB.Utilities;

namespace OSIsoft.PB.TimeRangeCtrl
{
    /// <summary>
    /// A box for one time. In clock-time mode (PITimeMode false) it takes a date and time of the
    /// current culture; in PI time mode it also takes the time server's syntax, such as "*", "t",
    /// "y+6h" or "*-8h", read in this machine's time zone unless TimeZoneInfo names another. Value
    /// is the last time the text was read as; GetValue reads the text as it stands.
    /// </summary>
    public class PIDateTimePicker : ComboBox
    {
        /// <summary>
        /// Like CalendarForm.EventHandler, this nested delegate hides System.EventHandler inside the
        /// class; ValueChanged subscribers take (object, EventArgs).
        /// </summary>
        public delegate void EventHandler(object sender, EventArgs e);
        public event EventHandler ValueChanged;

        private DateTime mValue = DateTime.Now;
        private bool mPITimeMode;

        /// <summary>The zone that PI time mode reads typed times in; null is this machine's zone.</summary>
        public PITimeZoneInfo TimeZoneInfo { get; set; }

        /// <summary>Switching the mode shows the current Value again in that mode's form.</summary>
        public bool PITimeMode
        {
            get { return mPITimeMode; }
            set
            {
                mPITimeMode = value;
                Text = FormatTime(mValue);
            }
        }

        /// <summary>Setting a different time shows it and raises ValueChanged; the same time raises nothing.</summary>
        public DateTime Value
        {
            get { return mValue; }
            set
            {
                bool changed = value != mValue;
                mValue = value;
                Text = FormatTime(value);
                if (changed && ValueChanged != null)
                {
                    ValueChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Reads the typed text as a local time. Returns false, and leaves value at MinValue, when
        /// the text is no time in the current mode.
        /// </summary>
        public bool GetValue(out DateTime value)
        {
            value = DateTime.MinValue;
            string text = Text.Trim();
            if (!mPITimeMode)
            {
                return DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out value);
            }
            if (text.Length == 0)
            {
                return false;
            }
            PITimeFormat ti = new PITimeFormat();
            try
            {
                if (TimeZoneInfo != null)
                {
                    ti.TimeZoneInfo = TimeZoneInfo;
                }
                ti.InputString = text;
                value = ti.LocalDate;
                return true;
            }
            catch (COMException)
            {
                return false;
            }
            finally
            {
                Interop.ReleaseCOM(ti);
            }
        }

        /// <summary>Resolves typed text such as "*-1d" to the time it names now, and makes it the Value.</summary>
        public void ValidatePiRelativeTime()
        {
            DateTime value;
            if (GetValue(out value))
            {
                Value = value;
            }
        }

        /// <summary>
        /// A typed clock time is taken when the box is left; text in PI time mode stays as typed
        /// (such as "*-8h") until ValidatePiRelativeTime.
        /// </summary>
        protected override void OnValidated(EventArgs e)
        {
            DateTime value;
            if (!mPITimeMode && GetValue(out value))
            {
                Value = value;
            }
            base.OnValidated(e);
        }

        private string FormatTime(DateTime value)
        {
            if (!mPITimeMode)
            {
                return value.ToString(CultureInfo.CurrentCulture);
            }
            PITimeFormat ti = new PITimeFormat();
            ti.LocalDate = value;
            string text = ti.OutputString;
            Interop.ReleaseCOM(ti);
            return text;
        }
    }
}
