/*
 * Flags values beyond one third of the way from the center line to a control limit. GetLimits
 * turns UCL, CL and LCL into that inner band, then Run counts how many of the newest Y buffered
 * values lie beyond it and reports true when a count reaches X. A count grows only while the
 * newest value is itself beyond the same limit, so a newest value inside the band always gives
 * false. The loop starts at i = 0, so the newest value is also one of the counted values.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    internal class Outside1Sigma : PatternTest
    {
        private static readonly string Name = Patterns.Outside1Sigma;

        /// <summary>
        /// With these defaults, 4 of the newest 5 values must lie beyond the band.
        /// </summary>
        private static int defaultX = 4;
        private static int defaultY = 5;
        

        public Outside1Sigma()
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

            // All three stored limits must be set; reading Value on a null nullable double throws
            // InvalidOperationException.
            GetLimits(testData.UCLValue.Value, testData.CLValue.Value, testData.LCLValue.Value, out var upperLimit,
                out var lowerLimit);

            var buffIndex = testData.Buffer.Count - 1; // buffer order append on right so most recent is at the end

            // The newest value stays fixed for the whole loop and gates every count.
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
                    // Under Both, the newest value's side decides which count can grow; a check
                    // value on the opposite side is not counted.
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
            // Example: UCL 13, CL 10 and LCL 7 give upperLimit 11 and lowerLimit 9. Each side uses
            // its own distance, so asymmetric limits give an asymmetric band.
            upperLimit = center + ((upper - center) / 3.0);
            lowerLimit = center - ((center - lower) / 3.0);
        }
    }
}
