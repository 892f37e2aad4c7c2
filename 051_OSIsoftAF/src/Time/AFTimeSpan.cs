using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Time
{
	/// <summary>
	/// Represents an amount of time or an interval. Stores information as a combination of years, months, days, and a standard time interval. 
	/// </summary>
	[Serializable]
	public struct AFTimeSpan : IComparable<AFTimeSpan>, IEquatable<AFTimeSpan>, IComparable
	{
		#region public

		/// <summary>
		/// Returns a <see cref="OSIsoft.AF.Time.AFTimeSpan" /> set to zero.
		/// </summary>
		public static readonly AFTimeSpan Zero = new AFTimeSpan();
		#endregion

		#region private
		private const double TICKS_IN_HOUR = 3.6e+10;
		private const double TICKS_IN_MINUTE = 6e+08;
		private const double TICKS_IN_SECOND = 1e+07;
		private const double TICKS_IN_MILLISECOND = 10000d;
		private const double DAYS_IN_WEEK = 7d;

		private int _years;
		private int _months;
		private int _days;
		private TimeSpan _timeSpan;
		private AFTimeZone _timeZone;
		#endregion

		#region public

		/// <summary>
		/// Creates a new <see cref="OSIsoft.AF.Time.AFTimeSpan" /> equal to the <see cref="System.TimeSpan" />.
		/// </summary>
		public AFTimeSpan (System.TimeSpan span) : this(span, null) {}
		/// <summary>
		/// Creates a new <see cref="OSIsoft.AF.Time.AFTimeSpan" /> equal to the <see cref="System.TimeSpan" />.
		/// </summary>
		public AFTimeSpan (System.TimeSpan span, AFTimeZone timeZone) : this() 
		{
			_timeSpan = span;
			TimeZone = timeZone;
		}

		/// <summary>
		/// Creates a new <see cref="OSIsoft.AF.Time.AFTimeSpan" /> using the values specified.
		/// </summary>
		public AFTimeSpan(int years = 0, int months = 0, int days = 0, double hours = 0.0, double minutes = 0.0, double seconds = 0.0, double milliseconds = 0.0) : this(null, years, months, days, hours, minutes, seconds, milliseconds) {}
		/// <summary>
		/// Creates a new <see cref="OSIsoft.AF.Time.AFTimeSpan" /> using the values specified.
		/// </summary>
		public AFTimeSpan(AFTimeZone timeZone, int years = 0, int months = 0, int days = 0, double hours = 0.0, double minutes = 0.0, double seconds = 0.0, double milliseconds = 0.0) 
			: this(years, months, days, (long)(hours * TICKS_IN_HOUR + minutes * TICKS_IN_MINUTE + seconds * TICKS_IN_SECOND + milliseconds * TICKS_IN_MILLISECOND), timeZone) {}
		/// <summary>
		/// A double argument is converted to ticks and truncated toward zero, so 1.5 hours becomes
		/// 54,000,000,000 ticks and anything under one tick is lost.
		/// </summary>
		private AFTimeSpan(int years, int months, int days, long ticks, AFTimeZone timeZone) :  this()
		{
			_years = years;
			_months = months;
			_days = days;
			_timeSpan = new TimeSpan(ticks);
			TimeZone = timeZone;
		}

		/// <summary>
		/// Given a string containing an interval, parse and create a new <see cref="OSIsoft.AF.Time.AFTimeSpan" />.
		/// </summary>
		public static AFTimeSpan Parse(string input, IFormatProvider provider = null) 
		{
			return AFTimeSpan.Parse(input, null, provider);
		}
		/// <summary>
		/// Given a string containing an interval, parse and create a new <see cref="OSIsoft.AF.Time.AFTimeSpan" />.
		/// </summary>
		public static AFTimeSpan Parse(string input, AFTimeZone timeZone, IFormatProvider provider = null) 
		{
			input = AFSupport.TrimString(input);
			if (string.IsNullOrEmpty(input))
				return AFTimeSpan.Zero;
			AFTimeZone defaultTimeZone;
			bool rtrn = AFTimeResourceManager.DetermineFormatProvider(ref provider, out defaultTimeZone);
			AFTimeSpan result;
			// When a fallback provider exists, the first attempt does not throw and a failure is
			// retried with the fallback. That retry throws on failure. Without a fallback, the
			// first attempt throws.
			if (!AFTimeSpan.TryParseImpl(input, 0, provider, !rtrn, out result) && rtrn)
				AFTimeSpan.TryParseImpl(input, 0, null, true, out result); // use fall back.
			// An explicit time zone overrides the default one supplied with the provider.
			result.TimeZone = timeZone ?? defaultTimeZone;
			return result;
		}

		/// <summary>
		/// Given a string containing an interval, try to parse.
		/// </summary>
		public static bool TryParse(string input, out AFTimeSpan result) 
		{
			return AFTimeSpan.TryParse(input, null, out result);
		}
		/// <summary>
		/// Given a string containing an interval, try to parse.
		/// </summary>
		public static bool TryParse(string input, IFormatProvider provider, out AFTimeSpan result) 
		{
			return AFTimeSpan.TryParse(input, provider, null, out result);
		}
		/// <summary>
		/// Given a string containing an interval, try to parse.
		/// </summary>
		public static bool TryParse(string input, IFormatProvider provider, AFTimeZone timeZone, out AFTimeSpan result) 
		{
			input = AFSupport.TrimString(input);
			// Null, empty or whitespace input counts as a successful Zero.
			if (string.IsNullOrEmpty(input))
			{
				result = AFTimeSpan.Zero;
				return true;
			}
			AFTimeZone defaultTimeZone;
			bool rtrn = AFTimeResourceManager.DetermineFormatProvider(ref provider, out defaultTimeZone);
			bool success = AFTimeSpan.TryParseImpl(input, 0, provider, false, out result);
			if (!success && rtrn)
				success = AFTimeSpan.TryParseImpl(input, 0, null, false, out result); // use fall back.
			// The time zone is set even when parsing failed.
			result.TimeZone = timeZone ?? defaultTimeZone;
			return success;
		}
		#endregion

		#region public
		#region time interval properties

		/// <summary>
		/// Returns the ticks representation for the interval.
		/// </summary>
		public long Ticks
		{
			// An approximation: a year counts as 365.25 days (315,576,000,000,000 ticks) and a
			// month as 30 days (25,920,000,000,000 ticks). ToTimeSpan uses these ticks, so it does
			// not match calendar arithmetic.
			get
			{
				const double daysToYears = 365.25 * TimeSpan.TicksPerDay;
				const double daysToMonths = 30 * TimeSpan.TicksPerDay;
				return 0
					+ (long)(_years * daysToYears)
					+ (long)(_months * daysToMonths)
					+ _days * TimeSpan.TicksPerDay
					+ _timeSpan.Ticks;
			}
		}
		/// <summary>
		/// The number of years in the interval.
		/// </summary>
		public int Years { get { return _years; } }
		/// <summary>
		/// The number of months in the interval.
		/// </summary>
		public int Months { get { return _months; } }
		/// <summary>
		/// The number of days in the interval.
		/// </summary>
		public int Days { get { return _days; } }
		/// <summary>
		/// The number of hours in the interval.
		/// </summary>
		public int Hours { get { return (int)_timeSpan.TotalHours; } }
		/// <summary>
		/// The number of minutes in the interval.
		/// </summary>
		public int Minutes { get { return _timeSpan.Minutes; } }
		/// <summary>
		/// The number of seconds in the interval.
		/// </summary>
		public int Seconds { get { return _timeSpan.Seconds; } }
		/// <summary>
		/// The number of milliseconds in the interval.
		/// </summary>
		public double Milliseconds { get { return (_timeSpan.Ticks - (this.Hours * TimeSpan.TicksPerHour) - (this.Minutes * TimeSpan.TicksPerMinute) - (this.Seconds * TimeSpan.TicksPerSecond)) / (double)TimeSpan.TicksPerMillisecond; } }
		/// <summary>
		/// The <see cref="AFTimeZone" /> that the interval will occur with.
		/// </summary>
		public AFTimeZone TimeZone { get { return _timeZone ?? AFTimeZone.CurrentAFTimeZone; } private set { _timeZone = value; } }
		#endregion

		#region public

		/// <summary>
		/// Returns whether or not any of the time interval is negative.
		/// </summary>
		public bool IsNegative 
		{
			// The sign comes from the most significant non-zero field alone. So 1 year -3 days is
			// not negative, and its Duration is unchanged.
			get
			{
				if (_years != 0)
					return _years < 0;
				if (_months != 0)
					return _months < 0;
				if (_days != 0)
					return _days < 0;
				return _timeSpan.Ticks < 0;
			}
		}
		/// <summary>
		/// Always returns a positive version of the <see cref="OSIsoft.AF.Time.AFTimeSpan" />.
		/// </summary>
		public AFTimeSpan Duration() 
		{
			if (IsNegative)
				return Negate();
			return new AFTimeSpan(_years, _months, _days, _timeSpan.Ticks, this.TimeZone);
		}
		/// <summary>
		/// Returns a copy with the values in the opposite sign.
		/// </summary>
		public AFTimeSpan Negate() 
		{
			return new AFTimeSpan(-_years, -_months, -_days, -_timeSpan.Ticks, this.TimeZone);
		}
		/// <summary>
		/// Returns a new <see cref="System.TimeSpan" /> using the interval from this <see cref="OSIsoft.AF.Time.AFTimeSpan" />.
		/// </summary>
		public TimeSpan ToTimeSpan() 
		{
			return TimeSpan.FromTicks(this.Ticks);
		}
		/// <summary>
		/// Adds the <see cref="OSIsoft.AF.Time.AFTimeSpan" /> to the AFTime and returns a new <see cref="OSIsoft.AF.Time.AFTime" />.
		/// </summary>
		public AFTime Add(AFTime fromTime)
		{
			return new AFTime(AddDateTime((DateTime)fromTime));
		}
		/// <summary>
		/// Performs a multiplication by <paramref name="factor"/> on the <see cref="OSIsoft.AF.Time.AFTimeSpan" /> and 
		/// adds the resulting interval to the AFTime and returns a new <see cref="OSIsoft.AF.Time.AFTime" />.
		/// </summary>
		public AFTime Multiply(AFTime fromTime, int factor)
		{
			return new AFTime(MultiplyDateTime((DateTime)fromTime, factor));
		}

		/// <summary>
		/// Returns an <see cref="IList{T}" /> containing the <see cref="AFTime" /> of each interval between the ranges indicated in the <paramref name="timeRange"/> parameter.
		/// </summary>
		public IList<AFTime> GetIntervalTimes(AFTimeRange timeRange)
		{
			if (this.Equals(AFTimeSpan.Zero))
				throw new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_INVALID_TIMESPAN, this));

			List<AFTime> times = new List<AFTime>();
			bool rSwitch = false;
			bool returnFirst = true;
			AFTime startTime, endTime;
			// The result runs from timeRange.StartTime toward timeRange.EndTime whatever the
			// span's sign. Walking from the later bound uses Insert(0) to keep that order. Only
			// the bound the walk starts from is always included.
			if (timeRange.StartTime <= timeRange.EndTime)
			{
				if (IsNegative)
				{
					rSwitch = true;
					returnFirst = false;
					startTime = timeRange.EndTime;
					endTime = timeRange.StartTime;
				}
				else
				{
					startTime = timeRange.StartTime;
					endTime = timeRange.EndTime;
				}
			}
			else if (IsNegative)
			{
				returnFirst = false;
				startTime = timeRange.StartTime;
				endTime = timeRange.EndTime;
			}
			else
			{
				rSwitch = true;
				startTime = timeRange.EndTime;
				endTime = timeRange.StartTime;
			}

			AFTime time = startTime;
			if (returnFirst)
			{
				// use positive timespan
				AFTimeSpan span = IsNegative ? this.Negate() : this;
				int factor = 1;

				// calculate next interval
				while (time <= endTime)
				{
					if (rSwitch)
						times.Insert(0, time);
					else
						times.Add(time);
					// Each time is computed from startTime times factor rather than by adding to
					// the previous time, so month-end clamping does not build up.
					time = span.Multiply(startTime, factor);
					// Stops at the AFTime limits so the factor cannot run past the representable
					// range.
					if (time >= AFTime.MaxValue)
						break;
					factor++;
				}
			}
			else
			{
				// use negative timespan
				AFTimeSpan span = IsNegative ? this : this.Negate();
				int factor = 1;

				// calculate next interval
				while (time >= endTime)
				{
					if (rSwitch)
						times.Insert(0, time);
					else
						times.Add(time);
					time = span.Multiply(startTime, factor);
					if (time <= AFTime.MinValue)
						break;
					factor++;
				}
			}
			return times;
		}
		/// <summary>
		/// Returns an <see cref="IList{T}" /> containing an <see cref="AFTimeIntervalDefinition" /> of each interval between the ranges indicated in the <paramref name="timeRange"/> parameter.
		/// </summary>
		public IList<AFTimeIntervalDefinition> GetEvenTimeIntervalDefinitions(AFTimeRange timeRange)
		{
			return GetEvenTimeIntervalDefinitionsInternal(timeRange, false);
		}
		/// <summary>
		/// Groups interval times into runs of equal length, each giving a normalized range and a
		/// count. Example: 00:00 to 03:00 with a 1-hour span gives one definition 00:00 to 03:00
		/// with count 3. Month spans give a new run whenever month lengths differ. With outSide, a
		/// range that does not end on an interval time is extended to the next interval time, which
		/// is counted too.
		/// </summary>
		internal IList<AFTimeIntervalDefinition> GetEvenTimeIntervalDefinitionsInternal(AFTimeRange timeRange, bool outSide)
		{
			if (this.Equals(AFTimeSpan.Zero))
				throw new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_INVALID_TIMESPAN, this));

			// init timeSpan
			List<AFTimeIntervalDefinition> times = new List<AFTimeIntervalDefinition>();
			bool rSwitch = false;
			bool returnFirst = true;
			AFTime startTime, endTime;
			if (timeRange.StartTime <= timeRange.EndTime)
			{
				if (IsNegative)
			    {
			        rSwitch = true;
			        returnFirst = false;
			        startTime = timeRange.EndTime;
			        endTime = timeRange.StartTime;
			    }
			    else
			    {
			        startTime = timeRange.StartTime;
			        endTime = timeRange.EndTime;
			    }
			}
			else if (IsNegative)
			{
				rSwitch = true;
				returnFirst = false;
			    startTime = timeRange.StartTime;
			    endTime = timeRange.EndTime;
			}
			else
			{
			    startTime = timeRange.EndTime;
			    endTime = timeRange.StartTime;
			}

		    TimeSpan lastInterval = TimeSpan.Zero;
			int numberOfIntervals = 0;
			AFTime time = startTime;
			AFTime intervalStartTime = startTime;
			AFTime finalEndtTime = endTime; 
			if (returnFirst)
			{
			    // use positive timespan
			    AFTimeSpan span = IsNegative ? Negate() : this;
			    int factor = 1;

			    // calculate next interval
			    while (time <= endTime)
			    {
			        finalEndtTime = time;
			        try
			        {
			            AddTimeIntervalDefinition(rSwitch, times, span, startTime, factor, ref lastInterval, ref time, ref intervalStartTime, ref numberOfIntervals);
			        }
			        catch (ArgumentOutOfRangeException)
			        {
                        break;
			        }
					factor++;
			    }
			}
			else
			{
				// use negative timespan
				AFTimeSpan span = IsNegative ? this : Negate();
				int factor = 1;

				// calculate next interval
				while (time >= endTime)
				{
					finalEndtTime = time;
					try
					{
						AddTimeIntervalDefinition(rSwitch, times, span, startTime, factor, ref lastInterval, ref time, ref intervalStartTime, ref numberOfIntervals);
						if (time <= AFTime.MinValue)
							break;
					}
					catch (ArgumentOutOfRangeException)
					{
						break;
					}
					factor++;
				}
			}

            if (outSide && finalEndtTime != endTime)
            {
                finalEndtTime = time;
                numberOfIntervals++;
            }

            // add extra...
			if (numberOfIntervals > 0)
			{
				AFTimeIntervalDefinition def = new AFTimeIntervalDefinition(CreateTimeRange(intervalStartTime, finalEndtTime), numberOfIntervals);
				if (rSwitch)
					times.Insert(0, def);
				else
					times.Add(def);
			}
			// A range shorter than one span gives a single definition covering the whole range
			// with count 1.
			if (times.Count == 0)
			{
				AFTimeIntervalDefinition def = new AFTimeIntervalDefinition(CreateTimeRange(startTime, endTime), 1);
				times.Add(def);
			}

			return times;
		}
		#endregion
		#endregion

		#region public
		/// <summary>
		/// Converts the structure to its equivalent string representation using the default behavior.
		/// </summary>
		public override string ToString() 
		{
			return ToString(CultureInfo.CurrentCulture);
		}
		/// <summary>
		/// Converts the structure to its equivalent string representation  using the <see cref="System.IFormatProvider" /> specified.
		/// </summary>
		public string ToString(IFormatProvider provider)
		{
			return this.ToString(provider, true);
		}
		/// <summary>
		/// Converts the structure to its equivalent string representation  using the <see cref="System.IFormatProvider" /> specified and a flag
		/// for the whether or not to use the short or long form of interval names.
		/// </summary>
		public string ToString(IFormatProvider provider, bool toAbbreviatedNames)
		{
			var format = provider == null ? NumberFormatInfo.CurrentInfo : NumberFormatInfo.GetInstance ( provider );
			bool needPositiveSign = false;
			
			int hours = (int)_timeSpan.TotalHours;
			int minutes = this.Minutes;
			int seconds = this.Seconds;
			double milliseconds = this.Milliseconds;
			AFTimeResourceManager resource = AFTimeResourceManager.GetResourceManager(provider);

			StringBuilder formattedString = new StringBuilder();

			// Years
			if (this._years != 0)
			{
				formattedString.AppendFormat(provider, "{0}{1}", _years, toAbbreviatedNames ? resource.INTERVAL_YEAR_SHORTNAME : resource.INTERVAL_YEAR_NAME);
				needPositiveSign = true;
			}

			// Months
			if (this._months != 0)
			{
				if (needPositiveSign && _months > 0)
					formattedString.Append(format.PositiveSign);
				formattedString.AppendFormat(provider, "{0}{1}", _months, toAbbreviatedNames ? resource.INTERVAL_MONTH_SHORTNAME : resource.INTERVAL_MONTH_NAME);
				needPositiveSign = true;
			}

			// Days
			if (this._days != 0)
			{
				if (needPositiveSign && _days > 0)
					formattedString.Append(format.PositiveSign);
				formattedString.AppendFormat(provider, "{0}{1}", _days, toAbbreviatedNames ? resource.INTERVAL_DAY_SHORTNAME : resource.INTERVAL_DAY_NAME);
				needPositiveSign = true;
			}

			// Hours
			if (hours != 0)
			{
				if (needPositiveSign && hours > 0)
					formattedString.Append(format.PositiveSign);
				formattedString.AppendFormat(provider, "{0}{1}", hours, toAbbreviatedNames ? resource.INTERVAL_HOUR_SHORTNAME : resource.INTERVAL_HOUR_NAME);
				needPositiveSign = true;
			}
			// Minutes
			if (minutes != 0)
			{
				if (needPositiveSign && minutes > 0)
					formattedString.Append(format.PositiveSign);
				formattedString.AppendFormat(provider, "{0}{1}", minutes, toAbbreviatedNames ? resource.INTERVAL_MINUTE_SHORTNAME : resource.INTERVAL_MINUTE_NAME);
				needPositiveSign = true;
			}
			// Seconds
			if (seconds != 0)
			{
				if (needPositiveSign && seconds > 0)
					formattedString.Append(format.PositiveSign);
				formattedString.AppendFormat(provider, "{0}{1}", seconds, toAbbreviatedNames ? resource.INTERVAL_SECOND_SHORTNAME : resource.INTERVAL_SECOND_NAME);
				needPositiveSign = true;
			}
			// Milliseconds
			if (milliseconds != 0)
			{
				if (needPositiveSign && milliseconds > 0)
					formattedString.Append(format.PositiveSign);
				formattedString.AppendFormat(provider, "{0}{1}", milliseconds, toAbbreviatedNames ? resource.INTERVAL_MILLISECOND_SHORTNAME : resource.INTERVAL_MILLISECOND_NAME);
				needPositiveSign = true;
			}

			// Return formattedString or "0" if empty string
			if (formattedString.Length == 0)
				formattedString.Append("0");

			return formattedString.ToString();
		}
		/// <summary>
		/// Compares the current instance to the provided object.
		/// </summary>
		public int CompareTo (object obj)
		{
			if (obj == null)
				return 1;
			// Only a boxed AFTimeSpan is accepted, and any other type throws. Null sorts before
			// every value.
			if (this.GetType() != obj.GetType() && !this.GetType().IsSubclassOf(obj.GetType()) && !obj.GetType().IsSubclassOf(this.GetType()))
				throw new ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_TYPE_MISMATCH, obj.GetType(), this.GetType()), "obj");
			return CompareTo((AFTimeSpan)obj);
		}

		/// <summary>
		/// Compares the current instance to the provided object.
		/// </summary>
		[DebuggerStepThrough]
		public int CompareTo (AFTimeSpan obj)
		{
			if (_years != obj._years)
				return _years.CompareTo(obj._years);
			if (_months != obj._months)
				return _months.CompareTo(obj._months);
			if (_days != obj._days)
				return _days.CompareTo(obj._days);
			return _timeSpan.CompareTo(obj._timeSpan);
		}

		/// <summary>
		/// Returns whether or not the current instance is equal to <paramref name="obj" />.
		/// </summary>
		[DebuggerStepThrough]
		public bool Equals(AFTimeSpan obj)
		{
			return this.CompareTo(obj) == 0;
		}
		/// <summary>
		/// Returns whether or not the current instance is equal to <paramref name="obj" />.
		/// </summary>
		[DebuggerStepThrough]
		public override bool Equals(object obj)
		{
			return obj is AFTimeSpan && this.Equals((AFTimeSpan)obj);
		}
		/// <summary>
		/// Returns an integer containing the hash code.
		/// </summary>
		[DebuggerStepThrough]
		public override int GetHashCode ()
		{
			return AFSupport.CombineHashCodes(_years.GetHashCode(), _months.GetHashCode(), _days.GetHashCode(), _timeSpan.GetHashCode());
		}

		/// <summary>
		/// Determines whether or not <paramref name="lhs" /> equals <paramref name="rhs" />.
		/// </summary>
		[DebuggerStepThrough]
		public static bool operator ==(AFTimeSpan lhs, AFTimeSpan rhs) { return lhs.Equals(rhs); }
		/// <summary>
		/// Determines whether or not <paramref name="lhs" /> does not equal <paramref name="rhs" />.
		/// </summary>
		[DebuggerStepThrough]
		public static bool operator !=(AFTimeSpan lhs, AFTimeSpan rhs) { return !lhs.Equals(rhs); }

		/// <summary>
		/// Determines whether or not <paramref name="lhs" /> is less than <paramref name="rhs" />.
		/// </summary>
		[DebuggerStepThrough]
		public static bool operator <(AFTimeSpan lhs, AFTimeSpan rhs) { return lhs.CompareTo(rhs) < 0; }
		/// <summary>
		/// Determines whether or not <paramref name="lhs" /> is less than or equal to <paramref name="rhs" />.
		/// </summary>
		[DebuggerStepThrough]
		public static bool operator <=(AFTimeSpan lhs, AFTimeSpan rhs) { return lhs.CompareTo(rhs) <= 0; }
		/// <summary>
		/// Determines whether or not <paramref name="lhs" /> is greater than <paramref name="rhs" />.
		/// </summary>
		[DebuggerStepThrough]
		public static bool operator >(AFTimeSpan lhs, AFTimeSpan rhs) { return lhs.CompareTo(rhs) > 0; }
		/// <summary>
		/// Determines whether or not <paramref name="lhs" /> is greater than or equal to <paramref name="rhs" />.
		/// </summary>
		[DebuggerStepThrough]
		public static bool operator >=(AFTimeSpan lhs, AFTimeSpan rhs) { return lhs.CompareTo(rhs) >= 0; }

		#endregion
	
		#region internal
		/// <summary>
		/// Applies the interval to a time, converting it to UTC first with this span's time zone.
		/// Years, months and days go on as calendar units, then are corrected for any
		/// daylight-saving change so the local wall-clock time stays the same. The clock part is
		/// then added as elapsed UTC time, so across a DST change 1 day and 24 hours give different
		/// results.
		/// </summary>
		internal DateTime AddDateTime(DateTime dateTime)
		{
			if (dateTime.Kind != DateTimeKind.Utc)
				dateTime = AFTime.LocalTimeToUtcTime(dateTime, TimeZone, false);
			DateTime origDateTime = dateTime;
			bool calendarPartAdded = false;
			if (_years != 0 )
			{
				dateTime = dateTime.AddYears(_years);
				calendarPartAdded = true;
			}
			if (_months != 0 )
			{
				if (!TryAdjustDateBoundaries(ref dateTime, _months))
					dateTime = dateTime.AddMonths(_months);
				calendarPartAdded = true;
			}
			if (_days != 0 )
			{
				dateTime = dateTime.AddDays(_days);
				calendarPartAdded = true;
			}
			// If DST state differs between start and result, the offset is corrected. Leaving DST
			// adds Delta and entering DST subtracts it, so the local clock hour is kept. Example:
			// +1 day across the start of a 1-hour DST shift would land one local hour later
			// without the subtraction.
			if (calendarPartAdded)
			{
				bool origIsDST = TimeZone.IsDaylightSavingTime(DateTime.SpecifyKind(TimeZone.ToLocalTime(origDateTime), DateTimeKind.Unspecified));
				// When the result falls in the repeated local hour, the correction sign is chosen
				// differently from the ordinary case. A result equal to the start is left
				// unchanged.
				if (TimeZone.IsAmbiguousTime(DateTime.SpecifyKind(TimeZone.ToLocalTime(dateTime), DateTimeKind.Unspecified)))
				{
					if (dateTime.Ticks != origDateTime.Ticks)
					{
						// If we just move years, dateTime is not Unspecified, so when we convert it, it won't unambiguously convert. 
						// In that case, we have to adjust to make sure we are making the correct time transition over DST.
						if (origIsDST != TimeZone.IsDaylightSavingTime(DateTime.SpecifyKind(TimeZone.ToLocalTime(dateTime), DateTimeKind.Unspecified)))
							dateTime = dateTime.Add(TimeZone.GetDaylightChanges(dateTime.Year).Delta);
						else
							dateTime = dateTime.Add(TimeZone.GetDaylightChanges(dateTime.Year).Delta.Negate());
					}
				}
				else if (origIsDST != TimeZone.IsDaylightSavingTime(DateTime.SpecifyKind(TimeZone.ToLocalTime(dateTime), DateTimeKind.Unspecified)))
				{
					// If we just move years, dateTime is not Unspecified, so when we convert it, it won't unambiguously convert. 
					// In that case, we have to adjust to make sure we are making the correct time transition over DST.
					if (origIsDST)
						dateTime = dateTime.Add(TimeZone.GetDaylightChanges(dateTime.Year).Delta);
					else
						dateTime = dateTime.Add(TimeZone.GetDaylightChanges(dateTime.Year).Delta.Negate());
				}
			}
			if (_timeSpan != TimeSpan.Zero)
			{
				if (dateTime.Kind != DateTimeKind.Utc)
					dateTime = AFTime.LocalTimeToUtcTime(dateTime, TimeZone, false);
				dateTime = dateTime.Add(_timeSpan);
			}
			return dateTime;
		}
		/// <summary>
		/// Adds months to a UTC time so that the result keeps the local end of month or the local
		/// day number. Returns true when the month change was applied here, so the caller must not
		/// call AddMonths again.
		/// </summary>
		private bool TryAdjustDateBoundaries(ref DateTime dateTime, int monthchange)
		{
			if (dateTime.Day >= 27)
			{
				DateTime localTime = TimeZone.ToLocalTime(dateTime);
				// UTC is late in the month but the local day is the 1st, so the zone is ahead of
				// UTC. The result is pushed to the UTC end of the target month. Example in UTC+2:
				// UTC Feb 28 23:00 (local Mar 1) plus one month gives Mar 28, then +3 days gives
				// Mar 31 23:00, which is local Apr 1.
				if (localTime.Day == 1) // that means original time was end of previous  month.
				{
					dateTime = dateTime.AddMonths(monthchange);
					int diff = GetEndOfMonth(dateTime.Year, dateTime.Month) - dateTime.Day;
					if (diff > 0)
						dateTime = dateTime.AddDays(diff);
					return true;
				}
				// Ugly case: dateTime is 28-31, add/subtract between 28-31, but one of the day: 28-31 is month's last day, and result will be month's last day as well.
				// Example: 2013-01-28Z, add a month is 2013-02-28Z, which is month's last day.
				int day = dateTime.Day;
				// in case we cross time zone border (ie. timezone changes really fast in some location which allow time crosses date boundaries), day adjustment.
				int offsetDaysCapAdjustment = OffsetInducedMonthCapAdjustment(dateTime, localTime);
				dateTime = dateTime.AddMonths(monthchange);
				// A +1 means UTC is at the end of the month but the local day is not, so a UTC
				// result that was clamped moves forward a day. Example in UTC-5: UTC Jan 31 02:00
				// plus one month is Feb 28, moved to Mar 1 02:00, which is local Feb 28. A -1
				// means the reverse. Example in UTC+3: UTC Jan 30 22:00 (local Jan 31) gives Feb
				// 28, moved back to Feb 27 22:00, which is local Feb 28.
				if (offsetDaysCapAdjustment > 0 && dateTime.Day < day)
					dateTime = dateTime.AddDays(offsetDaysCapAdjustment);
				else if (offsetDaysCapAdjustment < 0 && dateTime.Day == GetEndOfMonth(dateTime.Year, dateTime.Month))
					dateTime = dateTime.AddDays(offsetDaysCapAdjustment);
				return true;
			}
			if (dateTime.Day == 1)
			{
				// ugly case: dateTime is the begin of month, could be end of last month.
				DateTime localTime = TimeZone.ToLocalTime(dateTime);
				int offsetDaysCapAdjustment = OffsetInducedMonthCapAdjustment(dateTime, localTime);
				// The local time is the last day of the previous month, so the local day number is
				// kept. Example in UTC-5: local Feb 28 21:00, which is UTC Mar 1 02:00, plus one
				// month goes to Apr 1, then -3 days gives UTC Mar 29 02:00, which is local Mar 28.
				// January's previous month is December, hence 31.
				if (offsetDaysCapAdjustment < 0)
				{
					int month = dateTime.Month > 1 ? GetEndOfMonth(dateTime.Year, dateTime.Month - 1) : 31;
					dateTime = dateTime.AddMonths(monthchange);
					// dateTime point to the correct month
					int diff = (dateTime.Month > 1 ? month - GetEndOfMonth(dateTime.Year, dateTime.Month - 1) : month - 31); // month here is previous month's last day.
					if (diff < 0)
						dateTime = dateTime.AddDays(diff);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns -1 when only the local date is a month end, +1 when only the UTC date is a month
		/// end and the local day is after the 1st, and 0 otherwise.
		/// </summary>
		private static int OffsetInducedMonthCapAdjustment(DateTime dateTime, DateTime localdate)
		{
			if (IsEndOfMonth(localdate.Year, localdate.Month, localdate.Day))
			{
				if (!IsEndOfMonth(dateTime.Year, dateTime.Month, dateTime.Day))
					return -1;
			}
			else if (localdate.Day > 1 && IsEndOfMonth(dateTime.Year, dateTime.Month, dateTime.Day))
				return 1;
			return 0;
		}
		private static bool IsEndOfMonth(int year, int month, int day)
		{
			return GetEndOfMonth(year, month) == day;
		}
		private static int GetEndOfMonth(int year, int month)
		{
			switch (month)
			{
				case 2:
					return AFTimeSpan.IsLeapYear(year) ? 29 : 28;
				case 4:
				case 6:
				case 9:
				case 11:
					return 30;
				// Covers the 31-day months and any month number outside 1 to 12.
				default:
					return 31;
			}
		}
		/// <summary>
		/// Gregorian rule: 2000 is a leap year and 1900 is not.
		/// </summary>
		private static bool IsLeapYear(int ccyy)
		{
			return (ccyy % 4 == 0 && (ccyy % 100 != 0 || ccyy % 400 == 0));
		}
		/// <summary>
		/// Same steps as AddDateTime, but each unit is scaled by factor and applied once from the
		/// start time rather than chained. So month clamping happens only once: Jan 31 plus 1 month
		/// times 2 is Mar 31, while adding one month twice would give Mar 28.
		/// </summary>
		private DateTime MultiplyDateTime(DateTime dateTime, int factor)
		{
			if (dateTime.Kind != DateTimeKind.Utc)
				dateTime = AFTime.LocalTimeToUtcTime(dateTime, TimeZone, false);
			DateTime origDateTime = dateTime;
			bool calendarPartAdded = false;
			if (_years != 0 )
			{
				dateTime = dateTime.AddYears(_years * factor);
				calendarPartAdded = true;
			}
			if (_months != 0 )
			{
				if (!TryAdjustDateBoundaries(ref dateTime, _months * factor))
					dateTime = dateTime.AddMonths(_months * factor);
				calendarPartAdded = true;
			}
			if (_days != 0 )
			{
				dateTime = dateTime.AddDays(_days * factor);
				calendarPartAdded = true;
			}
			if (calendarPartAdded)
			{
				bool origIsDST = TimeZone.IsDaylightSavingTime(DateTime.SpecifyKind(TimeZone.ToLocalTime(origDateTime), DateTimeKind.Unspecified));
				if (TimeZone.IsAmbiguousTime(DateTime.SpecifyKind(TimeZone.ToLocalTime(dateTime), DateTimeKind.Unspecified)))
				{
					if (dateTime.Ticks != origDateTime.Ticks)
					{
						// If we just move years, dateTime is not Unspecified, so when we convert it, it won't unambiguously convert. 
						// In that case, we have to adjust to make sure we are making the correct time transition over DST.
						if (origIsDST != TimeZone.IsDaylightSavingTime(DateTime.SpecifyKind(TimeZone.ToLocalTime(dateTime), DateTimeKind.Unspecified)))
							dateTime = dateTime.Add(TimeZone.GetDaylightChanges(dateTime.Year).Delta);
						else
							dateTime = dateTime.Add(TimeZone.GetDaylightChanges(dateTime.Year).Delta.Negate());
					}
				}
				else if (origIsDST != TimeZone.IsDaylightSavingTime(DateTime.SpecifyKind(TimeZone.ToLocalTime(dateTime), DateTimeKind.Unspecified)))
				{
					// If we just move years, dateTime is not Unspecified, so when we convert it, it won't unambiguously convert. 
					// In that case, we have to adjust to make sure we are making the correct time transition over DST.
					if (origIsDST)
						dateTime = dateTime.Add(TimeZone.GetDaylightChanges(dateTime.Year).Delta);
					else
						dateTime = dateTime.Add(TimeZone.GetDaylightChanges(dateTime.Year).Delta.Negate());
				}
			}
			if (_timeSpan != TimeSpan.Zero)
			{
				if (dateTime.Kind != DateTimeKind.Utc)
					dateTime = AFTime.LocalTimeToUtcTime(dateTime, TimeZone, false);
				dateTime = dateTime.AddTicks(_timeSpan.Ticks * factor);
			}
			return dateTime;
		}
		/// <summary>
		/// These mutate this instance and are used on local values while parsing. Clear keeps the
		/// time zone.
		/// </summary>
		private void AddTimeSpan(AFTimeSpan span)
		{
			_years += span._years;
			_months += span._months;
			_days += span._days;
			_timeSpan = _timeSpan.Add(span._timeSpan);
		}
		private void SubtractTimeSpan(AFTimeSpan span)
		{
			_years -= span._years;
			_months -= span._months;
			_days -= span._days;
			_timeSpan = _timeSpan.Subtract(span._timeSpan);
		}
		private void Clear()
		{
			_years = 0;
			_months = 0;
			_days = 0;
			_timeSpan = TimeSpan.Zero;
		}
		private static AFTimeRange CreateTimeRange(AFTime startTime, AFTime endTime)
		{
			if (startTime <= endTime)
				return new AFTimeRange(startTime, endTime);
			return new AFTimeRange(endTime, startTime);
		}
		/// <summary>
		/// The counter lags one step behind. The first call only records a length. Each later call
		/// counts the previous interval and, when the length changes, emits the run ending at
		/// lastTime and starts a new one there. The caller emits the last open run.
		/// </summary>
		private static void AddTimeIntervalDefinition(bool reverseOrder, List<AFTimeIntervalDefinition> list, AFTimeSpan span, AFTime startTime, int factor, ref TimeSpan lastInterval, ref AFTime time, ref AFTime intervalStartTime, ref int numberOfIntervals)
		{
            AFTime lastTime = time;
            time = (AFTime)span.MultiplyDateTime((DateTime)startTime, factor);
			TimeSpan currentInterval = lastTime - time;
			if (lastInterval != TimeSpan.Zero)
			{
				numberOfIntervals++;
				if (lastInterval != currentInterval)
				{
					AFTimeIntervalDefinition def = new AFTimeIntervalDefinition(CreateTimeRange(intervalStartTime, lastTime), numberOfIntervals);
					if (reverseOrder)
						list.Insert(0, def);
					else
						list.Add(def);
					intervalStartTime = lastTime;
					numberOfIntervals = 0;
				}
			}
			lastInterval = currentInterval;
		}
		#endregion

		#region internal
		internal static void SplitDateTimeInterval(string input, IFormatProvider provider, NumberFormatInfo numberFormat, AFTimeZone timeZone, out string dateTimeString, out AFTimeSpan intervalSpan)
		{
			// The split does not set a time zone, so it is assigned afterwards.
			SplitDateTimeInterval(input, provider, numberFormat, out dateTimeString, out intervalSpan);
			intervalSpan.TimeZone = timeZone;
		}
		/// <summary>
		/// Splits a time expression into the leading date-time text and trailing interval terms.
		/// The scan runs from the end backwards, so digits and letters go in at the front of the
		/// buffer to keep reading order. Unsigned terms collect in tsp. When the sign before them
		/// is reached, the whole group is added to or subtracted from intervalSpan, and the
		/// date-time text ends at that sign. An unknown name (Done) or a misplaced character stops
		/// the scan. If no term was completed, the whole input is the date-time text and the span
		/// is Zero.
		/// </summary>
		internal static void SplitDateTimeInterval(string input, IFormatProvider provider, NumberFormatInfo numberFormat, out string dateTimeString, out AFTimeSpan intervalSpan)
		{
			// We parse in reverse.

			if (string.IsNullOrEmpty(input))
			{
				dateTimeString = null;
				intervalSpan = AFTimeSpan.Zero;
				return;
			}

			// trim beginning whitespace
			input = input.TrimStart();

			// See if it starts with single quotes or double quotes.  If so, we know everything is in the string up until the closing of that same quote.
			if (input.Length > 0 && (input[0] == '"' || input[0] == '\''))
			{
				int nextQuote = input.IndexOf(input[0], 1);
				if (nextQuote >= 0)
				{
					intervalSpan = AFTimeSpan.Parse(input.Substring(nextQuote + 1), provider);
					dateTimeString = input.Substring(1, nextQuote - 1);
					return;
				}
				// otherwise no closing quote, so fall through and attempt to parse.
			}
			
			intervalSpan = new AFTimeSpan();
			AFTimeSpan tsp = new AFTimeSpan();
			bool needsNonWhitespace = false;
			bool needIntervalNumber = true;
			bool needNameCategory = false;
			bool needIntervalName = true;
			bool needInterval = false;
			ParseTokenType currentToken = ParseTokenType.Unknown;

			StringBuilder buffer = new StringBuilder();

			int startOfInterval = -1;
			int endOfDTString = -1;

			int location = input.Length - 1;
			while (location >= 0)
			{
				char token = input[location];
				if (Char.IsWhiteSpace(token))
				{
					// A space after digits (in reverse order) means later digits belong to another
					// token. A space inside a name likewise ends the name. So 1 2h and h r are not
					// read as one number or one name.
					needIntervalNumber = !needsNonWhitespace;
					needIntervalName = !needNameCategory;
					location--;
					continue;
				}

				needsNonWhitespace = false;
				needNameCategory = false;

				if (needInterval)
				{
					string separator;
					if (AFSupport.MultiCharsReverseCompare(token, input, ref location, out separator, numberFormat.PositiveSign))
					{
						if (!intervalSpan.AddParsedInterval(true, currentToken, BufferToDouble(buffer, provider)))
							break;
						intervalSpan.AddTimeSpan(tsp);
						tsp.Clear();
						startOfInterval = location;
						endOfDTString = location + 1;
						needInterval = false;
						needIntervalNumber = false;
						needIntervalName = true;
						buffer.Length = 0;
					}
					else if (AFSupport.MultiCharsReverseCompare(token, input, ref location, out separator, numberFormat.NegativeSign))
					{
						if (!intervalSpan.AddParsedInterval(false, currentToken, BufferToDouble(buffer, provider)))
							break;
						intervalSpan.SubtractTimeSpan(tsp);
						tsp.Clear();
						startOfInterval = location;
						endOfDTString = location + 1;
						needInterval = false;
						needIntervalNumber = false;
						needIntervalName = true;
						buffer.Length = 0;
					}
					else if (AFSupport.MultiCharsReverseCompare(token, input, ref location, out separator, numberFormat.NumberDecimalSeparator))
					{
						buffer.Insert(0, separator);
					}
					else if (Char.IsDigit(token))
					{
						if (!needIntervalNumber)
							break;
						needsNonWhitespace = true;
						buffer.Insert(0, token);
						location--;
					}
					else
					{
						// The location is not decremented here, so the character is looked at
						// again as the end of the name. The startOfInterval check ends the scan
						// rather than looping on the same character forever.
						if (startOfInterval == location || !tsp.AddParsedInterval(true, currentToken, BufferToDouble(buffer, provider)))
							break; // do not change location so that next parse it recognizes the token.
						startOfInterval = location;
						needInterval = false;
						needIntervalNumber = false;
						needIntervalName = true;
						buffer.Length = 0;
					}
				}
				else if (Char.IsLetter(token))
				{
					if (!needIntervalName)
						break;
					needNameCategory = true;
					buffer.Insert(0, token);
					location--;
				}
				else
				{
					if (startOfInterval == location)
						break;
					currentToken = GetIntervalType(buffer.ToString(), provider);
					if (currentToken == ParseTokenType.Done)
						break;
					startOfInterval = location;
					needInterval = true;
					needIntervalNumber = true;
					needIntervalName = false;
					buffer.Length = 0;
				}
			}
			if (startOfInterval >= 0 && endOfDTString >= 0)
				dateTimeString = input.Substring(0, endOfDTString).TrimEnd();
			else
			{
				dateTimeString = input;
				intervalSpan = AFTimeSpan.Zero;
			}
		}
		#endregion

		#region internal
		private static bool TryParseImpl(string input, int startlocation, IFormatProvider provider, bool throwErrors, out AFTimeSpan result)
		{
			NumberFormatInfo numberFormat;
			DateTimeFormatInfo dateTimeFormat;
			AFTimeResourceManager.GetFormatInfo(provider, out numberFormat, out dateTimeFormat);
			return TryParseImpl(input, startlocation, provider, numberFormat, dateTimeFormat, throwErrors, out result);
		}
		internal static bool TryParseImpl(string input, int startlocation, IFormatProvider provider, NumberFormatInfo numberFormat, DateTimeFormatInfo dateTimeFormat, bool throwErrors, AFTimeZone timeZone, out AFTimeSpan result)
		{
			bool rtrn = TryParseImpl(input, startlocation, provider, numberFormat, dateTimeFormat, throwErrors, out result);
			result.TimeZone = timeZone;
			return rtrn;
		}
		/// <summary>
		/// Parses two forms, which cannot be mixed. Named terms such as 3 hours 20 minutes are one
		/// form. The other is a separator form built on the culture's time separator, running
		/// hours, minutes, seconds, then a decimal part for milliseconds. A bare number with no
		/// name or separator counts as hours. Once a named term is read, the state stays Interval,
		/// so a later separator or trailing bare number is a format error. Any exception raised
		/// while converting is either rethrown or turned into false with a Zero result, following
		/// throwErrors.
		/// </summary>
		internal static bool TryParseImpl(string input, int startlocation, IFormatProvider provider, NumberFormatInfo numberFormat, DateTimeFormatInfo dateTimeFormat, bool throwErrors, out AFTimeSpan result)
		{
			CultureInfo culture = AFTimeResourceManager.DetermineCulture(provider) ?? CultureInfo.InvariantCulture;
			string timeSep = AFTimeSpan.GetTimeSeparator(dateTimeFormat);

			result = new AFTimeSpan();
			try
			{
				bool validLastToken = false;
				bool validLastNonWhitespace = true;
				bool validLastLetter = false;
				bool validLastIntervalName = true;
				bool validLastNumber = true;
				bool validLastTimeDesignator = false;
				// A sign applies to every following term until another sign appears. So -1 hour 30
				// minutes parses as -90 minutes, not -30 minutes.
				bool isPositive = true;
				ParseTokenType currentTokenType = ParseTokenType.Unknown;
				StringBuilder buffer = new StringBuilder();
				double intervalValue = 0;
				int lastTokenLocation = -1;
				int i = startlocation;
				while (i < input.Length)
				{
					char c = input[i];
					if (Char.IsWhiteSpace(c))
					{
						validLastNumber = !validLastToken;
						validLastNonWhitespace = !validLastLetter;
						i++;
						continue;
					}
					if (currentTokenType == ParseTokenType.Done) // this should be the end of the string, and now we see something.
						return FormatError(input, c, throwErrors, out result);
					validLastToken = false;
					validLastLetter = false;
					if (validLastIntervalName)
					{
						string cs;
						if ((currentTokenType == ParseTokenType.Interval || currentTokenType == ParseTokenType.Unknown)
							&& AFSupport.MultiCharsCompare(c, input, ref i, out cs, numberFormat.PositiveSign))
						{
							if (buffer.Length != 0 || validLastTimeDesignator)
								return FormatError(input, cs, throwErrors, out result);
							isPositive = true;
							validLastTimeDesignator = true;
							validLastNumber = true;
							validLastNonWhitespace = false;
						}
						else if ((currentTokenType == ParseTokenType.Interval || currentTokenType == ParseTokenType.Unknown)
							&& AFSupport.MultiCharsCompare(c, input, ref i, out cs, numberFormat.NegativeSign))
						{
							if (buffer.Length != 0 || validLastTimeDesignator)
								return FormatError(input, cs, throwErrors, out result);
							isPositive = false;
							validLastTimeDesignator = true;
							validLastNumber = true;
							validLastNonWhitespace = false;
						}
						else if (AFSupport.MultiCharsCompare(c, input, ref i, out cs, numberFormat.NumberDecimalSeparator))
						{
							if (currentTokenType == ParseTokenType.Unknown)
								currentTokenType = ParseTokenType.Interval;
							switch (currentTokenType)
							{
								// Before any separator, a decimal separator belongs to the number,
								// as in 1.5 hours. After two separators it ends the seconds and
								// starts milliseconds. In any other state it is a format error.
								case ParseTokenType.Interval:
									// fall through.
								case ParseTokenType.Second: // this is a double value, i.e. 3.4 seconds
									if (currentTokenType == ParseTokenType.Interval)
									{
										buffer.Append(cs);
										break;
									}
									validLastTimeDesignator = true;
									currentTokenType = result.AddParsedToken(isPositive, buffer, currentTokenType, provider, numberFormat);
									buffer.Length = 0;
									break;
								default:
									return FormatError(input, cs, throwErrors, out result);
							}
						}
						else if ((currentTokenType != ParseTokenType.Interval && AFSupport.MultiCharsCompare(c, input, ref i, out cs, timeSep)))
						{
							if (currentTokenType == ParseTokenType.Second)
								return FormatError(input, cs, throwErrors, out result);
							validLastTimeDesignator = true;
							validLastNumber = true;
							validLastNonWhitespace = false;
							currentTokenType = result.AddParsedToken(isPositive, buffer, currentTokenType, provider, numberFormat);
							buffer.Length = 0;
						}
						else if (Char.IsDigit(c))
						{
							if (!validLastNumber)
								return FormatError(input, c, throwErrors, out result);
							validLastToken = true;
							buffer.Append(c);
							i++;
						}
						else
						{
							// A character that is neither a number nor a separator starts the interval name; 
							// the same location is parsed again as part of that name.
							if (lastTokenLocation == i || buffer.Length == 0)
								return FormatError(input, c, throwErrors, out result);
							intervalValue = BufferToDouble(buffer, provider);
							currentTokenType = ParseTokenType.Interval;
							
							buffer.Length = 0;
							validLastIntervalName = false;
							validLastNumber = false;
							validLastNonWhitespace = true;
							lastTokenLocation = i;
						}
					}
					else if (currentTokenType == ParseTokenType.Interval)
					{
						if (Char.IsLetter(c))
						{
							if (!validLastNonWhitespace)
								return FormatError(input, c, throwErrors, out result);
							validLastLetter = true;
							validLastTimeDesignator = false;
							buffer.Append(c);
							i++;
							continue;
						}

						if (lastTokenLocation == i || buffer.Length == 0)
							return FormatError(input, c, throwErrors, out result);
						if (!result.AddParsedInterval(isPositive, buffer.ToString(), intervalValue, provider))
							return FormatError(input, buffer.ToString(), throwErrors, out result);
						buffer.Length = 0;
						validLastIntervalName = true;
						validLastNumber = true;
						validLastNonWhitespace = false;
						lastTokenLocation = i;
						intervalValue = 0;
					}
					else
						return FormatError(input, c, throwErrors, out result);
				}
				// The final term still has to be closed. A pending separator-form part is added,
				// and a pending value and name is added as a named term. If a number was read
				// after a named term but has no name of its own, that is an error.
				if (currentTokenType != ParseTokenType.Interval)
					result.AddParsedToken(isPositive, buffer, currentTokenType, provider, numberFormat);
				else if (!validLastIntervalName)
				{
					if (!result.AddParsedInterval(isPositive, buffer.ToString(), intervalValue, provider))
						return FormatError(input, buffer.ToString(), throwErrors, out result);
				}
				else if (currentTokenType == ParseTokenType.Interval)
					return FormatError(input, buffer.ToString(), throwErrors, out result);
			}
			catch (Exception)
			{
				if (throwErrors)
					throw;
				result = AFTimeSpan.Zero;
				return false;
			}
			return true;
		}
		internal static string GetTimeSeparator(DateTimeFormatInfo format)
		{
			return format.TimeSeparator;
		}
		private static bool FormatError(string input, char token, bool throwErrors, out AFTimeSpan result)
		{
			if (throwErrors)
				throw new FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_INTERVAL_FORMAT, token, input));
			result = AFTimeSpan.Zero;
			return false;
		}
		private static bool FormatError(string input, string token, bool throwErrors, out AFTimeSpan result)
		{
			if (throwErrors)
				throw new FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_INTERVAL_FORMAT, token, input));
			result = AFTimeSpan.Zero;
			return false;
		}
		/// <summary>
		/// Adds one part of the separator form and returns which part comes next: Hour, then
		/// Minute, then Second, then Millisecond, then Done. An empty part, as in a doubled
		/// separator, adds nothing but still moves to the next part.
		/// </summary>
		private ParseTokenType AddParsedToken(bool addToken, StringBuilder buffer, ParseTokenType tokenType, IFormatProvider provider, NumberFormatInfo numberFormat)
		{
			if (buffer.Length > 0)
			{
				// In the separator form the digits after the decimal separator are milliseconds.
				// They are padded to three digits, then a decimal point goes after the third. So
				// .5 gives 500 ms, .05 gives 50 ms, and .1234 gives 123.4 ms.
				if (tokenType == ParseTokenType.Millisecond)
				{
					// need to parse any decimal portion as well.
					while (buffer.Length < 3)
						buffer.Append("0");
					buffer.Insert(3, numberFormat.NumberDecimalSeparator);
					double val = BufferToDouble(buffer, provider);
					if (!addToken)
						val = -val;
					_timeSpan = _timeSpan.Add(TimeSpan.FromTicks(Convert.ToInt64(val * TICKS_IN_MILLISECOND)));
					tokenType = ParseTokenType.Done;
				}	
				else
				{
					int val = BufferToInt(buffer, provider);
					if (!addToken)
						val = -val;
					switch (tokenType)
					{
						case ParseTokenType.Unknown: // = Hour  -- hours are default
						case ParseTokenType.Hour:
						default:
							_timeSpan = _timeSpan.Add(TimeSpan.FromHours(val));
							tokenType = ParseTokenType.Minute;
							break;
						case ParseTokenType.Minute:
							_timeSpan = _timeSpan.Add(TimeSpan.FromMinutes(val));
							tokenType = ParseTokenType.Second;
							break;
						case ParseTokenType.Second:
							_timeSpan = _timeSpan.Add(TimeSpan.FromSeconds(val));
							tokenType = ParseTokenType.Millisecond;
							break;
					}
				}
			}
			else
			{
				// buffer.Length == 0, nothing is added to the timeSpan
				switch (tokenType)
				{
					case ParseTokenType.Minute:
						tokenType = ParseTokenType.Second;
						break;
					case ParseTokenType.Second:
						tokenType = ParseTokenType.Millisecond;
						break;
					case ParseTokenType.Millisecond:
						tokenType = ParseTokenType.Done;
						break; // token done.
					default:
						tokenType = ParseTokenType.Minute;
						break;
				}
			}
			return tokenType;
		}
		private bool AddParsedInterval(bool addInterval, string intervalName, double intervalValue, IFormatProvider provider)
		{
			return AddParsedInterval(addInterval, GetIntervalType(intervalName, provider), intervalValue);
		}
		/// <summary>
		/// Years, months, weeks and days must be whole numbers. A fractional value is still rounded
		/// into the field by Convert.ToInt32, but false is returned so callers treat it as a
		/// failure. A week adds 7 days, and YearDay and WeekDay count as plain days. Clock units
		/// keep fractions down to the tick.
		/// </summary>
		private bool AddParsedInterval(bool addInterval, ParseTokenType tokenType, double intervalValue)
		{
			if (!addInterval)
				intervalValue = -intervalValue;
            var actionSucceeded = true;

			switch (tokenType)
			{
				case ParseTokenType.Year:
					actionSucceeded = (intervalValue - Math.Truncate(intervalValue)) == 0;
					_years += Convert.ToInt32(intervalValue);
					break;
				case ParseTokenType.Month:
					actionSucceeded = (intervalValue - Math.Truncate(intervalValue)) == 0;
					_months += Convert.ToInt32(intervalValue);
					break;
				case ParseTokenType.Week:
					// This parse type only allows for non-decimal values
					actionSucceeded = (intervalValue - Math.Truncate(intervalValue)) == 0;
					_days += Convert.ToInt32(intervalValue * DAYS_IN_WEEK);
					break;
				case ParseTokenType.YearDay:
				case ParseTokenType.WeekDay:
					// fall through
				case ParseTokenType.Day:
					actionSucceeded = (intervalValue - Math.Truncate(intervalValue)) == 0;
					_days += Convert.ToInt32(intervalValue);
					break;
				case ParseTokenType.Hour:
					_timeSpan = _timeSpan.Add(TimeSpan.FromTicks(Convert.ToInt64(intervalValue * TICKS_IN_HOUR)));
					break;
				case ParseTokenType.Minute:
					_timeSpan = _timeSpan.Add(TimeSpan.FromTicks(Convert.ToInt64(intervalValue * TICKS_IN_MINUTE)));
					break;
				case ParseTokenType.Second:
					_timeSpan = _timeSpan.Add(TimeSpan.FromTicks(Convert.ToInt64(intervalValue * TICKS_IN_SECOND)));
					break;
				case ParseTokenType.Millisecond:
					_timeSpan = _timeSpan.Add(TimeSpan.FromTicks(Convert.ToInt64(intervalValue * TICKS_IN_MILLISECOND)));
					break;
				default:
					actionSucceeded = false;
					break;
			}
			return actionSucceeded;
		}
		private struct AFIntervalTypeInfo
		{
			public ParseTokenType TokenType;
			public string ShortIntervalName;
			public string LongIntervalName;
			public string PluralIntervalName;
			public AFIntervalTypeInfo(AFTimeResourceManager resourceManager, ParseTokenType tokenType, string resourceShortName, string resourceLongName, string resourcePluralName)
			{
				TokenType = tokenType;
				ShortIntervalName = resourceManager.GetString(resourceShortName);
				LongIntervalName = resourceManager.GetString(resourceLongName);
				PluralIntervalName = resourceManager.GetString(resourcePluralName);
			}
		}
		private static List<AFIntervalTypeInfo> GetIntervalTypeInfoList(IFormatProvider provider)
		{
			CultureInfo culture = AFTimeResourceManager.DetermineCulture(provider);
			int cultureID = AFTimeResourceManager.DetermineCultureID(culture);
			List<AFIntervalTypeInfo> returnVal;
			// The interval names for each culture are built once and shared between threads, so
			// the static dictionary is only read or filled under this lock. Callers must not
			// change the returned list.
			lock (_intervalTypeInfoDict)
			{
				if (!_intervalTypeInfoDict.TryGetValue(cultureID, out returnVal))
				{
					AFTimeResourceManager resourceManager = AFTimeResourceManager.GetResourceManager(culture);
					returnVal = new List<AFIntervalTypeInfo>();
					// Names are matched in this order and the first match wins, so if two types
					// share a name in a culture, the earlier entry takes it.
					returnVal.Add(new AFIntervalTypeInfo(resourceManager, ParseTokenType.Millisecond, "INTERVAL_MILLISECOND_SHORTNAME", "INTERVAL_MILLISECOND_NAME", "INTERVAL_MILLISECOND_PLURALNAME"));
					returnVal.Add(new AFIntervalTypeInfo(resourceManager, ParseTokenType.Second, "INTERVAL_SECOND_SHORTNAME", "INTERVAL_SECOND_NAME", "INTERVAL_SECOND_PLURALNAME"));
					returnVal.Add(new AFIntervalTypeInfo(resourceManager, ParseTokenType.Minute, "INTERVAL_MINUTE_SHORTNAME", "INTERVAL_MINUTE_NAME", "INTERVAL_MINUTE_PLURALNAME"));
					returnVal.Add(new AFIntervalTypeInfo(resourceManager, ParseTokenType.Hour, "INTERVAL_HOUR_SHORTNAME", "INTERVAL_HOUR_NAME", "INTERVAL_HOUR_PLURALNAME"));
					returnVal.Add(new AFIntervalTypeInfo(resourceManager, ParseTokenType.Day, "INTERVAL_DAY_SHORTNAME", "INTERVAL_DAY_NAME", "INTERVAL_DAY_PLURALNAME"));
					returnVal.Add(new AFIntervalTypeInfo(resourceManager, ParseTokenType.Month, "INTERVAL_MONTH_SHORTNAME", "INTERVAL_MONTH_NAME", "INTERVAL_MONTH_PLURALNAME"));
					returnVal.Add(new AFIntervalTypeInfo(resourceManager, ParseTokenType.Year, "INTERVAL_YEAR_SHORTNAME", "INTERVAL_YEAR_NAME", "INTERVAL_YEAR_PLURALNAME"));
					returnVal.Add(new AFIntervalTypeInfo(resourceManager, ParseTokenType.Week, "INTERVAL_WEEK_SHORTNAME", "INTERVAL_WEEK_NAME", "INTERVAL_WEEK_PLURALNAME"));
					returnVal.Add(new AFIntervalTypeInfo(resourceManager, ParseTokenType.WeekDay, "INTERVAL_WEEKDAY_SHORTNAME", "INTERVAL_WEEKDAY_NAME", "INTERVAL_WEEKDAY_PLURALNAME"));
					returnVal.Add(new AFIntervalTypeInfo(resourceManager, ParseTokenType.YearDay, "INTERVAL_YEARDAY_SHORTNAME", "INTERVAL_YEARDAY_NAME", "INTERVAL_YEARDAY_PLURALNAME"));
					_intervalTypeInfoDict.Add(cultureID, returnVal);
				}
			}
			return returnVal;
		}
		/// <summary>
		/// Converts an invariant interval name to the provider's short or long name. Returns null
		/// if either lookup fails.
		/// </summary>
		internal static string GetNameImpl(string invariantName, IFormatProvider provider, bool longName)
		{
			AFIntervalTypeInfo invariantTypeInfo = GetIntervalTypeInfo(invariantName, CultureInfo.InvariantCulture);
			if (invariantTypeInfo.TokenType != ParseTokenType.Unknown)
			{
				AFIntervalTypeInfo tokenTypeInfo = GetIntervalTypeInfo(invariantTypeInfo, provider);
				if (tokenTypeInfo.TokenType != ParseTokenType.Unknown)
				{
					return longName ? tokenTypeInfo.LongIntervalName : tokenTypeInfo.ShortIntervalName;
				}
			}
			return null;
		}
		private static AFIntervalTypeInfo GetIntervalTypeInfo(AFIntervalTypeInfo invariantTypeInfo, IFormatProvider provider)
		{
			List<AFIntervalTypeInfo> list = GetIntervalTypeInfoList(provider);
			foreach(AFIntervalTypeInfo entry in list)
			{
				if (invariantTypeInfo.TokenType == entry.TokenType)
				{
					// found localized token type.
					return entry;
				}
			}
			// not found.
			return new AFIntervalTypeInfo();
		}
		/// <summary>
		/// Matches a short, long or plural name ignoring case. A default AFIntervalTypeInfo, whose
		/// TokenType is Unknown, means not found.
		/// </summary>
		private static AFIntervalTypeInfo GetIntervalTypeInfo(string intervalName, IFormatProvider provider)
		{
			if (!string.IsNullOrEmpty(intervalName))
			{
				List<AFIntervalTypeInfo> list = GetIntervalTypeInfoList(provider);
				foreach(AFIntervalTypeInfo entry in list)
				{
					if (string.Equals(intervalName, entry.ShortIntervalName, StringComparison.OrdinalIgnoreCase) ||
						string.Equals(intervalName, entry.LongIntervalName, StringComparison.OrdinalIgnoreCase) ||
						string.Equals(intervalName, entry.PluralIntervalName, StringComparison.OrdinalIgnoreCase))
					{
						// found localized token type.
						return entry;
					}
				}
			}
			// not found.
			return new AFIntervalTypeInfo();
		}
		/// <summary>
		/// An unknown name becomes Done, which callers treat as the end of the interval text.
		/// </summary>
		private static ParseTokenType GetIntervalType(string intervalName, IFormatProvider provider)
		{
			AFIntervalTypeInfo typeInfo = GetIntervalTypeInfo(intervalName, provider);
			if (typeInfo.TokenType != ParseTokenType.Unknown)
				return typeInfo.TokenType;
			return ParseTokenType.Done;
		}
		private static int BufferToInt(StringBuilder buffer, IFormatProvider provider)
		{
			// With no provider, the invariant culture is used. An empty buffer counts as 0.
			if (buffer.Length > 0)
				return Convert.ToInt32(buffer.ToString(), provider ?? CultureInfo.InvariantCulture); // default is invariant culture.
			return 0;
		}
		private static double BufferToDouble(StringBuilder buffer, IFormatProvider provider)
		{
			if (buffer.Length > 0)
				return Convert.ToDouble(buffer.ToString(), provider ?? CultureInfo.InvariantCulture); // default is invariant culture.
			return 0;
		}
		
		private static Dictionary<int, List<AFIntervalTypeInfo>> _intervalTypeInfoDict = new Dictionary<int, List<AFIntervalTypeInfo>>();
		private enum ParseTokenType
		{
			Unknown,
			Interval,
			YearDay,
			WeekDay,
			Year,
			Month,
			Week,
			Day,
			Hour,
			Minute,
			Second,
			Millisecond,
			Done
		}
		private enum ParseTimeDesignator
		{
			None,
			AM,
			PM
		}
		#endregion
	}
}
