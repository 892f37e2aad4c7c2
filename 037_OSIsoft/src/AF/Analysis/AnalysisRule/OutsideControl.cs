/*
 * Flags values beyond the control limits themselves. GetLimits passes UCL and LCL through
 * unchanged, and Run counts how many of the newest Y buffered values lie strictly beyond them,
 * returning true when a count reaches X. As in the sigma tests, a count grows only while the
 * newest value is beyond the same limit.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    internal class OutsideControl : PatternTest
    {
        private static readonly string Name = Patterns.OutsideControl;

        /// <summary>
        /// With these defaults, only the newest value is examined, and it alone decides the result.
        /// </summary>
        private static int defaultX = 1;
        private static int defaultY = 1;

        public OutsideControl()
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

            // The center line is not used here, but UCLValue and LCLValue must be set, or Value
            // throws InvalidOperationException.
            GetLimits(testData.UCLValue.Value, testData.LCLValue.Value, out var upperLimit, out var lowerLimit);

            var buffIndex = testData.Buffer.Count - 1; // buffer order append on right so most recent is at the end

            var buffValDouble = Convert.ToDouble(testData.Buffer[buffIndex].Value);

            var buffValDoubleCheck = buffValDouble;

            var valueAboveCount = 0;
            var valueBelowCount = 0;

            for (var i = 0; i < Y; i++)
            {
                if (i >= testData.Buffer.Count)
                {
                    break;
                }

                buffValDoubleCheck = Convert.ToDouble(testData.Buffer[buffIndex - i].Value);

                if (Side == SideOfCenterLine.Above)
                {
                    // Comparisons are strict, so a value exactly equal to UCL or LCL is not
                    // counted.
                    if (buffValDouble > upperLimit && buffValDoubleCheck > upperLimit)
                    {
                        valueAboveCount++;
                    }
                }
                else if (Side == SideOfCenterLine.Below)
                {
                    if (buffValDouble < lowerLimit && buffValDoubleCheck < lowerLimit)
                    {
                        valueBelowCount++;
                    }
                }
                else if (Side == SideOfCenterLine.Both)
                {
                    // Under Both, only older values on the newest value's side are counted.
                    if (buffValDouble > upperLimit)
                    {
                        if (buffValDoubleCheck > upperLimit)
                        {
                            valueAboveCount++;
                        }
                    }

                    if (buffValDouble < lowerLimit)
                    {
                        if (buffValDoubleCheck < lowerLimit)
                        {
                            valueBelowCount++;
                        }
                    }
                }
            }

            return valueAboveCount >= X || valueBelowCount >= X ? true : false;
        }


        /// <summary>
        /// Kept so the flow matches the sigma tests; the limits are returned unchanged.
        /// </summary>
        private static void GetLimits(double upper, double lower, out double upperLimit, out double lowerLimit)
        {
            upperLimit = upper;
            lowerLimit = lower;
        }
    }
}
