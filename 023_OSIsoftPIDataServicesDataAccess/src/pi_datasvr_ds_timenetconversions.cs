/*
 * Converts between System.TimeZoneInfo and a serializable time zone record. The record is a base
 * bias plus standard and daylight transition dates, with biases in minutes of the opposite sign to
 * UTC offsets. CreateFromTimeNETZoneInfo fills the record from the adjustment rule covering the
 * current year. FindMatchingNETZoneInfo goes the other way: it tries display names first, then
 * either builds a custom zone or picks a system zone with the same bias and matching rules. Both
 * directions read the current year from the clock, so their results can change with the date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace OSIsoft.PIDataServices.DataAccess
{
    [Serializable]
    [DataContract]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct SystemTimeObsolete
    {
        [DataMember]
        public short Month;

        /// <summary>
        /// Holds the transition's week of the month rather than a calendar day, and all three
        /// fields being zero means no transition.
        /// </summary>
        [DataMember]
        public short Day;

        /// <summary>
        /// Whole hour only; minutes and seconds of the source transition time are dropped when it
        /// is filled.
        /// </summary>
        [DataMember]
        public short Hour;

        /// <summary>
        /// Compares all three fields by value, the same fields the hash below uses.
        /// </summary>
        public static bool operator ==(SystemTimeObsolete a, SystemTimeObsolete b)
        {
            return a.Month == b.Month && a.Day == b.Day && a.Hour == b.Hour;
        }

        public static bool operator !=(SystemTimeObsolete a, SystemTimeObsolete b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SystemTimeObsolete))
            {
                return false;
            }

            SystemTimeObsolete s2 = (SystemTimeObsolete)obj;

            return this.Month == s2.Month && this.Day == s2.Day && this.Hour == s2.Hour;
        }

        public override int GetHashCode()
        {
            // Example: Month 3, Day 2, Hour 2 gives ((3 * 24) + 2) * 31 + 2 = 2296.
            return ((this.Month * 24) + this.Day) * 31 + this.Hour;
        }
    }

    [Serializable]
    [DataContract]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TimeZoneInfoObsolete
    {
        /// <summary>
        /// Minutes to add to local time to get UTC, so a UTC+02:00 zone stores -120.
        /// </summary>
        [DataMember]
        public int Bias;

        [DataMember]
        public string DisplayName;

        [DataMember]
        public SystemTimeObsolete StandardDate;

        [DataMember]
        public int StandardBias;

        [DataMember]
        public SystemTimeObsolete DaylightDate;

        /// <summary>
        /// Extra minutes during daylight time in the same sign convention, so a one-hour shift
        /// stores -60; 0 means no daylight shift.
        /// </summary>
        [DataMember]
        public int DaylightBias;

        /// <summary>
        /// DisplayName is compared ordinally and case-sensitively here, unlike the case-insensitive
        /// name matching in FindMatchingNETZoneInfo.
        /// </summary>
        public static bool operator ==(TimeZoneInfoObsolete a, TimeZoneInfoObsolete b)
        {
            if (ReferenceEquals(a, null))
            {
                if (ReferenceEquals(b, null))
                {
                    return true;
                }

                return false;
            }

            if (ReferenceEquals(b, null))
            {
                return false;
            }

            return a.Bias == b.Bias &&
                String.Equals(a.DisplayName, b.DisplayName) &&
                a.StandardDate == b.StandardDate &&
                a.StandardBias == b.StandardBias &&
                a.DaylightDate == b.DaylightDate &&
                a.DaylightBias == b.DaylightBias;
        }

        public static bool operator !=(TimeZoneInfoObsolete a, TimeZoneInfoObsolete b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is TimeZoneInfoObsolete))
            {
                return false;
            }

            TimeZoneInfoObsolete tz2 = (TimeZoneInfoObsolete)obj;

            return this == tz2;
        }

        /// <summary>
        /// Hashes only DisplayName, so records equal under == always share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (DisplayName == null)
            {
                return 0;
            }
            else
            {
                return DisplayName.GetHashCode();
            }
        }

        /// <summary>
        /// A null zone, or one whose Id equals DataQuery.DataSourceTimeZone ignoring case, is
        /// replaced by the machine's local zone.
        /// </summary>
        public static TimeZoneInfoObsolete CreateFromTimeNETZoneInfo(System.TimeZoneInfo timeZone)
        {
            if (timeZone == null || StringComparer.OrdinalIgnoreCase.Equals(timeZone.Id, DataQuery.DataSourceTimeZone))
            {
                timeZone = TimeZoneInfo.Local;
            }

            TimeZoneInfoObsolete tzi = new TimeZoneInfoObsolete();

            // The offset is truncated to whole minutes and negated, so a UTC-05:00 zone gives Bias
            // 300.
            tzi.Bias = ((int)timeZone.BaseUtcOffset.TotalMinutes) * -1;

            tzi.DisplayName = timeZone.DisplayName;

            // The year is the local current year. A zone with no rule covering it keeps all-zero
            // transition dates and a DaylightBias of 0, and when several rules cover the year each
            // overwrites the previous.
            int thisYear = DateTime.Now.Year;

            foreach (System.TimeZoneInfo.AdjustmentRule rule in timeZone.GetAdjustmentRules())
            {
                // find the last rule in effect for this year
                if (rule.DateStart.Year <= thisYear && rule.DateEnd.Year >= thisYear)
                {
                    // Day holds the week of the month (5 = last), as FindMatchingNETZoneInfo reads
                    // it; a fixed date gives the week it falls in this year, or 5 in the last 7 days.
                    if (rule.DaylightTransitionEnd.IsFixedDateRule)
                        tzi.StandardDate.Day = (short)(rule.DaylightTransitionEnd.Day + 7 > DateTime.DaysInMonth(thisYear, rule.DaylightTransitionEnd.Month) ? 5 : (rule.DaylightTransitionEnd.Day + 6) / 7);
                    else  // floating rule
                        tzi.StandardDate.Day = (short)rule.DaylightTransitionEnd.Week;
                    // Daylight time ends at the standard transition, so the rule's end fills
                    // StandardDate. For a fixed date, the 10th of a 31-day month gives 17, which
                    // is not past 31, so the week is (10 + 6) / 7 = 2; the 25th gives 32 > 31 and
                    // so 5.
                    tzi.StandardDate.Hour = (short)rule.DaylightTransitionEnd.TimeOfDay.Hour;
                    tzi.StandardDate.Month = (short)rule.DaylightTransitionEnd.Month;
                    // Standard time adds no extra minutes, so StandardBias stays 0.
                    tzi.StandardBias = 0;


                    if (rule.DaylightTransitionStart.IsFixedDateRule)
                        tzi.DaylightDate.Day = (short)(rule.DaylightTransitionStart.Day + 7 > DateTime.DaysInMonth(thisYear, rule.DaylightTransitionStart.Month) ? 5 : (rule.DaylightTransitionStart.Day + 6) / 7);
                    else  // floating rule
                        tzi.DaylightDate.Day = (short)rule.DaylightTransitionStart.Week;
                    tzi.DaylightDate.Hour = (short)rule.DaylightTransitionStart.TimeOfDay.Hour;
                    tzi.DaylightDate.Month = (short)rule.DaylightTransitionStart.Month;
                    // A one-hour DaylightDelta gives DaylightBias -60.
                    tzi.DaylightBias = ((int)rule.DaylightDelta.TotalMinutes) * -1;
                }
            }

            return tzi;
        }

        /// <summary>
        /// A rule matches only when both transitions' week, hour and month equal the stored values
        /// and its daylight delta equals -DaylightBias. The rule's Week is read, so the callers
        /// below pass only rules whose end transition is floating.
        /// </summary>
        private bool MatchingRule(System.TimeZoneInfo.AdjustmentRule rule)
        {
            if (StandardDate.Day == (short)rule.DaylightTransitionEnd.Week &&
                StandardDate.Hour == (short)rule.DaylightTransitionEnd.TimeOfDay.Hour &&
                StandardDate.Month == (short)rule.DaylightTransitionEnd.Month &&
                DaylightDate.Day == (short)rule.DaylightTransitionStart.Week &&
                DaylightDate.Hour == (short)rule.DaylightTransitionStart.TimeOfDay.Hour &&
                DaylightDate.Month == (short)rule.DaylightTransitionStart.Month &&
                (-DaylightBias) == (int)rule.DaylightDelta.TotalMinutes)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Lookup order: a system zone whose display name equals the stored or "(UTC"-rewritten
        /// name; then the literal name "UTC"; then either a custom zone when
        /// matchDisplayNameOrCreate is true, or a search of system zones by bias and transition
        /// rules, with the local zone as the last fallback. It may also set DaylightBias to 0,
        /// changing this record.
        /// </summary>
        public System.TimeZoneInfo FindMatchingNETZoneInfo(bool matchDisplayNameOrCreate)
        {
            // Example: "(GMT+01:00) Paris" is also tried as "(UTC+01:00) Paris".
            string comparsionDisplayName = DisplayName;
            // check to see if the display name starts with GMT
            if (comparsionDisplayName.StartsWith("(GMT"))
            {
                comparsionDisplayName = "(UTC" + comparsionDisplayName.Remove(0, 4);
            }

            foreach (System.TimeZoneInfo timeZone in System.TimeZoneInfo.GetSystemTimeZones())
            {
                if (StringComparer.OrdinalIgnoreCase.Equals(timeZone.DisplayName, DisplayName) ||
                    StringComparer.OrdinalIgnoreCase.Equals(timeZone.DisplayName, comparsionDisplayName))
                {
                    return timeZone;
                }
            }
            // Checked after the system list, so a system zone whose display name is exactly "UTC"
            // is returned ahead of TimeZoneInfo.Utc.
            if (StringComparer.OrdinalIgnoreCase.Equals("UTC", DisplayName))
            {
                return TimeZoneInfo.Utc;
            }

            // A record with no transition dates is treated as having no daylight shift, whatever
            // DaylightBias held, and this writes to the instance.
            if ((DaylightDate.Day == 0) && (DaylightDate.Hour == 0) && (DaylightDate.Month == 0)
                && (StandardDate.Day == 0) && (StandardDate.Hour == 0) && (StandardDate.Month == 0))
                DaylightBias = 0;

            if (matchDisplayNameOrCreate)
            {
                System.TimeZoneInfo.AdjustmentRule[] transitionRules;
                // The custom zone built below has an offset of -Bias minutes and uses DisplayName,
                // with a fixed prefix, as its id and as all three of its names. It carries a
                // daylight rule only when DaylightBias is nonzero, and that rule's delta is
                // -DaylightBias minutes.
                if (DaylightBias == 0)
                {
                    // no need to specify transition rules if daylight bias is 0
                    transitionRules = null;
                }
                else
                {
                    transitionRules = new System.TimeZoneInfo.AdjustmentRule[1];
                    DateTime BeginDateU = DateTime.MinValue;
                    // The single rule spans all dates. The end date is DateTime.MaxValue with its
                    // time of day removed, which is midnight of the last day, because an
                    // adjustment rule's dates must carry no time of day.
                    DateTime EndDateU = System.DateTime.MaxValue + DateTime.MaxValue.TimeOfDay.Negate();
                    // Both transitions are rebuilt as floating rules on Sunday with Day read as
                    // the week, as CreateFromTimeNETZoneInfo stores it for fixed and floating
                    // source rules.
                    transitionRules[0] = TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(BeginDateU, EndDateU,
                        -TimeSpan.FromMinutes(DaylightBias),
                        System.TimeZoneInfo.TransitionTime.CreateFloatingDateRule(
                            (DateTime.MinValue + TimeSpan.FromHours(DaylightDate.Hour)),
                            DaylightDate.Month,
                            DaylightDate.Day, System.DayOfWeek.Sunday),
                        System.TimeZoneInfo.TransitionTime.CreateFloatingDateRule(
                            (DateTime.MinValue + TimeSpan.FromHours(StandardDate.Hour)),
                            StandardDate.Month,
                            StandardDate.Day,
                            System.DayOfWeek.Sunday));
                }

                //If we can't find a display name match, create a customTimeZone
                System.TimeZoneInfo matchingTimeZone = System.TimeZoneInfo.CreateCustomTimeZone("RtBLS" + DisplayName,
                    -TimeSpan.FromMinutes(Bias), DisplayName, DisplayName, DisplayName, transitionRules);

                return matchingTimeZone;
            }

            // Candidates are system zones whose base offset equals -Bias minutes. None leads to
            // the local zone, and exactly one is returned without checking rules.
            List<System.TimeZoneInfo> matchingBias = new List<System.TimeZoneInfo>();
            foreach (System.TimeZoneInfo timeZone in System.TimeZoneInfo.GetSystemTimeZones())
            {
                if (timeZone.BaseUtcOffset.TotalMinutes == -Bias)
                {
                    matchingBias.Add(timeZone);
                }
            }

            if (matchingBias.Count == 0)
            {
                return System.TimeZoneInfo.Local;
            }

            if (matchingBias.Count == 1)
            {
                return matchingBias[0];
            }

            // Among several candidates, a record with no daylight shift keeps the zones with no
            // floating-end rule covering this year; otherwise it keeps the zones whose covering
            // floating-end rule passes MatchingRule. The first zone kept, in system-list order,
            // wins.
            List<System.TimeZoneInfo> matchingRuleInEffectThisYear = new List<System.TimeZoneInfo>();
            int thisYear = DateTime.Now.Year;

            foreach (System.TimeZoneInfo timeZone in matchingBias)
            {
                if (DaylightBias == 0)
                {
                    // pick a timezone with no floating transition rules in effect this year
                    bool found = true;
                    foreach (System.TimeZoneInfo.AdjustmentRule rule in timeZone.GetAdjustmentRules())
                    {
                        if (rule.DateStart.Year <= thisYear && rule.DateEnd.Year >= thisYear)
                        {
                            if (!rule.DaylightTransitionEnd.IsFixedDateRule)
                            {
                                found = false;
                                break;
                            }
                        }
                    }

                    if (found)
                    {
                        matchingRuleInEffectThisYear.Add(timeZone);
                    }
                }
                else
                {
                    foreach (System.TimeZoneInfo.AdjustmentRule rule in timeZone.GetAdjustmentRules())
                    {
                        // find the rule in effect for this year
                        if (rule.DateStart.Year <= thisYear && rule.DateEnd.Year >= thisYear)
                        {
                            if (!rule.DaylightTransitionEnd.IsFixedDateRule)
                            {
                                if (MatchingRule(rule))
                                    matchingRuleInEffectThisYear.Add(timeZone);
                            }
                        }
                    }
                }
            }

            if (matchingRuleInEffectThisYear.Count > 0)
            {
                return matchingRuleInEffectThisYear[0];
            }

            // if we are here, there is no match for rules in effect right now.
            // we will try to find a match using any floating rule match
            if (DaylightBias == 0)
                    return matchingBias[0];

            // The second pass ignores years and accepts any floating-end rule that passes
            // MatchingRule; a record with no daylight shift has already returned the first bias
            // match above.
            foreach (System.TimeZoneInfo timeZone in matchingBias)
            {
                foreach (System.TimeZoneInfo.AdjustmentRule rule in timeZone.GetAdjustmentRules())
                {
                    // find any rule with floating DST
                    if (!rule.DaylightTransitionEnd.IsFixedDateRule)
                    {
                        if (MatchingRule(rule))
                            matchingRuleInEffectThisYear.Add(timeZone);
                    }
                }
            }

            if (matchingRuleInEffectThisYear.Count > 0)
            {
                return matchingRuleInEffectThisYear[0];
            }

            // When no rule matches among zones of the same bias, the local zone is returned rather
            // than the first bias match.
            return System.TimeZoneInfo.Local;
        }
    }
}
