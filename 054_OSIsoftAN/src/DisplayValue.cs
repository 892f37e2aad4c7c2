using OSIsoft.AF.Time;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN
{
  /// <summary>
  /// Helper class for building the Value DisplayValue class for templates and elements
  /// Retrieves values and builds the right class structure
  /// </summary>
  internal class DisplayValue
    {
        /// <summary>
        /// Summary information for the value
        /// </summary>
        public string SummaryInformation { get; set; }

        /// <summary>
        /// Returns all the nested items as a string
        /// </summary>
        /// <returns>Value as string with nested items</returns>
        public override string ToString()
        {
            // Top level property
            return ToNestedString();
        }

        /// <summary>
        /// Returns all the nested items as a string
        /// </summary>
        /// <returns>Value as string with nested items</returns>
        public string ToNestedString()
    {
      // A leaf is escaped as a single export field, so separators or quotes inside the value
      // cannot split it.
      if (!HasItems)
      {
        return DisplayValueBuilder.Escape(Value);
      }

      // Nested items are joined with the bare list separator and no space, e.g. "[1;2;[3;4]]",
      // unlike the shortened display form.
      return string.Format("[{0}]",
             string.Join($"{DisplayValueBuilder.ListSeparator}",
                 Items.Select(i => i.ToNestedString()).ToArray()));
    }

    /// <summary>
    /// Enumeration of items, only set in case of arrays
    /// </summary>
    public IEnumerable<DisplayValue> Items { get; set; } = Enumerable.Empty<DisplayValue>();

        /// <summary>
        /// Checks if value is nested
        /// </summary>
        /// <returns></returns>
        public bool HasItems => Items?.Any() == true;

        /// <summary>
        /// Checks if value has nested items with timestamps
        /// </summary>
        /// <returns></returns>
        public bool HasItemsTimestamps => Items?.Any(i => i?.Timestamp != null) == true;

        /// <summary>
        /// A Value as a string
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// The timestamp
        /// </summary>
        public AFTime? Timestamp { get; set; }
    }
}
