using System;
using System.Windows.Forms;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The string list that remembers its numeric sort order (used for lists of numbers kept as text).
    /// </summary>
    public sealed class StringListTests
    {
        [Fact]
        public void ReplacingAnEntry_SortsAgainBeforeTheSearch()
        {
            var list = new StringList(new[] { "1", "2", "3" });
            list.SortNumerically(SortOrder.Ascending);

            list[0] = "5";

            Assert.Equal(2, list.BinarySearchNumerically("5", SortOrder.Ascending));
        }

        [Fact]
        public void Contains_WithANullEntry_FindsTheOthers()
        {
            var list = new StringList(new[] { null, "Pump" });

            Assert.True(list.Contains("pump", StringComparison.OrdinalIgnoreCase));
        }
    }
}
