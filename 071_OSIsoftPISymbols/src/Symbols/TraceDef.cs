using System.Text.RegularExpressions;
using System.Windows;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// How a trend draws the traces it matches: a trace matches when the value at
    /// PatternBindRelativePath (a property path from the trace, such as
    /// "TraceDataResults.DatasourceId") matches the regular expression Pattern. An empty path or
    /// pattern matches every trace. The first matching definition of a trend's TraceDefs applies.
    /// </summary>
    public class TraceDef : DependencyObject
    {
        public TraceDef()
        {
            ShowTrace = true;
            ShowDataMarkers = true;
            ShowValue = true;
        }

        public string Pattern { get; set; }

        public string PatternBindRelativePath { get; set; }

        public bool ShowTrace { get; set; }

        public bool ShowDataMarkers { get; set; }

        /// <summary>Whether the legend shows the trace's latest value.</summary>
        public bool ShowValue { get; set; }

        /// <summary>A value scale of the matched traces' own; null: the trend's.</summary>
        public Scale DependentRangeScale { get; set; }

        /// <summary>Whether this definition applies to the trace.</summary>
        public bool Matches(Trace trace)
        {
            if (trace == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(PatternBindRelativePath) || string.IsNullOrEmpty(Pattern))
            {
                return true;
            }

            object value = RuleDispenser.RetrieveValue(trace, PatternBindRelativePath);
            return value != null && Regex.IsMatch(value.ToString(), Pattern);
        }
    }

    /// <summary>
    /// The trace definitions of a trend, tried in order.
    /// </summary>
    public class TraceDefs : System.Collections.ObjectModel.ObservableCollection<TraceDef>
    {
        /// <summary>The first definition matching the trace; null when none does.</summary>
        public TraceDef Find(Trace trace)
        {
            foreach (TraceDef def in this)
            {
                if (def != null && def.Matches(trace))
                {
                    return def;
                }
            }

            return null;
        }
    }
}
