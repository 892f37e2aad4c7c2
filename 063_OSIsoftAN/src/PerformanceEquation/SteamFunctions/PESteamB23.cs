using System;

namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
    /// <summary>
    /// International Association for the Properties of Water and Steam (Released Aug. 2007)
    /// Revised Supplementary Release on Backward Equations for Pressure as a Function of Enthalpy and Entropy p(h, s) to the IF97 Formulations.
    /// 
    /// http://www.iapws.org/relguide/Supp-phs3-2014.pdf
    /// </summary>
    /// <remarks>
    /// Source code is based on http://www.iapws.org/relguide/Supp-phs3-2014.pdf
    /// Equation B23
    /// </remarks>
    internal class PESteamB23
    {
        internal static readonly SteamT TMin = new SteamT(623.15);
        internal static readonly SteamT TMax = new SteamT(863.15);

        /// <summary>
        /// Coefficients use 1-based indices to match the published equation numbering, so slot 0 is
        /// a NaN placeholder and must never be read.
        /// </summary>
        private static readonly double[] N = { Double.NaN, 0.34805185628969000E+003, -0.11671859879975000E+001, 0.10192970039326000E-002, 0.57254459862746000E+003, 0.13918839778870000E+002 };

        public static SteamP P(SteamT temperature)
        {
            // Quadratic in kelvin; the result is read as megapascals by the inverse below.
            return new SteamP(N[1] + N[2] * temperature.InK + N[3] * temperature.InK * temperature.InK);
        }
        public static SteamT T(SteamP pressure)
        {
            // Inverse of the quadratic; below N[5] MPa the square root argument is negative and
            // the result is NaN.
            return new SteamT(N[4] + Math.Pow((pressure.InMPa - N[5]) / N[3], 0.5));
        }

        #region helpers
        /// <summary>
        /// Excludes TMin but includes TMax.
        /// </summary>
        public static bool IsInB23RangeTMinExc(SteamT temperature)
        {
            return temperature.IsInRangeLowExc(TMin, TMax);
        }
        public static bool IsInB23RangeTMinInc(SteamT temperature)
        {
            return temperature.IsInRange(TMin, TMax);
        }
        #endregion
    }
}
