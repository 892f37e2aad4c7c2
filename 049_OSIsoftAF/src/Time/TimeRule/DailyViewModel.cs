/*
 * Backs a daily schedule editor. The user picks an hour, a minute and, in cultures with AM/PM
 * designators, a designator index, and these combine into a time-of-day Offset. Every editable
 * setter raises change notifications for itself, IsValid and ExampleTimes, so bound views refresh
 * validation and sample run times together. IsValid and the IDataErrorInfo indexer share the same
 * validation rules. BuildConfiguration turns the current time of day into a
 * PeriodicConfigurationInfo covering all seven weekdays, and the extension methods use that to
 * produce the example times.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using OSIsoft.AF.Time.TimeRule.Properties;

namespace OSIsoft.AF.Time.TimeRule
{
    public class DailyViewModel : INotifyPropertyChanged, IPeriodicViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Supplies the AM/PM designators, which decide for the whole life of the instance whether
        /// Hours is on a 12-hour or a 24-hour clock.
        /// </summary>
        private readonly DateTimeFormatInfo _formatInfo;
        private int _hours;
        private int _minutes;
        /// <summary>
        /// 0 selects the AM designator and 1 the PM designator, matching the order in Designators
        /// and the test in IsPM.
        /// </summary>
        private int _designatorIndex;

        public DailyViewModel()
            : this(DateTimeFormatInfo.CurrentInfo)
        {

        }

        /// <summary>
        /// Throws on a null formatInfo. Setting Offset to zero here yields Hours 12 with index 0
        /// when designators exist, or Hours 0 otherwise.
        /// </summary>
        public DailyViewModel(DateTimeFormatInfo formatInfo)
        {
            if (formatInfo == null)
            {
                throw new ArgumentNullException("formatInfo");
            }

            this._formatInfo = formatInfo;

            this.Offset = TimeSpan.Zero;
            this.ExampleStartDate = DateTime.Today;
        }

        public DateTimeFormatInfo FormatInfo
        {
            get { return _formatInfo; }
        }

        public DateTime ExampleStartDate { get; set; }

        /// <summary>
        /// for legacy compatibility
        /// </summary>
        public string Id
        {
            get { return "Period"; }
        }

        public string Description
        {
            get
            {
                return Resources.LABEL_Daily;
            }
        }

        public int Hours
        {
            get
            {
                return this._hours;
            }

            // Any integer is accepted here; out-of-range hours are reported through validation
            // rather than rejected.
            set
            {
                if (value != this._hours)
                {
                    this._hours = value;
                    this.OnPropertyChanged("Hours");
                    this.OnPropertyChanged("IsValid");
                    this.OnPropertyChanged("ExampleTimes");
                }
            }
        }

        public int Minutes
        {
            get
            {
                return this._minutes;
            }

            set
            {
                if (value != this._minutes)
                {
                    this._minutes = value;
                    this.OnPropertyChanged("Minutes");
                    this.OnPropertyChanged("IsValid");
                    this.OnPropertyChanged("ExampleTimes");
                }
            }
        }

        /// <summary>
        /// When either designator is empty, Hours is edited and validated on a 0–23 clock instead
        /// of 1–12.
        /// </summary>
        public bool HasDesignators
        {
            get
            {
                return
                    !string.IsNullOrEmpty(_formatInfo.AMDesignator) &&
                    !string.IsNullOrEmpty(_formatInfo.PMDesignator);
            }
        }

        public IEnumerable<string> Designators
        {
            get
            {
                return new[] { _formatInfo.AMDesignator, _formatInfo.PMDesignator };
            }
        }

        public int SelectedDesignatorIndex
        {
            get
            {
                return _designatorIndex;
            }

            set
            {
                if (value != _designatorIndex)
                {
                    _designatorIndex = value;

                    OnPropertyChanged("SelectedDesignatorIndex");
                    OnPropertyChanged("IsValid");
                    OnPropertyChanged("ExampleTimes");
                }
            }
        }

        public TimeSpan Offset
        {
            get
            {
                // Example: Hours 12 with PM gives 12 % 12 + 12 = 12, which is noon. Hours 12 with
                // AM gives 0, which is midnight. Hours 3 with PM gives 15.
                if (HasDesignators)
                {
                    var hours = Hours % 12 + (IsPM ? 12 : 0);
                    return new TimeSpan(hours, Minutes, 0);
                }

                return new TimeSpan(Hours, Minutes, 0);
            }

            set
            {
                // Accepts only values from 0 inclusive up to one day exclusive, so value.Hours
                // below is always 0–23. Seconds and fractions of a second are dropped; only hours
                // and minutes are kept.
                if (value < TimeSpan.Zero || value >= TimeSpan.FromDays(1))
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                if (HasDesignators)
                {
                    // Example: 13:30 gives hours 1 with index 1 (PM). 00:15 gives hours 0, which
                    // is shown as 12 with index 0 (AM).
                    var hours = value.Hours % 12;
                    Hours = hours == 0 ? 12 : hours;
                    SelectedDesignatorIndex = value.Hours < 12 ? 0 : 1;
                }
                else
                {
                    Hours = value.Hours;
                }

                Minutes = value.Minutes;
            }
        }

        public bool IsValid
        {
            get
            {
                // The view model is valid only when both checks return null. Minutes are checked
                // first, but either message on its own makes the view model invalid.
                var validationMessage = ValidateMinutes() ?? ValidateHours();
                return validationMessage == null;
            }
        }

        public IEnumerable<string> ExampleTimes
        {
            // Starts one tick before ExampleStartDate, keeping its Kind, so that a run at exactly
            // that instant falls after the start. Three times are requested.
            get { return this.GetExampleTimesText(new DateTime(ExampleStartDate.Ticks - 1, ExampleStartDate.Kind), 3); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        string System.ComponentModel.IDataErrorInfo.Error
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Only Minutes and Hours carry per-property errors; every other column, and Error, report
        /// none.
        /// </summary>
        string System.ComponentModel.IDataErrorInfo.this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "Minutes":
                        return ValidateMinutes();
                    case "Hours":
                        return ValidateHours();
                }

                return null;
            }
        }

        private bool IsPM
        {
            get
            {
                return this.SelectedDesignatorIndex == 1;
            }
        }

        private string ValidateMinutes()
        {
            bool isMinutesValid = Minutes >= 0 && Minutes <= 59;
            if (isMinutesValid)
            {
                return null;
            }

            return string.Format(Resources.Error_MustBeInRange, Resources.LABEL_Minutes, 0, 59);
        }

        /// <summary>
        /// The allowed hour range follows HasDesignators: 1–12 with designators and 0–23 without,
        /// matching how the Offset getter and setter map hours.
        /// </summary>
        private string ValidateHours()
        {
            if (HasDesignators)
            {
                var isHourValid = Hours > 0 && Hours <= 12;
                if (isHourValid)
                {
                    return null;
                }

                return string.Format(Resources.Error_MustBeInRange, Resources.LABEL_Hours, 1, 12);
            }

            var isMilitaryHourValid = Hours >= 0 && Hours < 24;
            if (isMilitaryHourValid)
            {
                return null;
            }

            return string.Format(Resources.Error_MustBeInRange, Resources.LABEL_Hours, 0, 23);
        }

        private static readonly DaysOfWeek AllDays = DaysOfWeek.Sun | DaysOfWeek.Mon | DaysOfWeek.Tue | DaysOfWeek.Wed | DaysOfWeek.Thu | DaysOfWeek.Fri | DaysOfWeek.Sat;

        /// <summary>
        /// Offset holds whole hours and minutes, so TotalSeconds converts exactly; for example,
        /// 15:30 becomes 55800. Day is the flags enum's text for all seven days.
        /// </summary>
        public PeriodicConfigurationInfo BuildConfiguration()
        {
            return new PeriodicConfigurationInfo
            {
                Day = AllDays.ToString(),
                Offset = (int) this.Offset.TotalSeconds,
            };
        }
    }
}
