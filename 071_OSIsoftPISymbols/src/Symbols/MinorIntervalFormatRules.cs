using System.Windows;

using OSIsoft.Context.Cog;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// A rule for the formatting of time labels
    /// </summary>
    public class MinorIntervalFormatRule : FrameworkElement
    {
        /// <summary>
        /// Create a new FormatRule
        /// </summary>
        public MinorIntervalFormatRule()
        {
        }

        /// <summary>
        /// Gets or sets the TimeLabel format string that is to be used by this rule.
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// Gets or sets the time unit to which this rule applies.
        /// </summary>
        public TimeUnit TimeUnit { get; set; }

        /// <summary>
        /// Gets the duration (in seconds) associated with the time unit.
        /// </summary>
        public double Duration
        {
            // Duration is in seconds and recomputed from TimeUnit on every read, so it follows
            // changes to TimeUnit.
            get { return TimeUtilities.SecondsPerTimeUnit(TimeUnit); }
        }
    }

    /// <summary>
    /// Collection of MinorIntervalFormatRule objects
    /// </summary>
    public class MinorIntervalFormatRules : System.Collections.ObjectModel.Collection<MinorIntervalFormatRule>
    {
        /// <summary>
        /// Create a new FormatRules object.
        /// </summary>
        public MinorIntervalFormatRules()
            : base()
        {
        }
    }
}
