/*
 * Picks round linear axis limits for a data range. PIDatAutoScl looks for a step in a
 * power-of-ten-times-multiplier sequence that covers the range in no more than the requested
 * number of intervals, and returns the limits as whole multiples of that step. The static helpers
 * generate the step sequence and work out the limits, while the instance fields hold the working
 * state of one call.
 */
namespace OSIsoft.PISymbols.Symbols
{
    using System;
    using OSIsoft.PISymbols.Symbols;

    public class AutoRange
    {
        const int MltSetLen = 9;

        /// <summary>
        /// kecNxtNiceNbr wraps its index at MltSetLen, which matches this array's length.
        /// </summary>
        public double[] mltSet = new double[] { 0.01, 0.1, 1, 2, 5, 10, 20, 50, 100 };
        double dDatMin; double dDatMax; long nbrInt; double dIntSiz;
        long mltInx; double dPwrOTen; double dNiceNbr; long loMlt; long hiMlt;

        public AutoRange()
        {
        }

        /// <summary>
        /// Returns 0 on success, -1 when typ is not 3, -2 for an empty or inverted range, -3 when
        /// fewer than 2 intervals are asked for, and -4 for NaN or infinite bounds. Example: 3 to
        /// 97 in 5 intervals gives a size of 18.8, then steps 10, 1, 10 and 20, so the step is 20,
        /// with limits 0 and 100 and 5 intervals.
        /// </summary>
        public int PIDatAutoScl(double datMin, double datMax, long typ, long nbrIntCon, ref double sclMin, ref double sclMax, ref long rtnInt)
        {
            dDatMin = datMin; dDatMax = datMax; nbrInt = nbrIntCon;
            // Check input parameters                               
            if (dDatMin >= dDatMax) { return -2; }; if (nbrInt < 2) { return -3; }
            if (double.IsNaN(datMin) || double.IsNaN(datMax) ||
                double.IsNegativeInfinity(datMin) || double.IsPositiveInfinity(datMin) ||
                double.IsNegativeInfinity(datMax) || double.IsPositiveInfinity(datMax))
            { return -4; }

            if (typ == 3)                                    	// 3 == LINEAR Scaling                        
            {
                dIntSiz = (dDatMax - dDatMin) / nbrInt;         // Determine the interval size.  
                if (dIntSiz == 0.0) { return -2; }              // Check for TRIVIAL range condition
                // Find the first Nice Number (NN) that is
                // greater or equal to the desired interval 
                // size.
                dNiceNbr = kecFrstNiceNbr(dIntSiz, ref mltInx, ref dPwrOTen);
                // Walks the sequence until the step is at least the requested interval size.
                while (dNiceNbr < dIntSiz)
                {
                    dNiceNbr = kecNxtNiceNbr(ref mltSet, MltSetLen, ref mltInx, ref dPwrOTen);
                }
                // Calculate the new scale limits using the NN.
                kecCalcExtScl(dDatMin, dDatMax, dNiceNbr, ref loMlt, ref hiMlt);
                // Rounding the limits outward can still need more intervals than requested, so the
                // loop moves to larger steps until the count fits.
                while ((hiMlt - loMlt) > nbrInt)               	// Does number of ints exceed the number requested?
                {
                    dNiceNbr = kecNxtNiceNbr(ref mltSet, MltSetLen, ref mltInx, ref dPwrOTen);
                    // Reset the new scale limits.
                    kecCalcExtScl(dDatMin, dDatMax, dNiceNbr, ref loMlt, ref hiMlt);
                }
                sclMin = Convert.ToDouble(loMlt) * dNiceNbr;    // scale minimum
                sclMax = Convert.ToDouble(hiMlt) * dNiceNbr;    // scale maximum
                rtnInt = (hiMlt - loMlt);                       // number of intervals
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Starts from the power of ten at or below the size; the extra check raises it when Log10
        /// rounds just under an exact power. The multiplier index is reset to 0.
        /// </summary>
        public static Double kecFrstNiceNbr(Double dIntSiz, ref long mltInx, ref Double dPwrOTen)
        {
            long ten = (long)Math.Floor(Math.Log10(dIntSiz));
            dPwrOTen = kecPwr(10, ten);

            if ((dPwrOTen * 10) <= dIntSiz)
                dPwrOTen = dPwrOTen * 10;

            mltInx = 0;
            return dPwrOTen;
        }
        /// <summary>
        /// Advances the index; past the end it wraps to 0 and multiplies the power of ten by 10.
        /// </summary>
        public static Double kecNxtNiceNbr(ref Double[] dMltSet, int nbrSet, ref long mltInx, ref Double dPwrOTen)
        {
            if (++mltInx >= nbrSet)
            {
                mltInx = 0;
                dPwrOTen = dPwrOTen * 10;
            }
            return dMltSet[mltInx] * dPwrOTen;
        }

        /// <summary>
        /// loMlt is the largest count with loMlt*step &lt;= min and hiMlt the smallest with
        /// hiMlt*step &gt;= max; the follow-up checks correct floating-point rounding of the
        /// division. For example, min 3, max 97 and step 20 give 0 and 5.
        /// </summary>
        private static void kecCalcExtScl(Double dDatMin, Double dDatMax, Double dNiceNbr, ref long loMlt, ref long hiMlt)
        {
            loMlt = (long)Math.Floor(dDatMin / dNiceNbr);
            if ((loMlt + 1) * dNiceNbr <= dDatMin)
                loMlt = (loMlt + 1);
            hiMlt = (long)Math.Ceiling(dDatMax / dNiceNbr);
            if ((hiMlt - 1) * dNiceNbr >= dDatMax)
                hiMlt = (hiMlt - 1);
        }

        /// <summary>
        /// Exponentiation by squaring over the exponent's bits; a negative exponent uses the
        /// reciprocal base, so 10 to the power -2 becomes 0.1 squared, which is 0.01.
        /// </summary>
        private static double kecPwr(double dRoot, long exponent)
        {

            if (exponent < 0)
            {
                dRoot = 1.0 / dRoot;
                exponent = -exponent;
            }

            double ret = 1.0;
            while (exponent != 0)
            {
                if ((exponent & 1) == 1) ret *= dRoot;
                exponent >>= 1;
                if (exponent != 0) dRoot *= dRoot;
            }
            return ret;
        }
    }
}
