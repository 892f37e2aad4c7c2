using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A text box for a time, with a calendar button. The text may be an absolute time or an AF time
    /// expression ("*", "T", "*-1d", "Y+8h", ...), which is evaluated when the value is read. The
    /// calendar button opens the date and time dialog; the context button (when
    /// <see cref="ShowTimesHelpContext"/> is set) offers the time abbreviations.
    /// </summary>
    public class AFDateTimePickerCtrl : AFTextButtonCtrl
    {
        private DateTime mDefaultDateTime = DateTime.MinValue;
        private bool mUseTodayForDefaultTime;
        private Exception mTextIsValidTimeException;

        public AFDateTimePickerCtrl()
        {
            SetCalendarImage();
            SetContextImage();
            DialogButtonClick += new DialogButtonClickEventHandler(AFDateTimePickerCtrl_DialogButtonClick);
        }

        #region value

        /// <summary>
        /// The time the text stands for, in local time. Empty text gives <see cref="DefaultDateTime"/>;
        /// text that is no time throws a <see cref="FormatException"/>.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public DateTime DateTime
        {
            get { return GetDateTime(); }
            set { InitializeObject(FormatTime(value)); }
        }

        /// <summary>The time given when the text is empty.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public DateTime DefaultDateTime
        {
            get { return mDefaultDateTime; }
            set { mDefaultDateTime = value; }
        }

        /// <summary>A time of day without a date is taken on today's date (rather than the date shown before).</summary>
        [DefaultValue(false)]
        public bool UseTodayForDefaultTime
        {
            get { return mUseTodayForDefaultTime; }
            set { mUseTodayForDefaultTime = value; }
        }

        /// <summary>Offers the time abbreviations (*, T, Y, +/-, d, h, m, s) on the context button.</summary>
        [DefaultValue(false)]
        public new bool ShowTimesHelpContext
        {
            get { return base.ShowTimesHelpContext; }
            set
            {
                base.ShowTimesHelpContext = value;
                ShowContentButton = value;
            }
        }

        /// <summary>Evaluates the text; throws when it is no time.</summary>
        public DateTime GetDateTime()
        {
            string text = (Text ?? string.Empty).Trim();
            if (text.Length == 0)
                return mDefaultDateTime;

            AFTime time;
            if (!TryParse(text, out time))
                throw new FormatException(string.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_InvalidDateValue, text));
            return time.LocalTime;
        }

        /// <summary>Whether the text is empty or a time.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool TextIsValidTime
        {
            get
            {
                string text = (Text ?? string.Empty).Trim();
                AFTime time;
                return text.Length == 0 || TryParse(text, out time);
            }
        }

        /// <summary>Like <see cref="TextIsValidTime"/>, and keeps the reason of a refusal in <see cref="TextIsValidTimeException"/>.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool TextIsValidTimeWithException
        {
            get
            {
                mTextIsValidTimeException = null;
                try
                {
                    GetDateTime();
                    return true;
                }
                catch (Exception ex)
                {
                    mTextIsValidTimeException = ex;
                    return false;
                }
            }
        }

        /// <summary>Why the text was last found to be no time (set by <see cref="TextIsValidTimeWithException"/>).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Exception TextIsValidTimeException
        {
            get { return mTextIsValidTimeException; }
        }

        private bool TryParse(string text, out AFTime time)
        {
            // A time of day alone is relative to today, or to the date shown before.
            AFTime reference = AFTime.Now;
            if (!UseTodayForDefaultTime && mDefaultDateTime != DateTime.MinValue && mDefaultDateTime.Year > 1970 && mDefaultDateTime.Year < 9999)
                reference = new AFTime(mDefaultDateTime.Date);
            return AFTime.TryParse(text, reference, CultureInfo.CurrentCulture, out time);
        }

        private static string FormatTime(DateTime value)
        {
            if (value == DateTime.MinValue)
                return string.Empty;
            if (value.Kind == DateTimeKind.Utc)
                value = value.ToLocalTime();
            return value.ToString(CultureInfo.CurrentCulture);
        }

        #endregion

        #region calendar

        private void AFDateTimePickerCtrl_DialogButtonClick(object sender, DialogClickEventArgs e)
        {
            if (e.Override || ReadOnly)
                return;
            e.Override = true;

            DateTime current;
            try { current = GetDateTime(); }
            catch (FormatException) { current = DateTime.Now; }
            if (current == DateTime.MinValue || current.Year < 1753 || current.Year > 9998)
                current = DateTime.Now;

            using (DateTimeDialog dialog = new DateTimeDialog())
            {
                dialog.UseAFTime = UseAFTime;
                dialog.Value = current;
                Rectangle rectangle = RectangleToScreen(ClientRectangle);
                if (dialog.ShowDialog(FindForm(), rectangle) == DialogResult.OK)
                {
                    Text = FormatTime(dialog.Value);
                    SetEditing(true);
                    IssueCommit();
                }
            }
        }

        #endregion
    }
}
