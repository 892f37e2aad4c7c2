/*
 * Detects a mixture pattern: recent points lie on both sides of the center line and fall outside a
 * band one third of the way to each control limit. Both X and Y start at 8.
 */
using System;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    class Mixture : PatternTest
    {
        public Mixture()
        {
            X = defaultX;
            Y = defaultY;
        }

        public override string Pattern
        {
            get { return Name; }
        }

        /// <summary>
        /// Buffer values are read newest first; fewer than X points in the buffer means no
        /// detection.
        /// </summary>
        public override bool Run(PatternTestsData testData)
        {
            if (testData.Buffer.Count < X)
            {
                return false;
            }

            double upperLimit;
            double centerLine;
            double lowerLimit;
            // Example: UCL 13, CL 10, LCL 7 give band limits 11 and 9.
            GetLimits(testData.UCLValue.Value, testData.CLValue.Value, testData.LCLValue.Value, out upperLimit, out centerLine, out lowerLimit);

            var currentIndex = testData.Buffer.Count - 1;
            var latestDoubleValue = Convert.ToDouble(testData.Buffer[currentIndex].Value);
            var pastDoubleItem = latestDoubleValue;

            int counter = 0;
            bool aboveCenterLine = false;
            bool belowCenterLine = false;

            // Looks at up to Y newest points and notes whether any lie strictly above or strictly
            // below the center line; points on it set neither flag.
            for (int i = 0; i < Y; ++i)
            {
                if (i >= testData.Buffer.Count)
                {
                    break;
                }

                pastDoubleItem = Convert.ToDouble(testData.Buffer[currentIndex - i].Value);
                if (pastDoubleItem > centerLine)
                {
                    aboveCenterLine = true;
                }

                if (pastDoubleItem < centerLine)
                {
                    belowCenterLine = true;
                }
            }

            // Counts points outside the band, but only when both sides were seen and the newest
            // point is itself outside the band.
            for (int i = 0; i < Y; ++i)
            {
                if (i >= testData.Buffer.Count)
                {
                    break;
                }

                pastDoubleItem = Convert.ToDouble(testData.Buffer[currentIndex - i].Value);

                if (aboveCenterLine && belowCenterLine)
                {
                    if (latestDoubleValue > upperLimit || latestDoubleValue < lowerLimit)
                    {
                        if (pastDoubleItem > upperLimit || pastDoubleItem < lowerLimit)
                        {
                            counter += 1;
                        }
                    }
                }
            }

            // With the defaults, all 8 newest points must be outside the band, with at least one
            // on each side of the center line.
            return counter >= X;
        }

        private static void GetLimits(double upper, double center, double lower, out double upperLimit,
            out double centerLine, out double lowerLimit)
        {
            upperLimit = center + ((upper - center) / 3);
            centerLine = center;
            lowerLimit = center - ((center - lower) / 3);
        }

        private static readonly string Name = Patterns.Mixture;

        private static int defaultX = 8;
        private static int defaultY = 8;
    }
}
