using System;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// The error values the queries give for attributes they cannot read.
    /// </summary>
    internal static class ErrorValuePackager
    {
        /// <summary>
        /// The bad value of an attribute that was deleted: its value is the exception saying so.
        /// </summary>
        internal static AFValue CreateAttributeDeletedErrorValue(AFAttribute attribute, AFTime timestamp)
        {
            string name = attribute?.MyName ?? string.Empty;
            var error = new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_OBJECT_DELETED, name));
            return new AFValue(attribute, error, timestamp, null, AFValueStatus.Bad);
        }
    }
}

namespace OSIsoft.AF.Data.Query
{
    /// <summary>
    /// Text for the errors the input analysis reports.
    /// </summary>
    internal static class ErrorPackager
    {
        /// <summary>
        /// The attributes of a path (such as a reference cycle) as their paths, joined by " -> ".
        /// </summary>
        internal static string GetPathAsString(System.Collections.Generic.IEnumerable<AFAttribute> attributes)
        {
            if (attributes == null)
                return string.Empty;
            return string.Join(" -> ", System.Linq.Enumerable.Select(attributes, a => a?.GetPath() ?? string.Empty));
        }
    }
}
