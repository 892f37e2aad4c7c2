/*
 * Formats AF change records, objects, values and data items as single-line strings for trace logs.
 * The object, value and data formatters catch any exception and return an empty string instead.
 * The change formatter has no try block and only guards a missing database name.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;

namespace OSIsoft.AN.Library
{
    internal static class TraceExtensions
    {
        public static string ToTraceString(this AFChangeInfo change)
        {
            return $"Database:{change.Database?.Name} Object:{change.Identity}({change.ID.ToString()}), Action:{change.Action}, Time:{change.ChangeTime}, IsValueUpdate:{change.IsValueUpdate}";
        }

        public static string ToTraceString(this AFObject afObject)
        {
            try
            {
                return $"{afObject.Identity}: '{afObject.ToString()}'";
            }
            catch
            {
                // ignore errors when PE is offline.
            }
            return string.Empty;
        }

        public static string ToTraceString(this AFValue afValue)
        {
            try
            {
                // Null-conditional access keeps a null value or attribute from reaching a member
                // call on null.
                return $"Attribute:'{afValue?.Attribute?.Name}' Value:{afValue?.Value} Timestamp:{afValue?.Timestamp.ToPIFormatString()} UOM:{afValue?.UOM}";
            }
            catch
            {
                // ignore errors when PE is offline.
            }
            return string.Empty;
        }

        public static string ToTraceString(this AFData afData)
        {
            try
            {
                // A null data item returns empty straight away, before any property is read.
                if (afData == null)
	            {
                    return string.Empty;
	            }
                // The cache start time and event count appear only when caching is enabled.
                if (afData.CacheEnabled)
                {
                    return $"Attribute:'{afData.Attribute?.Name}' Value:AFData (CacheEnabled:{afData.CacheEnabled} CacheStartTime:{afData.CacheStartTime.ToPIFormatString()} EventsCached:{afData.EventsCached})";
                }
                else
                {
                    return $"Attribute:'{afData.Attribute?.Name}' Value:AFData (CacheEnabled:{afData.CacheEnabled})";
                }
            }
            catch
            {
                // ignore errors when PE is offline.
            }
            return string.Empty;
        }
    }
}
