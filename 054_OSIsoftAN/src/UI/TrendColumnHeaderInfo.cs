/*
 * Pairs a trace index with the column metadata for one trend column.
 */
namespace OSIsoft.AN.UI
{
    internal class TrendColumnHeaderInfo
    {
        public int TraceIndex { get; set; }

        public ANColumnInfo ColumnInfo { get; set; }
    }
}
