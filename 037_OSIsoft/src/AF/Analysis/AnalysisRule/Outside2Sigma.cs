/*
 * Flags values beyond two thirds of the way from the center line to a control limit. GetLimits
 * derives those limits from UCL, CL and LCL, and Run counts how many of the newest Y buffered
 * values lie beyond them, returning true when a count reaches X. Every count is gated on the
 * newest value also being beyond the same limit, so a newest value inside the limits yields false.
 * The newest value counts itself at i = 0.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    internal class Outside2Sigma : PatternTest
    {
        private static readonly string Name = Patterns.Outside2Sigma;

        /// <summary>
        /// With these defaults, 2 of the newest 3 values must lie beyond the limits.
        /// </summary>
        private static int defaultX = 2;
        private static int defaultY = 3;

        public Outside2Sigma()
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

            // UCLValue, CLValue and LCLValue must all be set, or Value throws
            // InvalidOperationException.
            GetLimits(testData.UCLValue.Value, testData.CLValue.Value, testData.LCLValue.Value, out var upperLimit,
                out var lowerLimit);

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
                    // Under Both, the newest value's side picks which count may grow; older values
                    // beyond the opposite limit are ignored.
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

        private static void GetLimits(double upper, double center, double lower, out double upperLimit, out double lowerLimit)
        {
            // Example: UCL 13, CL 10 and LCL 7 give upperLimit 12 and lowerLimit 8; with CL 10,
            // UCL 16 and LCL 7 the limits are 14 and 8.
            upperLimit = center + (2.0 * (upper - center) / 3.0);
            lowerLimit = center - (2.0 * (center - lower) / 3.0);
        }
    }
}
