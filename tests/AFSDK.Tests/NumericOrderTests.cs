using System.Globalization;
using OSIsoft.AF;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// Names sorted with NumericStringComparer, as the UI lists sort them: numbers of equal value but
    /// written differently are passed over as a whole, and the letters after them decide the order.
    /// </summary>
    public sealed class NumericOrderTests
    {
        [Fact]
        public void EqualNumbersWrittenDifferently_TheLettersAfterThemDecide()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var comparer = new NumericStringComparer<string>();
                Assert.True(comparer.Compare("2a", "2.0b") < 0);
                Assert.True(comparer.Compare("2.0b", "2a") > 0);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
