using System;
using System.Linq;

// ReSharper disable CompareOfFloatsByEqualityOperator

namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
    // IF-97 calculations: saturation line
    internal class PESteamRegion4 : PESteamRegionBase
    {
        #region Constants

        /// <summary>
        /// Upper end of the saturation line; above this pressure liquid and vapour no longer
        /// coexist.
        /// </summary>
        internal static readonly SteamP IterationMaxP = new SteamP(22.063);  // Critical pressure
        internal static readonly double IterationTol = 1E-5;                 // iteration tolerance

        // Region 4 IF-97 constants
        private static readonly double[] N = new double[]
        {
                                System.Double.NaN,      // 0
                                1167.05214527670,       // 1
                               -724213.167032060,       // 2
                                 -17.0738469400920,     // 3
                               12020.8247024700,        // 4
                          -3232555.0322333000,          // 5
                                    14.9151086135300,   // 6
                               -4823.2657361591000,     // 7
                              405113.4054205700,        // 8
                                   -0.238555575678490,  // 9
                                  650.175348447980,     // 10
        };

        private static readonly double TstarInK = 1.0;
        private static readonly double PstarInMPa = 1.0;

        #endregion

        #region region 4 Constraints
        public static bool IsPHInRange(SteamP pressure, SteamH enthalpy)
        {
            // pmin <= pressure <= pmax
            if (!pressure.IsInRange(PESteamRegions.PsatMin, PESteamRegions.PsatMax))
            {
                return false;
            }

            // tsatObj is the lowest temperature in region 3
            SteamT tsatObj = new SteamT(623.15);
            // Saturation pressure at 623.15 K splits the check in two: at or below it the
            // two-phase bounds come straight from regions 1 and 2 at the actual saturation
            // temperature, above it region 3 takes over the saturated states.
            var psatObj = PsatTImpl(tsatObj);

            // if pressure <= psat, vapor exist
            if (pressure.IsInRange(PESteamRegions.PsatMin, psatObj))
            {
                // temperature = TsatP(pressure)
                SteamT tsat = TsatPImpl(pressure);

                // hpt1 <= enthalpy <= hpt2
                if (enthalpy.IsInRange(PESteamRegion1.HPTImpl( pressure, tsat), PESteamRegion2.HPTImpl( pressure, tsat)))
                {
                    return true;
                }

            }
            else if (pressure.IsInRangeLowExc( psatObj, PESteamRegions.PsatMax))
            {
                // hpt1 <= enthalpy <= hpt2
                if (enthalpy.IsInRange( PESteamRegion1.HPTImpl( psatObj, tsatObj), PESteamRegion2.HPTImpl( psatObj, tsatObj)))
                {
                    // region 3 is in the 2 phase border between region 1 and 2
                    // temperature for region 1 and 2 at 16.53MPa are the same and
                    //temperature at region 4 and region 3 at 16.53MPa are the same
                    SteamP psat3 = PESteamBP3Sat.P(enthalpy);

                    // Above psatObj the two-phase dome narrows and borders region 3, so the
                    // enthalpy bounds taken at psatObj are only a first filter; the pressure must
                    // also lie at or below the saturation pressure of the region 3 boundary for
                    // this enthalpy.
                    return pressure.InMPa <= psat3.InMPa;
                }
            }

            return false;
        }

        public static bool IsPSInRange(SteamP pressure, SteamS entropy)
        {
            // pmin <= pressure <= pmax
            if (!pressure.IsInRange(PESteamRegions.PsatMin, PESteamRegions.PsatMax))
            {
                return false;
            }

            // tsatObj is the lowest temperature in region 3
            SteamT tsatObj = new SteamT(623.15);
            // Same split as IsPHInRange: at or below this pressure the bounds come from regions 1
            // and 2 at Tsat(p), above it region 3 limits the zone.
            var psatObj = PsatTImpl(tsatObj);

            // if pressure <= psat, vapor exist
            if (pressure.IsInRange(PESteamRegions.PsatMin, psatObj))
            {
                // temperature = TsatP(pressure)
                SteamT tsat = TsatPImpl(pressure);

                // spt1 <= entropy <= spt2
                if (entropy.IsInRange(PESteamRegion1.SPTImpl(pressure, tsat), PESteamRegion2.SPTImpl(pressure, tsat)))
                {
                    return true;
                }

            }
            else if (pressure.IsInRangeLowExc(psatObj, PESteamRegions.PsatMax))
            {
                // spt1 <= entropy <= spt2
                if (entropy.IsInRange(PESteamRegion1.SPTImpl(psatObj, tsatObj), PESteamRegion2.SPTImpl(psatObj, tsatObj)))
                {
                    // region 3 is in the 2 phase border between region 1 and 2
                    // temperature for region 1 and 2 at 16.53MPa are the same and
                    //temperature at region 4 and region 3 at 16.53MPa are the same
                    SteamP psat3 = PESteamBP3Sat.P(entropy);

                    // Same rule as the enthalpy check: between psatObj and PsatMax the state is
                    // two-phase only when pressure does not exceed the region 3 boundary pressure
                    // for this entropy.
                    return pressure.InMPa <= psat3.InMPa;
                }
            }

            return false;
        }
        #endregion

        #region Ts(p)

        public override ISteamData<SteamP> PSatT(SteamT temperature)
        {
            return PsatTImpl(temperature).AsSteamData();
        }
        public override ISteamData<SteamT> TsatP(SteamP pressure)
        {
            return TsatPImpl(pressure).AsSteamData();
        }

        #endregion

        #region Interface Extension Member Function implementation delegation

        public override ISteamData<SteamT> TPH(SteamP pressure, SteamH enthalpy)
        {
            // On the saturation line temperature depends only on pressure, so enthalpy is not
            // used.
            return TsatP(pressure);
        }

        public override ISteamData<SteamT> TPS(SteamP pressure, SteamS entropy)
        {
            // On the saturation line temperature depends only on pressure, so entropy is not used.
            return TsatP(pressure);
        }

        public override ISteamData<SteamS> SPH(SteamP pressure, SteamH enthalpy)
        {
            // Saturated entropy is interpolated by the vapour fraction x, which comes from where
            // the enthalpy falls between the liquid and vapour saturated enthalpies. Any step that
            // yields no data ends the chain with no result.
            return from vaporRegion in PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Vapor)
                   from liquidRegion in PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Liquid)
                   from hVapor in vaporRegion.HsatP(pressure, SaturationState.Vapor)
                   from hLiquid in liquidRegion.HsatP(pressure, SaturationState.Liquid)
                   from x in enthalpy.CalculateX(hVapor, hLiquid)
                   from sVapor in vaporRegion.SsatP(pressure, SaturationState.Vapor)
                   from sLiquid in liquidRegion.SsatP(pressure, SaturationState.Liquid)
                   from s in x.CalculateFraction(sVapor, sLiquid)
                   select s;
        }

        public override ISteamData<SteamV> VPH(SteamP pressure, SteamH enthalpy)
        {
            // Same as SPH, but the vapour fraction is applied to the saturated specific volumes.
            return from vaporRegion in PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Vapor)
                   from liquidRegion in PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Liquid)
                   from hVapor in vaporRegion.HsatP(pressure, SaturationState.Vapor)
                   from hLiquid in liquidRegion.HsatP(pressure, SaturationState.Liquid)
                   from x in enthalpy.CalculateX(hVapor, hLiquid)
                   from vVapor in vaporRegion.VsatP(pressure, SaturationState.Vapor)
                   from vLiquid in liquidRegion.VsatP(pressure, SaturationState.Liquid)
                   from v in x.CalculateFraction(vVapor, vLiquid)
                   select v;
        }

        public override ISteamData<SteamH> HPS(SteamP pressure, SteamS entropy)
        {
            // Here the vapour fraction comes from entropy, and saturated enthalpy is interpolated
            // from it.
            return from vaporRegion in PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Vapor)
                   from liquidRegion in PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Liquid)
                   from sVapor in vaporRegion.SsatP(pressure, SaturationState.Vapor)
                   from sLiquid in liquidRegion.SsatP(pressure, SaturationState.Liquid)
                   from x in entropy.CalculateX(sVapor, sLiquid)
                   from hVapor in vaporRegion.HsatP(pressure, SaturationState.Vapor)
                   from hLiquid in liquidRegion.HsatP(pressure, SaturationState.Liquid)
                   from h in x.CalculateFraction(hVapor, hLiquid)
                   select h;
        }

        public override ISteamData<SteamV> VPS(SteamP pressure, SteamS entropy)
        {
            // The vapour fraction comes from entropy, and saturated specific volume is
            // interpolated from it.
            return from vaporRegion in PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Vapor)
                   from liquidRegion in PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Liquid)
                   from sVapor in vaporRegion.SsatP(pressure, SaturationState.Vapor)
                   from sLiquid in liquidRegion.SsatP(pressure, SaturationState.Liquid)
                   from x in entropy.CalculateX(sVapor, sLiquid)
                   from vVapor in vaporRegion.VsatP(pressure, SaturationState.Vapor)
                   from vLiquid in liquidRegion.VsatP(pressure, SaturationState.Liquid)
                   from v in x.CalculateFraction(vVapor, vLiquid)
                   select v;
        }
        #endregion

        #region Ts(p) implementation helper functions

        // Equation 31, 32
        // represents psat(T), given a T, find the psat that corresponds
        // assuming that T is a constant term for a given p
        // given a temperature, find the pressure based on the function below:
        // s = -b +/- (b * b - 4ac)^(0.5) / 2c
        // where:
        //  b = n3*Theta^2 + n4*Theta + n5;
        //  c = n6*Theta^2 + n7*Theta + n8;
        // THEREFORE, the contraint is (b * b - 4ac) must be > 0
        // otherwise there are imaginary terms involved (BECAUSE: sqrt(-1) = i)
        // that do NOT exist in real scenarios
        internal static SteamP PsatTImpl(SteamT saturatedTemperature)
        {
            // The order matters: the coefficients all depend on theta, which carries the n9/(T -
            // n10) correction term.
            var theta = Theta(saturatedTemperature);
            var a = A(theta);
            var b = B(theta);
            var c = C(theta);
            // Uses the rationalised root form 2c/(-b + sqrt(b^2 - 4ac)) and raises it to the
            // fourth power, because the root gives beta = p^0.25. A negative discriminant produces
            // NaN, not an exception.
            return new SteamP(PstarInMPa * Math.Pow((2 * c / (-b + Math.Sqrt((Math.Pow(b, 2)) - 4 * a * c))), 4));
        }

        // given a pressure in formulation form (32), we can calculate s = beta,
        // and solve for t

        // we can re-write as a quadratic equation as follows:
        // t = [-b +/- (b * b - 4ac)^(0.5)] / 2c
        // where:
        //  a = beta^2 + n3 * beta + n6
        //  b = n1 * beta^2 + n4 * beta + n7
        //  c = n2 * beta^2 + n5 * beta + n8
        internal static SteamT TsatPImpl(SteamP saturatedPressure)
        {
            var beta = Beta(saturatedPressure);
            var a = E(beta);
            var b = F(beta);
            var c = G(beta);

            // Takes the negative root of the quadratic in E, F, G; the result is an intermediate
            // value, not yet a temperature, and is resolved into T in the next step.
            var t = 2 * c / (-b - Math.Pow((b * b - 4.0 * a * c), 0.5));

            // Undoes the Theta substitution: Theta = T + n9/(T - n10) rearranges to T^2 - (n10 +
            // Theta)T + (n9 + n10*Theta) = 0, and the smaller root is taken. A negative
            // discriminant yields NaN rather than an exception.
            return new SteamT(TstarInK * 0.5 * (N[10] + t - Math.Pow(Math.Pow(N[10] + t, 2) - 4.0 * (N[9] + N[10] * t), 0.5)));
        }

        // section 8.1, Eq.31
        private static double Theta(SteamT temperature)
        {
            // With TstarInK = 1, this equals T + n9/(T - n10), with T in kelvin.
            return (temperature.InK / TstarInK) + (N[9] / ((temperature.InK / TstarInK) - N[10]));
        }

        // section 8.2, Eq.32
        private static double Beta(SteamP pressure)
        {
            // With PstarInMPa = 1, beta is the fourth root of pressure in MPa, so 16 MPa gives
            // beta = 2.
            return Math.Pow((pressure.InMPa / PstarInMPa), 0.25);
        }

        // Equation (33, 34, 35)
        // note eq(33) -> eq(35) is a range on eq(31)
        // A, B, C are coefficient used in the below equation:
        // (theta^2) * A + theta * B + C = 0
        private static double A(double theta)
        {
            return theta * theta + N[1] * theta + N[2];
        }
        private static double B(double theta)
        {
            return N[3] * theta * theta + N[4] * theta + N[5];
        }
        private static double C(double theta)
        {
            return N[6] * theta * theta + N[7] * theta + N[8];
        }

        // Equation (36, 37, 38)
        // note eq(36) -> eq(38) is a range on eq(32)
        // E,F,G are coefficients used in t^2 * E + t * F + G = 0
        private static double E(double beta)
        {
            return beta * beta + beta * N[3] + N[6];
        }
        private static double F(double beta)
        {
            return N[1] * beta * beta + N[4] * beta + N[7];
        }
        private static double G(double beta)
        {
            return N[2] * beta * beta + N[5] * beta + N[8];
        }

        #endregion

    }

}
