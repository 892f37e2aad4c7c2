using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI.Search;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// A point condition typed as text ("tag < SINUSOID") read back into a point query, as the point search does.
    /// </summary>
    public sealed class PIPointQueryTextTests
    {
        [Fact]
        public void LessOrEqual_IsReadAsOneOperator()
        {
            PIPointQuery query = PIPointQuerySearchCtrl.GetQueryFromString("zero <= 5");

            Assert.Equal(AFSearchOperator.LessThanOrEqual, query.Operator);
            Assert.Equal("zero", query.AttributeName);
            Assert.Equal("5", query.AttributeValue);
        }

        [Fact]
        public void LeadingSpaces_KeepAttributeAndValueWhole()
        {
            PIPointQuery query = PIPointQuerySearchCtrl.GetQueryFromString("  tag < SINUSOID");

            Assert.Equal(AFSearchOperator.LessThan, query.Operator);
            Assert.Equal("tag", query.AttributeName);
            Assert.Equal("SINUSOID", query.AttributeValue);
        }
    }
}
