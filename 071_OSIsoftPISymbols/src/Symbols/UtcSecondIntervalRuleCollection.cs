using System;
using System.Globalization;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// A rule for the tick intervals of a time scale: up to MaxScaleDuration (a TimeSpan text, such
    /// as "1.00:00:00"), major ticks are MajorInterval apart and minor ticks MinorInterval apart.
    /// </summary>
    public class UtcSecondIntervalRule
    {
        private string _maxScaleDuration;

        /// <summary>The longest scale duration the rule is for, as TimeSpan text.</summary>
        public string MaxScaleDuration
        {
            get { return _maxScaleDuration; }
            set
            {
                _maxScaleDuration = value;
                MaxScaleDurationUtc = string.IsNullOrEmpty(value) ? double.MaxValue : TimeSpan.Parse(value, CultureInfo.InvariantCulture).TotalSeconds;
            }
        }

        /// <summary>MaxScaleDuration in seconds (any duration when not set).</summary>
        public double MaxScaleDurationUtc { get; private set; } = double.MaxValue;

        public UtcSecondScaleInterval MajorInterval { get; set; }

        public UtcSecondScaleInterval MinorInterval { get; set; }
    }

    /// <summary>
    /// The interval rules of a time scale, in ascending order of MaxScaleDuration: the first rule
    /// whose duration covers the scale's span is used.
    /// </summary>
    public class UtcSecondIntervalRuleCollection : System.Collections.ObjectModel.Collection<UtcSecondIntervalRule>
    {
    }
}
