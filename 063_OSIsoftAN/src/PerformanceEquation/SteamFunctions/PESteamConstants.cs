/*
 * Holds the IF97 specific gas constant of water in two unit scales.
 */
namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
    internal static class PESteamConstants
    {
        public static readonly double RinJ = 461.526;
        /// <summary>
        /// Equals RinJ divided by 1000, for formulas working in kilojoules.
        /// </summary>
        public static readonly double RinkJ = 0.461526;
    }
}
