namespace OSIsoft.AF.Time.TimeRule
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Properties;

    /// <summary>
    /// ViewModel for Period Configuration.
    /// </summary>
    public class PeriodConfigurationViewModel : INotifyPropertyChanged, IPeriodicViewModel
    {
        private TimeSpan? _period;
        private TimeSpan? _offset;
        private bool _useOffset;

        /// <summary>
        /// Initializes a new instance of the <see cref="PeriodConfigurationViewModel"/> class.
        /// </summary>
        public PeriodConfigurationViewModel()
        {
            // A zero period fails PeriodIsValid, so a new instance reports IsValid false until a
            // period is entered.
            this._period = TimeSpan.Zero;
            this._offset = TimeSpan.Zero;
            this._useOffset = false;
            this.ExampleStartDate = DateTime.Today;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public string Id { get { return "Period"; } }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description
        {
            get
            {
                return Resources.LABEL_UsePeriod;
            }
        }

        /// <summary>
        /// Gets or sets the period.
        /// </summary>
        public TimeSpan? Period
        {
            get
            {
                return this._period;
            }
            set
            {
                if (value != this._period)
                {
                    this._period = value;

                    // OffsetIsValid compares against Period, so it is raised here too; the offset
                    // setter raises no PeriodIsValid because period validity ignores the offset.
                    this.OnPropertyChanged("Period");
                    this.OnPropertyChanged("ExampleTimes");
                    this.OnPropertyChanged("IsValid");
                    this.OnPropertyChanged("OffsetIsValid");
                    this.OnPropertyChanged("PeriodIsValid");
                }
            }
        }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        public TimeSpan? Offset
        {
            get { return this._offset; }
            set
            {
                if (value != this._offset)
                {
                    this._offset = value;

                    this.OnPropertyChanged("Offset");
                    this.OnPropertyChanged("ExampleTimes");
                    this.OnPropertyChanged("IsValid");
                    this.OnPropertyChanged("OffsetIsValid");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether to use offset.
        /// </summary>
        public bool UseOffset
        {
            get
            {
                return this._useOffset;
            }
            set
            {
                if (value != this._useOffset)
                {
                    this._useOffset = value;

                    this.OnPropertyChanged("UseOffset");
                    this.OnPropertyChanged("ExampleTimes");
                    this.OnPropertyChanged("IsValid");
                    this.OnPropertyChanged("OffsetIsValid");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether offset is valid.  Offset is only checked when <see cref="UseOffset"/> is enabled.
        /// </summary>
        public bool OffsetIsValid
        {
            get
            {
                if (this.UseOffset)
                {
                    // The offset must be set and strictly below the period; with a null Period the
                    // lifted comparison is false, so the offset fails as well.
                    if (this.Offset != null && this.Offset < this.Period)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                // With UseOffset off, whatever Offset holds is ignored.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether period is valid.
        /// The maximum period is capped at 24 Hours.
        /// </summary>
        public bool PeriodIsValid
        {
            get
            {
                if (this.Period == null)
                {
                    return false;
                }

                // Valid periods lie above zero and up to 24 hours; exactly 24 hours is
                // accepted.
                if (this.Period <= TimeSpan.Zero)
                {
                    return false;
                }
                else if (this.Period > TimeSpan.FromHours(24))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets or sets the example start date.
        /// </summary>
        public DateTime ExampleStartDate { get; set; }

        /// <summary>
        /// Gets the representative set of times coming from this rule.
        /// </summary>
        public IEnumerable<string> ExampleTimes
        {
            get
            {
                // Starts one tick before the start date, e.g. midnight today becomes
                // 23:59:59.9999999 the day before, so a run time landing exactly on the start date
                // lies after the reference. new DateTime(long) gives Unspecified kind, so the
                // original Kind is restored before conversion to AFTime. A start date of
                // DateTime.MinValue would make the tick count negative and throw.
                var refTime = (AFTime)DateTime.SpecifyKind(new DateTime(this.ExampleStartDate.Ticks - 1), this.ExampleStartDate.Kind);
                return this.GetExampleTimesText(refTime, 3);
            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return this.PeriodIsValid && this.OffsetIsValid;
            }
        }

        /// <summary>
        /// Builds the periodic configuration.
        /// </summary>
        /// <returns>Periodic Configuration Info</returns>
        public PeriodicConfigurationInfo BuildConfiguration()
        {
            var config = new PeriodicConfigurationInfo();
            // Period.Value throws when Period is null, so call this only while IsValid holds. The
            // cast truncates fractions: 1 h 30 min gives 5400, 90.7 s gives 90.
            config.Frequency = (int)this.Period.Value.TotalSeconds;

            if (this.UseOffset)
            {
                // Without UseOffset the config's Offset is left untouched.
                config.Offset = (int)this.Offset.Value.TotalSeconds;
            }

            return config;
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first keeps an unsubscribe on another thread from nulling it
            // between the check and the call.
            var h = this.PropertyChanged;

            if (h != null)
            {
                h(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
