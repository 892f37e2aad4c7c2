/*
 * Holds one formatted value with an optional timestamp and child values, forming a tree that
 * ToNestedString flattens into text.
 */
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Time;

namespace OSIsoft.AN
{
    internal class DisplayValue
    {
        public string SummaryInformation { get; set; }

        public string Value { get; set; }

        public AFTime? Timestamp { get; set; }

        public IEnumerable<DisplayValue> Items { get; set; } = Enumerable.Empty<DisplayValue>();

        public bool HasItems => Items?.Any() == true;

        public bool HasItemsTimestamps => Items?.Any(i => i != null && i.Timestamp.HasValue) == true;

        public override string ToString()
        {
            return this.ToNestedString();
        }

        public string ToNestedString()
        {
            if (!HasItems)
            {
                return DisplayValueBuilder.Escape(Value);
            }
            else
            {
                // Recurses into children and brackets them, joined by the list separator with no
                // space, so with a comma separator a value with children "1" and "2" prints as
                // "[1,2]"; leaves are escaped so embedded separators stay unambiguous.
                return $"[{string.Join(DisplayValueBuilder.ListSeparator, Items.Select(i => i.ToNestedString()).ToArray())}]";
            }
        }
    }
}
