/*
 * Helpers shared by the steam calculations: inclusive, lower-exclusive and fully exclusive range
 * checks, tolerance comparisons, and conversion between a vapor fraction and the matching
 * enthalpy, entropy or volume. The overloads for the unit structs compare in each struct's base
 * unit by calling the double versions. Fraction results come back wrapped as ISteamData so they
 * can be chained.
 */
using System;

namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
    internal static class PESteamExtensions
    {
        /// <summary>
        /// Reversed bounds or a NaN value give false. A NaN bound also gives false, because every
        /// comparison with NaN is false.
        /// </summary>
        public static bool IsInRange(this double value, double lowerBoundInclusive, double upperBoundInclusive)
        {
            if (lowerBoundInclusive > upperBoundInclusive || double.IsNaN(value))
                return false;

            return value >= lowerBoundInclusive && value <= upperBoundInclusive;
        }

        public static bool IsInRange(this SteamP value, SteamP lowerBoundInclusive, SteamP upperBoundInclusive)
        {
            return value.InMPa.IsInRange(lowerBoundInclusive.InMPa, upperBoundInclusive.InMPa);
        }

        public static bool IsInRange(this SteamT value, SteamT lowerBoundInclusive, SteamT upperBoundInclusive)
        {
            return value.InK.IsInRange(lowerBoundInclusive.InK, upperBoundInclusive.InK);
        }

        public static bool IsInRange(this SteamS value, SteamS lowerBoundInclusive, SteamS upperBoundInclusive)
        {
            return value.InkJkgK.IsInRange(lowerBoundInclusive.InkJkgK, upperBoundInclusive.InkJkgK);
        }

        public static bool IsInRange(this SteamH value, SteamH lowerBoundInclusive, SteamH upperBoundInclusive)
        {
            return value.InkJkg.IsInRange(lowerBoundInclusive.InkJkg, upperBoundInclusive.InkJkg);
        }

        /// <summary>
        /// Same rules as IsInRange, except that the lower bound itself is excluded: with bounds 0
        /// and 1, a value of 0 gives false and a value of 1 gives true.
        /// </summary>
        public static bool IsInRangeLowExc(this double value, double lowerBoundExclusive, double upperBoundInclusive)
        {
            if (lowerBoundExclusive > upperBoundInclusive || double.IsNaN(value))
                return false;

            return value > lowerBoundExclusive && value <= upperBoundInclusive;
        }

        public static bool IsInRangeLowExc(this SteamP value, SteamP lowerBoundExclusive, SteamP upperBoundInclusive)
        {
            return value.InMPa.IsInRangeLowExc(lowerBoundExclusive.InMPa, upperBoundInclusive.InMPa);
        }

        public static bool IsInRangeLowExc(this SteamT value, SteamT lowerBoundExclusive, SteamT upperBoundInclusive)
        {
            return value.InK.IsInRangeLowExc(lowerBoundExclusive.InK, upperBoundInclusive.InK);
        }

        /// <summary>
        /// Both bounds are excluded, so equal bounds never contain any value.
        /// </summary>
        public static bool IsInRangeExc(this double value, double lowerBoundExclusive, double upperBoundExclusive)
        {
            if (lowerBoundExclusive > upperBoundExclusive || double.IsNaN(value))
                return false;

            return value > lowerBoundExclusive && value < upperBoundExclusive;
        }

        public static bool IsInRangeExc(this SteamP value, SteamP lowerBoundExclusive, SteamP upperBoundExclusive)
        {
            return value.InMPa.IsInRangeExc(lowerBoundExclusive.InMPa, upperBoundExclusive.InMPa);
        }

        public static bool IsInRangeExc(this SteamT value, SteamT lowerBoundExclusive, SteamT upperBoundExclusive)
        {
            return value.InK.IsInRangeExc(lowerBoundExclusive.InK, upperBoundExclusive.InK);
        }

        public static bool IsInRangeExc(this SteamS value, SteamS lowerBoundExclusive, SteamS upperBoundExclusive)
        {
            return value.InkJkgK.IsInRangeExc(lowerBoundExclusive.InkJkgK, upperBoundExclusive.InkJkgK);
        }

        public static bool IsInRangeExc(this SteamH value, SteamH lowerBoundExclusive, SteamH upperBoundExclusive)
        {
            return value.InkJkg.IsInRangeExc(lowerBoundExclusive.InkJkg, upperBoundExclusive.InkJkg);
        }

        /// <summary>
        /// The comparison is strict: a difference exactly equal to the tolerance does not count as
        /// within it, and a zero tolerance always fails.
        /// </summary>
        public static bool IsWithinTolerance(this SteamS value, SteamS value2, SteamS tolerance)
        {
            return Math.Abs(value.InkJkgK - value2.InkJkgK) < tolerance.InkJkgK;
        }

        public static bool IsWithinTolerance(this SteamH value, SteamH value2, SteamH tolerance)
        {
            return Math.Abs(value.InkJkg - value2.InkJkg) < tolerance.InkJkg;
        }

        /// <summary>
        /// Returns how far the enthalpy lies from the liquid value toward the vapor value, clamped
        /// to [0, 1]. Example: h 1500, liquid 500, vapor 2500 gives 1000 / 2000 = 0.5, while h 3000
        /// gives 1.25, clamped to 1. Equal liquid and vapor values would divide by zero, so that
        /// case returns 1.
        /// </summary>
        public static ISteamData<SteamX> CalculateX(this SteamH enthalpy, SteamH enthalpyVapor, SteamH enthalpyLiquid)
        {
            if (enthalpyVapor.InkJkg == enthalpyLiquid.InkJkg)
                return new SteamX(1.0).AsSteamData();
            return CalculateX((enthalpy.InkJkg - enthalpyLiquid.InkJkg) / (enthalpyVapor.InkJkg - enthalpyLiquid.InkJkg));
        }

        /// <summary>
        /// Same as the enthalpy overload, but using entropies.
        /// </summary>
        public static ISteamData<SteamX> CalculateX(this SteamS entropy, SteamS entropyVapor, SteamS entropyLiquid)
        {
            if (entropyVapor.InkJkgK == entropyLiquid.InkJkgK)
                return new SteamX(1.0).AsSteamData();

            return CalculateX((entropy.InkJkgK - entropyLiquid.InkJkgK) / (entropyVapor.InkJkgK - entropyLiquid.InkJkgK));
        }

        /// <summary>
        /// Inverse of CalculateX: a linear mix between the liquid and vapor values. Example: x
        /// 0.25, vapor 2500, liquid 500 gives 2000 * 0.25 + 500 = 1000. When the liquid value is
        /// not below the vapor value, the vapor value is returned unchanged, whatever the fraction.
        /// </summary>
        public static ISteamData<SteamH> CalculateFraction(this SteamX vaporFraction, SteamH enthalpyVapor, SteamH enthalpyLiquid)
        {
            if (enthalpyLiquid.InkJkg >= enthalpyVapor.InkJkg)
                return enthalpyVapor.AsSteamData();
            return new SteamH(CalculateFraction(vaporFraction.InFrac, enthalpyVapor.InkJkg, enthalpyLiquid.InkJkg)).AsSteamData();
        }

        public static ISteamData<SteamS> CalculateFraction(this SteamX vaporFraction, SteamS entropyVapor, SteamS entropyLiquid)
        {
            if (entropyLiquid.InkJkgK >= entropyVapor.InkJkgK)
                return entropyVapor.AsSteamData();
            return new SteamS(CalculateFraction(vaporFraction.InFrac, entropyVapor.InkJkgK, entropyLiquid.InkJkgK)).AsSteamData();
        }

        public static ISteamData<SteamV> CalculateFraction(this SteamX vaporFraction, SteamV volumeVapor, SteamV volumeLiquid)
        {
            if (volumeLiquid.Inm3kg >= volumeVapor.Inm3kg)
                return volumeVapor.AsSteamData();
            return new SteamV(CalculateFraction(vaporFraction.InFrac, volumeVapor.Inm3kg, volumeLiquid.Inm3kg)).AsSteamData();
        }

        /// <summary>
        /// The fraction is not clamped here, so a fraction outside [0, 1] extrapolates past either
        /// end.
        /// </summary>
        private static double CalculateFraction(double fraction, double greater, double smaller)
        {
            return ((greater - smaller) * fraction + smaller);
        }

        private static ISteamData<SteamX> CalculateX(double quantity)
        {
            // Clamping keeps the quality inside [0, 1]. Math.Max returns NaN for a NaN quantity,
            // so NaN passes through both steps.
            quantity = Math.Max(0.0, quantity);
            quantity = Math.Min(1.0, quantity);
            return new SteamX(quantity).AsSteamData();
        }
    }
}
