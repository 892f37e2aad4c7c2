/*
 * Flags a run of points on one side of the center line. Run counts how many of the newest Y
 * buffered values lie strictly above and strictly below PatternTestsData.CLValue, and reports true
 * when either count reaches X. The buffer is stored oldest first, so the walk goes backward from
 * its end, and Side decides which counts may grow.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    internal class OneSideOfCenterLine : PatternTest
    {
        private static readonly string Name = Patterns.OneSideOfCenterLine;

        /// <summary>
        /// With these defaults, the newest 8 values must all fall on one side.
        /// </summary>
        private static int defaultX = 8;
        private static int defaultY = 8;

        /// <summary>
        /// Only X and Y are set here; Side keeps the base default of Both (0) until a caller
        /// changes it.
        /// </summary>
        public OneSideOfCenterLine()
        {
            X = defaultX;
            Y = defaultY;
        }

        public override string Pattern => Name;

        public override bool Run(PatternTestsData testData)
        {
            if (testData.Buffer.Count < X)
            {
                return false;
            }

            // CLValue is a nullable double, so the center line must already be stored by
            // PatternTests; reading Value while it is null throws InvalidOperationException.
            var centerLine = testData.CLValue.Value; // don't do convert per loop just once here

            var buffIndex = testData.Buffer.Count - 1; // buffer order append on right so most recent is at the end

            var buffValDouble = Convert.ToDouble(testData.Buffer[buffIndex].Value);

            var valueAboveCount = 0;
            var valueBelowCount = 0;

            for (var i = 0; i < Y; i++)
            {
                // Stops when Y exceeds the buffered count; the guard above already ensured at
                // least X values, so X can still be reached.
                if (i >= testData.Buffer.Count)
                {
                    break;
                }

                buffValDouble = Convert.ToDouble(testData.Buffer[buffIndex - i].Value);

                // A value exactly equal to the center line counts toward neither side. Under Both
                // the counts grow independently: 8 of 8 above gives true, but 4 above and 4 below
                // gives false.
                if (Side == SideOfCenterLine.Above)
                {
                    if (buffValDouble > centerLine)
                    {
                        valueAboveCount++;
                    }
                }
                else if (Side == SideOfCenterLine.Below)
                {
                    if (buffValDouble < centerLine)
                    {
                        valueBelowCount++;
                    }
                }
                else if (Side == SideOfCenterLine.Both)
                {
                    if (buffValDouble > centerLine)
                    {
                        valueAboveCount++;
                    }

                    if (buffValDouble < centerLine)
                    {
                        valueBelowCount++;
                    }
                }
            }

            return valueAboveCount >= X || valueBelowCount >= X ? true : false;
        }
    }
}
