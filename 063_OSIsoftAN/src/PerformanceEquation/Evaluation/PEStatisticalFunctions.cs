/*
 * Computes linear-regression statistics for paired samples. GetBasicStatistics gathers means,
 * variances and covariances in one pass. The slope, intercept and R-squared methods derive their
 * values from that result, each through GetPEValueSafe, which returns a named PEValue or an error
 * PEValue.
 */
using System;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    class PEStatisticalFunctions
    {
        /// <summary>
        /// CovXY holds the same population covariance as PCovXY; SCovXY is the sample covariance.
        /// </summary>
        public struct BasicStatistics
        {
            public BasicStatistics(double meanX, double meanY, double varX, double varY, double pCovXY, double sCovXY)
            {
                MeanX = meanX;
                MeanY = meanY;
                VarX = varX;
                VarY = varY;
                CovXY = PCovXY = pCovXY;
                SCovXY = sCovXY;
            }
            public double MeanX { get; private set; }
            public double MeanY { get; private set; }
            public double VarX { get; private set; }
            public double VarY { get; private set; }
            public double CovXY { get; private set; }
            public double PCovXY { get; private set; }
            public double SCovXY { get; private set; }
        }

        /// <summary>
        /// Running updates: each step moves a mean by its deviation over the count and adds
        /// old-deviation times new-deviation to the sums. Example X={1,3}, Y={2,6}: means 2 and 4,
        /// so VarX=1, VarY=4, PCov=2, SCov=4. Both arrays are read up to X's length, so Y must be
        /// at least that long.
        /// </summary>
        public static BasicStatistics GetBasicStatistics(double[] dataSetX, double[] dataSetY)
        {
            double meanX = 0, meanY = 0;
            double varX = 0, varY = 0, covXY = 0;
            // x and y represents the corresponding data values in the ith assumption of the statistical calculation
            double x = 0, y = 0;
            double varXHelper = 0, varYHelper = 0;
            double covXYHelper1 = 0, covXYHelper2 = 0;
            //refer to PE to create this equivalent algorithm
            // more details please refer to https://en.wikipedia.org/wiki/Estimation_of_covariance_matrices
            for (int i = 1; i <= dataSetX.Length; i++)
            {
                x = dataSetX[i - 1];
                y = dataSetY[i - 1];
                varXHelper = x - meanX;
                varYHelper = y - meanY;
                meanX = meanX + (varXHelper) / i;
                meanY = meanY + (varYHelper) / i;
                covXYHelper1 = x - meanX;
                covXYHelper2 = y - meanY;
                varX = varX + varXHelper * covXYHelper1;
                varY = varY + varYHelper * covXYHelper2;
                covXY = covXY + varXHelper * covXYHelper2;

            }

            // Dividing by n gives population variances; empty arrays give 0/0 = NaN, and a single
            // pair makes the sample covariance NaN.
            varX = varX / (dataSetX.Length);
            varY = varY / (dataSetY.Length);
            double pCovXY = covXY / dataSetX.Length;
            double sCovXY = covXY / (dataSetX.Length - 1);

            return new BasicStatistics(meanX, meanY, varX, varY, pCovXY, sCovXY);
        }

        public static PEValue GetSlope(BasicStatistics statistics)
        {
            // With the example above, 2/1 = 2.
            return GetPEValueSafe(() => statistics.CovXY / statistics.VarX, Resources.Slope);
        }

        /// <summary>
        /// MeanY minus slope times MeanX; with the example, 4 - 2*2 = 0.
        /// </summary>
        public static PEValue GetIntercept(BasicStatistics statistics)
        {
            // Calculate intercept
            // Mathematical formula: y = ax + b, where a = slope, b = intercept.
            return GetPEValueSafe(() =>  statistics.MeanY - statistics.CovXY / statistics.VarX * statistics.MeanX, Resources.Intercept);
        }

        public static PEValue GetCorrelationCoefficient(BasicStatistics statistics)
        {
            // With the example, 4/(1*4) = 1.
            return GetPEValueSafe(() => ((statistics.CovXY * statistics.CovXY) / (statistics.VarX * statistics.VarY)), Resources.Rsquare);
        }

        /// <summary>
        /// Double division by zero does not throw, so a constant X set yields infinity or NaN
        /// rather than an error PEValue.
        /// </summary>
        private static PEValue GetPEValueSafe(Func<double> calculation, string name)
        {
            try
            {
                return new PEValue(calculation(), name);
            }
            catch (Exception ex)
            {
                return new PEValue(ex);
            }
        }
    }
}
