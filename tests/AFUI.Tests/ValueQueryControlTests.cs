using OSIsoft.AF.Search;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The value query control of the advanced search (a value criterion of an attribute) shows the query it is given.
    /// </summary>
    public sealed class ValueQueryControlTests
    {
        [Fact]
        public void ValueQueryControl_AssignedQuery_ReadsBackItsValue()
        {
            using (var control = new AFValueQueryControl())
            {
                control.EditedObject = new AFValueQuery(AFSearchOperator.Equal, "42");
                Assert.Equal("42", ((AFValueQuery)control.EditedObject).ValueString);
            }
        }
    }
}
