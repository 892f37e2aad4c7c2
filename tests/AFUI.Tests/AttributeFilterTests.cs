using System;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The attribute name filter of the element grids (ExpressionColumns, built from the
    /// AttributesBaseElementAttributesFilter text): which attribute names get a value column.
    /// </summary>
    public sealed class AttributeFilterTests
    {
        private static bool Matches(string filter, string name)
        {
            Type type = typeof(StringList).Assembly.GetType("OSIsoft.AF.UI.ExpressionColumns", true);
            object columns = Activator.CreateInstance(type, true);
            type.GetMethod("Add", new[] { typeof(StringList) }).Invoke(columns, new object[] { new StringList { filter } });
            return (bool)type.GetMethod("MatchesEntry").Invoke(columns, new object[] { name });
        }

        [Fact]
        public void MatchesEntry_DotStarFilter_MatchesTheNamesItStartsWith()
        {
            Assert.True(Matches("Temp.*", "Temperature"));
            Assert.False(Matches("Temp.*", "Pressure"));
        }
    }
}
