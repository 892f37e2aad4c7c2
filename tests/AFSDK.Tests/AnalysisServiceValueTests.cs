using System.Globalization;
using OSIsoft.AF.Analysis;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// A runtime value sent by the analysis service reads the same under a locale whose decimal separator is a comma.
    /// </summary>
    public sealed class AnalysisServiceValueTests
    {
        [Fact]
        public void DecimalRuntimeValue_UnderCommaLocale_KeepsItsValue()
        {
            CultureInfo before = CultureInfo.CurrentCulture;
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            try
            {
                Assert.Equal(1.5, (double)new AFAnalysisService.RuntimeFieldValue("1.5"));
            }
            finally
            {
                CultureInfo.CurrentCulture = before;
            }
        }
    }
}
