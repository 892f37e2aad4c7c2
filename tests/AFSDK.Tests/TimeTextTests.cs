using System;
using OSIsoft.AF.Time;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// Time text as a user types it (AFTime.Parse), with no server involved.
    /// </summary>
    public sealed class TimeTextTests
    {
        [Fact]
        public void DateThenIntervalWithoutSign_IsReportedAsNotATime()
        {
            Assert.Throws<FormatException>(() => AFTime.Parse("2024-01-01 3h"));
        }
    }
}
