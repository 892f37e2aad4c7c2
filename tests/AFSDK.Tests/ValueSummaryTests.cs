using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// The job "summarize a list of values" (AFValues.Summary) through OSIsoft.AFSDK's summary
    /// calculation, with no server involved.
    /// </summary>
    public sealed class ValueSummaryTests
    {
        private static readonly DateTime Start = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // 10 at 0 s, 30 at 10 s, 30 at 20 s.
        private static AFValues Values()
        {
            var values = new AFValues();
            values.Add(new AFValue(10.0, new AFTime(Start)));
            values.Add(new AFValue(30.0, new AFTime(Start.AddSeconds(10))));
            values.Add(new AFValue(30.0, new AFTime(Start.AddSeconds(20))));
            return values;
        }

        private static double Number(IDictionary<AFSummaryTypes, AFValue> result, AFSummaryTypes type)
        {
            Assert.True(result[type].IsGood, type + " is not good: " + result[type].Value);
            return Convert.ToDouble(result[type].Value);
        }

        [Fact]
        public void SummarizesValuesTimeAndEventWeighted()
        {
            var range = new AFTimeRange(new AFTime(Start), new AFTime(Start.AddSeconds(20)));
            AFSummaryTypes types = AFSummaryTypes.Average | AFSummaryTypes.Minimum | AFSummaryTypes.Maximum;

            // Continuous data is interpolated between events: (10+30)/2 over the first 10 s and
            // 30 over the next 10 s average to 25.
            var timeWeighted = Values().Summary(range, types, AFCalculationBasis.TimeWeightedContinuous, AFTimestampCalculation.Auto);
            Assert.Equal(25.0, Number(timeWeighted, AFSummaryTypes.Average), 6);
            Assert.Equal(10.0, Number(timeWeighted, AFSummaryTypes.Minimum), 6);
            Assert.Equal(30.0, Number(timeWeighted, AFSummaryTypes.Maximum), 6);

            // A range ending between two events ends on the value interpolated there (20 at 5 s).
            var firstHalf = new AFTimeRange(new AFTime(Start), new AFTime(Start.AddSeconds(5)));
            var partial = Values().Summary(firstHalf, AFSummaryTypes.Average, AFCalculationBasis.TimeWeightedContinuous, AFTimestampCalculation.Auto);
            Assert.Equal(15.0, Number(partial, AFSummaryTypes.Average), 6);

            // Stepped data holds each value until the next one: 10 for 10 s and 30 for 10 s.
            var stepped = Values().Summary(range, AFSummaryTypes.Average, AFCalculationBasis.TimeWeightedDiscrete, AFTimestampCalculation.Auto);
            Assert.Equal(20.0, Number(stepped, AFSummaryTypes.Average), 6);

            // Every event counts once.
            var eventWeighted = Values().Summary(range, AFSummaryTypes.Average, AFCalculationBasis.EventWeighted, AFTimestampCalculation.Auto);
            Assert.Equal(70.0 / 3, Number(eventWeighted, AFSummaryTypes.Average), 6);
        }

        [Fact]
        public void RefusesATimeWeightedRangeOutsideTheValues()
        {
            var range = new AFTimeRange(new AFTime(Start), new AFTime(Start.AddSeconds(30)));
            Assert.Throws<ArgumentException>(() => Values().Summary(range, AFSummaryTypes.Average, AFCalculationBasis.TimeWeighted, AFTimestampCalculation.Auto));
        }
    }
}
