using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Time;

namespace OSIsoft.AN
{
    /// <summary>
    /// Provides the means to store a value, timestamp and a collection of items that can also be a nested structure of DisplayValues.
    /// </summary>
    internal class DisplayValue
    {
        public string SummaryInformation { get; set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }

        /// <summary>
        /// Gets the timestamp.
        /// </summary>
        /// <value>The timestamp.</value>
        public AFTime? Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>The items.</value>
        public IEnumerable<DisplayValue> Items { get; set; } = Enumerable.Empty<DisplayValue>();

        /// <summary>
        /// A null Items is treated as having no items.
        /// </summary>
        public bool HasItems => Items?.Any() ?? false;

        /// <summary>
        /// True when at least one item has its own timestamp; null items are skipped.
        /// </summary>
        public bool HasItemsTimestamps => Items?.Any(i => i?.Timestamp != null) ?? false;

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return ToNestedString();
        }

        /// <summary>
        /// Renders this instance as a nested string where Items are nested within square brackets [] and enumerated comma-separated
        /// </summary>
        /// <returns></returns>
        public string ToNestedString()
        {            
            if (!HasItems)
            {
                // A leaf renders as its escaped Value; a null Value stays null.
                return DisplayValueBuilder.Escape(Value);
            }

            // Items are joined with the bare list separator and no space, and each leaf is
            // escaped, so a nested value such as [1;2] can be written to delimited export.
            return $"[{string.Join(DisplayValueBuilder.ListSeparator, Items.Select(i => i.ToNestedString()).ToArray())}]";           
        }
    }
}
