using System;
using OSIsoft.AF;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>A condition on the severity of event frames: the comparison and the severity.</summary>
    public class AFSeverityQuery
    {
        public AFSeverityQuery()
            : this(AFSearchOperator.Equal, AFSeverity.None)
        {
        }

        /// <param name="anySeverity">The query matches every event frame with a severity (at least Information).</param>
        public AFSeverityQuery(bool anySeverity)
            : this(anySeverity ? AFSearchOperator.GreaterThanOrEqual : AFSearchOperator.Equal, anySeverity ? AFSeverity.Information : AFSeverity.None)
        {
        }

        public AFSeverityQuery(AFSearchOperator searchOperator, AFSeverity severity)
        {
            SearchOperator = searchOperator;
            Severity = severity;
        }

        public AFSearchOperator SearchOperator { get; set; }

        public AFSeverity Severity { get; set; }

        /// <summary>The operator followed by the severity name, as the search text holds it.</summary>
        public override string ToString()
        {
            return AFSeverityControl.GetSeverityQueryString(this);
        }
    }
}
