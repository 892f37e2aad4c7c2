using System;
using System.Globalization;
using OSIsoft.AF;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A condition on a date of the searched objects (creation or modification): the comparison and
    /// the time as typed ("*-30d", "T", an absolute time), evaluated when the search is made.
    /// </summary>
    public class AFDateQuery
    {
        public AFDateQuery()
            : this(AFSearchOperator.Equal, string.Empty)
        {
        }

        public AFDateQuery(AFSearchOperator searchOperator, string dateString)
        {
            Operator = searchOperator;
            DateString = dateString ?? string.Empty;
        }

        public AFSearchOperator Operator { get; set; }

        /// <summary>The time as typed.</summary>
        public string DateString { get; set; }

        /// <summary>The time the text stands for now (AFTime.MinValue when there is none).</summary>
        public AFTime Date
        {
            get
            {
                AFTime time;
                if (string.IsNullOrEmpty(DateString) || !AFTime.TryParse(DateString, CultureInfo.CurrentCulture, out time))
                    return AFTime.MinValue;
                return time;
            }
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(DateString) ? string.Empty : SearchOperatorMap.GetOperatorString(Operator) + DateString;
        }
    }
}
