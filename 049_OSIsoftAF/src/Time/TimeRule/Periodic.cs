using System;
using OSIsoft.AF.Analysis;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using OSIsoft.AF.Modeling;
using System.Globalization;

namespace OSIsoft.AF.Time.TimeRule
{
    [Serializable()]
    [Guid("ADC23B8F-0657-4799-8F09-C4E0937FC7CC")]
    [Description("Periodic;Creates regular periodic time periods.")]
    public class Periodic : AFTimeRule
    {
        internal const int kiDaysInWeek = 7;
        internal const int kiMonthsInYear = 12;
        internal const int kiMaximumDaysInMonth = 31;

        /// <summary>
        /// Index 0 is Sunday, so positions follow a week that starts on Sunday.
        /// </summary>
        internal static readonly string[] WeekDayNames = new[]
				{
					"Sun",
					"Mon",
					"Tue",
					"Wed",
					"Thu",
					"Fri",
					"Sat"
				};

        /// <summary>
        /// Index 0 is January, so a month number is one more than its index.
        /// </summary>
        internal static readonly string[] MonthNames = new[]
				{
					"Jan",
					"Feb",
					"Mar",
					"Apr",
					"May",
					"Jun",
					"Jul",
                    "Aug",
					"Sep",
					"Oct",
					"Nov",
					"Dec",
				};

        private class PeriodicWrapper : IPeriodicWrapper
        {
            private Periodic _parent;

            public PeriodicWrapper(Periodic parent)
            {
                _parent = parent;
            }

            public PeriodicConfigurationInfo Configuration { get { return _parent.Configuration; } set { _parent.Configuration = value; } }
            /// <summary>
            /// IsD2 reports whether the owning rule belongs to a model analysis.
            /// </summary>
            public bool IsD2 { get { return _parent.IsModelAnalysis; } }
            public event EventHandler ConfigurationUpdateSuggested;
        }

        /// <summary>
        /// The default is built for a non-model analysis because no analysis is attached yet when
        /// the field is initialized.
        /// </summary>
        private PeriodicConfigurationInfo _configuration = PeriodicConfigurationInfo.GetDefault(false);

        private IPeriodicBehavior _behavior;

        private AFTime _previousStartTime;
        private AFTime _previousEndTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="Periodic"/> class.
        /// </summary>
        public Periodic()
            : base()
        {
        }

        /// <summary>
        /// Determines whether the given string represents a value that can be processed as a decimal numeric
        /// </summary>
        /// <param name="strValue">The string value to test</param>
        /// <returns>True if the string can be processed as a numeric value. False otherwise.</returns>
        internal static bool IsDecimalNumeric(string strValue)
        {
            int iValue;
            // Accepts only a whole number in invariant culture. Leading and trailing whitespace
            // and a sign are allowed. Decimals, thousands separators and values outside the int
            // range return false.
            return int.TryParse(strValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue);
        }

        /// <summary>
        /// Gets the previous time range as specified by prevStartTime and prevEndTime
        /// and computes the next time range.
        /// </summary>
        /// <param name="prevStartTime">The start of the previous time range</param>
        /// <param name="prevEndTime">The end of the previous time range</param>
        /// <param name="startTime">The start of the following time range</param>
        /// <param name="endTime">The end of the following range</param>
        private void GetNextTimeRange(AFTime prevStartTime, AFTime prevEndTime, out AFTime startTime, out AFTime endTime)
        {
            // There is no previously computed event so just get the first event for the next time range
            if (prevStartTime.IsEmpty || prevEndTime.IsEmpty)
            {
                // An empty bound on either side means there is no history, so the first event is
                // computed from scratch.
                var nextTimeRangeEvent = ComputeFirstEvent();
                startTime = nextTimeRangeEvent.StartTime;
                endTime = nextTimeRangeEvent.EndTime;
            }

            // If the frequency equals the duration or the duration is 0, then the start time to use
            // is based on the end time of the previously computed event.
            else if (Frequency == Duration || Duration == 0)
            {
                // Back-to-back windows: each one starts where the last ended, so there is no gap
                // and no overlap.
                startTime = prevEndTime;
                endTime = ComputeNextStartTime(startTime);
            }
            else
            {
                // Fixed-length windows step from the previous start, not the previous end, so a
                // Duration longer than the spacing can produce overlapping windows.
                startTime = ComputeNextStartTime(prevStartTime);
                // The end is the start plus Duration seconds. For example, a start of 11:00:00
                // with Duration 600 gives an end of 11:10:00.
                endTime = (AFTime)startTime.UtcTime.AddSeconds(Duration);
            }
        }


        /// <summary>
        /// Gets or sets the periodic configuration for this time rule.
        /// </summary>
        internal PeriodicConfigurationInfo Configuration
        {
            get { return _configuration; }
            set
            {
                // Assigning null falls back to the default for the current analysis kind instead
                // of storing null.
                _configuration = value ?? PeriodicConfigurationInfo.GetDefault(IsModelAnalysis);
                // The cached behavior is cleared so Behavior rebuilds it from the new
                // configuration. Every configuration setter must do the same.
                _behavior = null;
                SaveConfigChanges();
            }
        }

        private bool IsModelAnalysis
        {
            get
            {
                var analysis = Analysis;
                if (analysis == null)
                {
                    return false;
                }

                // A rule counts as a model analysis when either the analysis itself or its target
                // is a model.
                return analysis is AFModelAnalysis || analysis.Target is AFModel;
            }
        }

        /// <summary>
        /// Gets or sets the frequency.
        /// </summary>
        /// <value>The frequency.</value>
        [Category("Configuration")]
        [Description("Indicates how many seconds between the start of two cases")]
        [DefaultValue(0)]
        public int Frequency
        {
            get { return _configuration.Frequency; }
            set
            {
                // Writing an equal value does not clear the behavior and does not save again.
                if (_configuration.Frequency != value)
                {
                    _configuration.Frequency = value;
                    _behavior = null;
                    SaveConfigChanges();
                }
            }
        }

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        /// <value>The duration</value>
        [Category("Configuration")]
        [Description("Indicates how many seconds between the start and end of a case")]
        [DefaultValue(0)]
        public int Duration
        {
            get { return _configuration.Duration; }
            set
            {
                if (_configuration.Duration != value)
                {
                    _configuration.Duration = value;
                    _behavior = null;
                    SaveConfigChanges();
                }
            }
        }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        [Category("Configuration")]
        [Description("Indicates how many seconds after midnight the first case of a day should start")]
        [DefaultValue(0)]
        public int Offset
        {
            get { return _configuration.Offset; }
            set
            {
                if (_configuration.Offset != value)
                {
                    _configuration.Offset = value;
                    _behavior = null;
                    SaveConfigChanges();
                }
            }
        }

        /// <summary>
        /// Gets or sets the day.
        /// </summary>
        /// <value>The day.</value>
        [Category("Configuration")]
        [Description("For daily periods, indicates which days to create cases in.  " + "For monthly periods, can indicate either which day of the month or which day of the week to create cases in")]
        [DefaultValue("")]
        public string Day
        {
            get { return _configuration.Day; }
            set
            {
                if (_configuration.Day != value)
                {
                    _configuration.Day = value;
                    _behavior = null;
                    SaveConfigChanges();
                }
            }
        }

        /// <summary>
        /// Gets or sets the month.
        /// </summary>
        /// <value>The month.</value>
        [Category("Configuration")]
        [Description("Indicates which months to generate cases in")]
        [DefaultValue("")]
        public string Month
        {
            get { return _configuration.Month; }
            set
            {
                if (_configuration.Month != value)
                {
                    _configuration.Month = value;
                    _behavior = null;
                    SaveConfigChanges();
                }
            }
        }

        /// <summary>
        /// Gets or sets which week to generate cases in.
        /// </summary>
        /// <value>The week.</value>
        [Category("Configuration")]
        [Description("For monthly periods, indicates which week to generate cases in")]
        [DefaultValue(0)]
        public int Every
        {
            get { return _configuration.Every; }
            set
            {
                if (_configuration.Every != value)
                {
                    _configuration.Every = value;
                    _behavior = null;
                    SaveConfigChanges();
                }
            }
        }

        /// <summary>
        /// Gets or sets the frequency of the hertz.
        /// </summary>
        /// <value>The hertz.</value>
        [Category("Configuration")]
        [Description("Indicates how many events should be generated per second. " + "The events are aligned to be evenly spaced starting at 0.000.")]
        [DefaultValue(0)]
        public int Hertz
        {
            get { return _configuration.Hertz; }
            set
            {
                if (_configuration.Hertz != value)
                {
                    _configuration.Hertz = value;
                    _behavior = null;
                    SaveConfigChanges();
                }
            }
        }

        internal IPeriodicBehavior Behavior
        {
            get
            {
                // The behavior is built lazily and cached until a configuration change clears it.
                // CreateBehavior may return null, which callers treat as not configured.
                if (_behavior == null)
                {
                    _behavior = _configuration.CreateBehavior();
                }
                return _behavior;
            }
        }

        /// <summary>
        /// A negative span of -1 ms marks "no behavior", because a real period is never negative.
        /// </summary>
        private static readonly TimeSpan NotConfiguredCharacteristic = TimeSpan.FromMilliseconds(-1);

        /// <summary>
        /// Returns the the generic interval lengths that make up the time rule.
        /// </summary>
        public TimeSpan GetCharacteristicPeriod()
        {
            var b = Behavior;
            if (b == null)
            {
                return NotConfiguredCharacteristic;
            }

            return b.CharacteristicPeriod;
        }

        /// <summary>
        /// Gets or sets the config string.
        /// </summary>
        /// <value>The config string.</value>
        /// <remarks>
        /// <para>
        /// This property can also be set using syntactical sugar.
        /// </para>
        /// <para>
        /// For example,
        /// </para>
        /// <code>
        /// PeriodicTimeRule.ConfigString = "Frequency=60;Duration=30;Offset=100";
        /// </code>
        /// <para>
        /// Or you can call the property regular.
        /// </para>
        /// <code>
        /// PeriodicTimeRule.Frequency = 60;
        /// PeriodicTimeRule.Duration = 60;
        /// PeriodicTimeRule.Offset = 100;
        /// </code>
        /// </remarks>
        public override string ConfigString
        {
            get { return _configuration.ToConfigString(); }
            set
            {
                // The incoming string is compared with the serialized current configuration. A
                // string that differs only in form is still parsed and saved.
                if (ConfigString != value)
                {
                    _behavior = null;

                    // Null or empty resets to the default for the current analysis kind.
                    if (String.IsNullOrEmpty(value))
                    {
                        _configuration = PeriodicConfigurationInfo.GetDefault(IsModelAnalysis);
                    }
                    else
                    {
                        _configuration = PeriodicConfigurationInfo.Parse(value);
                    }

                    SaveConfigChanges();
                }
            }
        }

        /// <summary>
        /// Gets whether the time rule is configured.
        /// </summary>
        /// <remarks>
        /// Example:
        /// <code>
        ///  IF bool = false THEN
        ///   'This is a semantic that most TimeRules would not have
        ///   'It informs the user that the TimeRule needs to be configured
        ///  ELSE
        ///   'Get the events
        ///  END
        /// </code>
        /// </remarks>
        public override bool IsConfigured
        {
            get
            {
                var b = Behavior;
                if (b == null)
                {
                    return false;
                }

                return b.IsConfigured;
            }
        }

        /// <summary>
        /// Gets the type of the control used to edit the contents of this object.
        /// </summary>
        public override Type EditorType
        {
            get { return typeof(PeriodicConfig); }
        }

        /// <summary>
        /// Gets the control used to edit the contents of this object.
        /// </summary>
        public override T GetEditor<T>()
        {
            // The view is returned only when T can hold a PeriodicConfigurationView. For any other
            // T the result is null.
            if (typeof(T).IsAssignableFrom(typeof(PeriodicConfigurationView)))
            {
                return new PeriodicConfigurationView(new TimeRule.PeriodicWrapper(this)) as T;
            }
            return null;
        }

        /// <summary>
        /// Starts operation of the time rule. This method is called when the analysis which has embedded this time rule begins operation.
        /// </summary>
        public override void Start()
        {
            var newEvent = ComputeFirstEvent();
            // The markers only move forward, so restarting never rewinds past events already
            // produced. Both are set to the first event's start, and the next GetNextEvent
            // continues from that point.
            if (newEvent.StartTime > _previousStartTime)
            {
                _previousStartTime = newEvent.StartTime;
                _previousEndTime = newEvent.StartTime;
            }

            base.Start();
        }

        /// <summary>
        /// Gets the event immediately after (based on time) the previously retrieved event. If there has not
        /// been a previously retrieved event, GetNextEvent acts as GetFirstEvent().
        /// </summary>
        /// <returns>The next time rule event.</returns>
        public override AFTimeRuleEvent GetNextEvent()
        {
            AFTime nextStartTime = _previousStartTime;
            AFTime nextEndTime = _previousEndTime;

            GetNextTimeRange(nextStartTime, nextEndTime, out nextStartTime, out nextEndTime);

            // If the calculated start time is in the future, return a null event.
            if (nextStartTime >= AFTime.Now)
            {
                return null;
            }

            // The markers advance only after an event is actually returned.
            _previousStartTime = nextStartTime;
            _previousEndTime = nextEndTime;

            return new AFTimeRuleEvent(nextStartTime, nextEndTime, this);
        }

        /// <summary>
        /// Gets the event immediately after (based on time) the specified time. This may include the next event
        /// contained or touched by the specified time. GetNextEvent(AFTime) acts as GetFirstEvent() when startTime
        /// == AFTime.Empty.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <returns>The next time rule event.</returns>
        public override AFTimeRuleEvent GetNextEvent(AFTime startTime)
        {
            AFTime nextStartTime = startTime;
            // Using the same time for both bounds means an empty startTime yields the first event.
            // Otherwise the next window is computed from startTime.
            AFTime nextEndTime = startTime;

            GetNextTimeRange(nextStartTime, nextEndTime, out nextStartTime, out nextEndTime);

            return new AFTimeRuleEvent(nextStartTime, nextEndTime, this);
        }

        /// <summary>
        /// Gets the event immediately after (based on time) the specified event. GetNextEvent(AFTimeRuleEvent)
        /// acts as GetNextEvent() when previousEvent == null.
        /// </summary>
        /// <param name="previousEvent">The event previously retrieved.</param>
        /// <returns>The next time rule event.</returns>
        public override AFTimeRuleEvent GetNextEvent(AFTimeRuleEvent previousEvent)
        {
            if (previousEvent == null)
            {
                return GetNextEvent();
            }

            AFTime prevStartTime = previousEvent.StartTime;
            AFTime prevEndTime = previousEvent.EndTime;

            // This overload works only from the given event and never changes the stored markers.
            GetNextTimeRange(prevStartTime, prevEndTime, out prevStartTime, out prevEndTime);

            return new AFTimeRuleEvent(prevStartTime, prevEndTime, this);
        }

        /// <summary>
        /// This override calculates the next start time based upon the previous start time.
        /// The next start time is different for different types of configuration.
        /// </summary>
        /// <param name="prevStartTime">The start time of the previous event.</param>
        /// <returns>The start time of the following event.</returns>
        protected override AFTime ComputeNextStartTime(AFTime prevStartTime)
        {
            // The step between start times depends on the configured behavior, for example
            // frequency-based or day- or month-based.
            return Behavior.ComputeNextTime(prevStartTime);
        }
    }
}
