using System;
using OSIsoft.AF;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>A condition on a value of the searched objects: the comparison and the value as typed.</summary>
    public class AFValueQuery
    {
        public AFValueQuery()
            : this(AFSearchOperator.Equal, string.Empty)
        {
        }

        public AFValueQuery(AFSearchOperator searchOperator, string valueString)
        {
            Operator = searchOperator;
            ValueString = valueString ?? string.Empty;
        }

        public AFSearchOperator Operator { get; set; }

        /// <summary>The value as typed.</summary>
        public string ValueString { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(ValueString) ? string.Empty : SearchOperatorMap.GetOperatorString(Operator) + ValueString;
        }
    }
}
