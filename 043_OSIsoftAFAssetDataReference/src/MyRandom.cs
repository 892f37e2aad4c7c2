/*
 * Extends System.Random with the draws that FunctionParser needs. It gives a plain [0, 1) sample,
 * a uniform value around a centre, and a normal value from ierfcfast applied to a uniform sample.
 * It also gives a Poisson count, found by summing probability terms until they pass a uniform
 * sample. Each public draw uses exactly one Sample call.
 */
using System;

namespace OSIsoft.AF.Asset.DataReference
{
    internal class MyRandom : Random
    {
        internal MyRandom()
        {
        }
        internal double MySample()
        {
            return Sample();
        }
        internal double MySample(double mean, double range)
        {
            // Sample is in [0, 1), so 2*Sample - 1 is in [-1, 1); mean 10 and range 4 give [8,
            // 12).
            double d = mean + (2.0 * Sample() - 1.0) * range/2.0;
            return d;
        }

        internal double NormalDistributionRandom(double mean, double standard_deviation)
        {
            double d = base.Sample();
            // ierfcfast returns 1.0e10 for arguments outside the open range (0, 2). At 2d = 1 it
            // returns nearly 0, so d = 0.5 gives about the mean.
            return System.Math.Pow(2.0, 0.5) * standard_deviation * ierfcfast(2.0 * d) + mean;
        }

        internal int PoissonDistributionRandom(double mean)
        {
            double d = base.Sample();
            return (int)Poisson(d, mean);
        }

        // helper functions

        private static double px(int x, double mean)
        {
            double result;

            double denominator = 0;
            // Factorial is built as a sum of logarithms in a double, so it stays finite for
            // large counts.
            for (int i = 1; i <= x; i++)
            {
                denominator += System.Math.Log(i);
            }
            
            // The term is formed in log space, so a large mean does not overflow or underflow
            // the separate factors.
            result = System.Math.Exp((x == 0 ? 0.0 : x * System.Math.Log(mean)) - mean - denominator);
            return result;
        }

        private static double Poisson(double rnd, double mean)
        {
            double psum = 0;

            int index = 0;
            do
            {
                // For mean 1 and rnd 0.5: px(0) is about 0.368, which is not past rnd, and adding
                // px(1) gives 0.736, so the loop stops with index 2 and returns 1.
                psum += px(index, mean);
                index++;
            }
            while (rnd > psum);

            return index - 1;
        }

        private double ierfcfast(double x)
        {
            double sigma, erfInv;
            double c0 = 1.778739;
            double c1 = 0.802853;
            double c2 = 0.014606;
            double d1 = 2.026268;
            double d2 = 0.378538;
            double d3 = 0.0036996;
            double ln2 = 0.693147181;

            if (x >= 2.0) return 1.0e10;
            if (x <= 0.0) return 1.0e10;

            if (x < 0.0) return -ierfcfast(-x);

            sigma = System.Math.Pow(ln2 - System.Math.Log(1.0 - System.Math.Abs(1.0 - x)), 0.5);
            erfInv = sigma - ((((c2 * sigma) + c1) * sigma) + c0) /
                                                    ((((((d3 * sigma) + d2) * sigma) + d1) * sigma) + 1.0);

            if (x < 1.0)
            {
                erfInv = -erfInv;
            }

            return erfInv;
        }

    }
}
