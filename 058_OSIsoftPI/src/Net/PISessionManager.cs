using System;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Used for time change notofications.
    /// </summary>
    internal interface ITimeChangeRule : IDisposable
    {
        /// <summary>
        /// Gets the start year of this rule.
        /// </summary>
        /// <returns>Value of the short.</returns>
        short StartYear { get; }
        /// <summary>
        /// Gets the end year of this rule.
        /// </summary>
        /// <returns>Value of the short.</returns>
        short EndYear { get; }
        /// <summary>
        /// Gets the month of this rule.
        /// </summary>
        /// <returns>Value of the short.</returns>
        short Month { get; }
        /// <summary>
        /// Gets the week of this rule. 
        /// </summary>
        /// <returns>Value of the short.</returns>
        short Week { get; }
        /// <summary>
        /// Gets the day of this rule.
        /// </summary>
        /// <returns>Value of the short.</returns>
        short Day { get; }
        /// <summary>
        /// Gets the time of change of this rule.
        /// </summary>
        /// <returns>Value of the short.</returns>
        TimeSpan TimeOfChange { get; }
        /// <summary>
        /// Gets the difference from real standard time of this rule.
        /// </summary>
        /// <returns>Value of the short.</returns>
        TimeSpan DifferenceFromStandardTime { get; }

    } // ITimeChangeRule

    /// <summary>
    /// Represents a time zone for a PI server.
    /// </summary>
    internal interface ITimeZoneInfo : IDisposable
    {
        /// <summary>
        /// Returns the number of time change rules in this time zone object.  
        /// </summary>
        /// <returns>Rule Count</returns>
        ushort RuleCount { get; }

        /// <summary>
        /// Gets the flag indicating whether January is standard time.
        /// </summary>
        bool IsJanuaryStandard { get; }

        /// <summary>
        /// Returns time change rule at a given index.
        /// Pay attention not to use pass the returned object to PushRule since it
        /// has already been added to the list.
        /// </summary>
        /// <param name="index">zero based index of the rule</param>
        /// <returns>Time Change Rule</returns>
        ITimeChangeRule GetRuleAt(ushort index);


        /// <summary>
        /// Gets the name of the time zone.
        /// </summary>
        string ZoneName { get; }
        /// <summary>
        /// Gets the name of the time zone during standard time.
        /// </summary>
        string StandardTimeName { get; }
        /// <summary>
        /// Gets the name of the time zone during daylight savings time.
        /// </summary>
        string DaylightSavingTimeName { get; }
        /// <summary>
        /// Gets the number of hours between UTC and this time zone.
        /// </summary>
        TimeSpan DifferenceFromUtc { get; }

    } // ITimeZoneInfo
}
