using System;

namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
    internal class PESteamBP3Sat
    {
        private static readonly double PStar = 22.0;
        private static readonly double HStar = 2600.0;
        private static readonly double SStar = 5.2;

        /// <summary>
        /// The tables are read from index 1, so element 0 of each is never used. The three arrays
        /// of a set must stay the same length.
        /// </summary>
        private static readonly int[] Ih = new int[] { int.MinValue, 0, 1, 1, 1, 1, 5, 7, 8, 14, 20, 22, 24, 28, 36 };
        private static readonly int[] Jh = new int[] { int.MinValue, 0, 1, 3, 4, 36, 3, 0, 24, 16, 16, 3, 18, 8, 24 };
        private static readonly double[] Nh = new double[] { double.NaN, 0.600073641753024, -9.36203654849857, 24.6590798594147, -107.014222858224, -9.15821315805768E+13, -8623.32011700662, -23.5837344740032, 2.52304969384128E+17, -3.89718771997719E+18, -3.33775713645296E+22, 3.56499469636328E+10, -1.48547544720641E+26, 3.30611514838798E+18, 8.13641294467829E+37 };

        private static readonly int[] Is = new int[] { int.MinValue, 0, 1, 1, 4, 12, 12, 16, 24, 28, 32 };
        private static readonly int[] Js = new int[] { int.MinValue, 0, 1, 32, 7, 4, 14, 36, 10, 0, 18 };
        private static readonly double[] Ns = new double[] { double.NaN, 0.639767553612785, -12.9727445396014, -2.24595125848403E+15, 1.77466741801846E+06, 7.17079349571538E+09, -3.78829107169011E+17, -9.55586736431328E+34, 1.87269814676188E+23, 1.19254746466473E+11, 1.10649277244882E+36 };

        public static SteamP P(SteamH enthalpy)
        {
            var sum = 0.0;
            // Example: 2600 kJ/kg gives 1.0, so every term uses the bases 1.0 - 1.02 = -0.02 and
            // 1.0 - 0.608 = 0.392.
            var hStarDimless = enthalpy.InkJkg / HStar;
            for (var i = 1; i < Nh.Length; ++i)
            {
                sum += Nh[i] * Math.Pow(hStarDimless - 1.02, Ih[i]) * Math.Pow(hStarDimless - 0.608, Jh[i]);
            }

            // SteamP(double) stores MPa, so the scaled sum is taken as MPa.
            return new SteamP(PStar * sum);
        }

        public static SteamP P(SteamS entropy)
        {
            var sum = 0.0;
            var sStarDimless = entropy.InkJkgK / SStar;
            for (var i = 1; i < Ns.Length; ++i)
            {
                sum += Ns[i] * Math.Pow(sStarDimless - 1.03, Is[i]) * Math.Pow(sStarDimless - 0.699, Js[i]);
            }

            return new SteamP(PStar * sum);
        }
    }
}
