/*
 * Computes specific volume, enthalpy and entropy in this region from pressure and temperature,
 * using a dimensionless function Gamma of reduced pressure and reduced temperature and its two
 * partial derivatives. Queries by pressure with enthalpy or entropy first get a temperature from
 * PESteamRegion1Backward. They then chain to the pressure-temperature formulas with query syntax,
 * so a failed step passes through as None. The range checks bound the region by TMin, TMax, PMax
 * and the saturation line from PESteamRegion4, and the saturation methods answer only for the
 * liquid state.
 */
using System;

namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
    internal class PESteamRegion1 : PESteamRegionBase
    {
        internal static readonly SteamT TMin = PESteamRegions.TsatMin;
        internal static readonly SteamT TMax = new SteamT(623.15);
        internal static readonly SteamP PMax = PESteamRegions.PMax;

        /// <summary>
        /// The lower pressure limit is not fixed: it is the saturation pressure at the given
        /// temperature, so the allowed pressure band depends on temperature.
        /// </summary>
        internal static readonly Func<SteamT, SteamP> PMin = (temp) => { return PESteamRegion4.PsatTImpl(temp); };

        /// <summary>
        /// Temperatures up to 0.05 K outside [TMin, TMax] are moved onto the nearer limit by
        /// SnapTemperatureToBoundary.
        /// </summary>
        private static readonly SteamT OuterBoundaryTemperatureTol = new SteamT(0.05);
        /// <summary>
        /// Absolute margins that let IsPSInRange and IsPHInRange accept values a hair below the
        /// value at TMin.
        /// </summary>
        private static readonly SteamS SToleranceForBoundary = new SteamS(0.000001);
        private static readonly SteamH HToleranceForBoundary = new SteamH(0.000001);

        private static readonly double[] N = new double[] { double.NaN, 0.14632971213167, -0.84548187169114, -3.756360367204, 3.3855169168385, -0.95791963387872, 0.15772038513228, -0.016616417199501, 0.00081214629983568, 0.00028319080123804, -0.00060706301565874, -0.018990068218419, -0.032529748770505, -0.021841717175414, -0.00005283835796993, -0.00047184321073267, -0.00030001780793026, 0.000047661393906987, -0.0000044141845330846, -7.2694996297594e-16, -0.000031679644845054, -0.0000028270797985312, -8.5205128120103e-10, -0.0000022425281908, -6.5171222895601e-7, -1.4341729937924e-13, -0.00000040516996860117, -1.2734301741641e-9, -1.7424871230634e-10, -6.8762131295531e-19, 1.4478307828521E-20, 2.6335781662795E-23, -1.1947622640071E-23, 1.8228094581404E-24, -9.3537087292458E-26 };
        private static readonly int[] I = new int[] { int.MinValue, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 3, 3, 3, 4, 4, 4, 5, 8, 8, 21, 23, 29, 30, 31, 32 };
        private static readonly int[] J = new int[] { int.MinValue, -2, -1, 0, 1, 2, 3, 4, 5, -9, -7, -1, 0, 1, 3, -3, 0, 1, 3, 17, -4, 0, 6, -5, -2, 10, -8, -11, -6, -29, -31, -38, -39, -40, -41 };

        /// <summary>
        /// Tstar is divided by the temperature, and pressure is divided by Pstar. Example: 500 K
        /// gives tau = 2.772, and 16.53 MPa gives pi = 1.
        /// </summary>
        private static readonly double TstarInK = 1386;
        private static readonly double PstarInMPa = 16.53;

        /// <summary>
        /// Both bounds are inclusive, and the pressure floor is the saturation pressure at the
        /// given temperature.
        /// </summary>
        public static bool IsPTInRange(SteamP pressure, SteamT temperature)
        {
            return temperature.IsInRange(TMin, TMax) && pressure.IsInRange(PMin(temperature), PMax);
        }

        /// <summary>
        /// Pressure must lie between PESteamRegions.PsatMin and PMax. Enthalpy must be at least the
        /// value at TMin, or within HToleranceForBoundary of it.
        /// </summary>
        public static bool IsPHInRange(SteamP pressure, SteamH enthalpy)
        {
            if (!pressure.IsInRange(PESteamRegions.PsatMin, PMax))
                return false;

            var boundaryHAtMax = HPTImpl(pressure, TMin);
            if (enthalpy.InkJkg >= boundaryHAtMax.InkJkg || enthalpy.IsWithinTolerance(boundaryHAtMax, HToleranceForBoundary))
            {
                // Below the saturation pressure at TMax, the upper limit is the enthalpy at this
                // pressure's saturation temperature, inclusive. At or above that pressure, the
                // limit is the enthalpy at TMax, exclusive.
                if (pressure.InMPa < PESteamRegion4.PsatTImpl(TMax).InMPa)
                    return enthalpy.InkJkg <= HPTImpl(pressure, PESteamRegion4.TsatPImpl(pressure)).InkJkg;
                else
                    return enthalpy.InkJkg < HPTImpl(pressure, TMax).InkJkg;
            }

            return false;
        }

        /// <summary>
        /// Same structure as IsPHInRange, using entropy and SToleranceForBoundary.
        /// </summary>
        public static bool IsPSInRange(SteamP pressure, SteamS entropy)
        {
            if (!pressure.IsInRange(PESteamRegions.PsatMin, PMax))
                return false;

            var boundarySAtMax = SPTImpl(pressure, TMin);
            if (entropy.InkJkgK >= boundarySAtMax.InkJkgK || entropy.IsWithinTolerance(boundarySAtMax, SToleranceForBoundary))
            {
                if (pressure.InMPa < PESteamRegion4.PsatTImpl(TMax).InMPa)
                    return entropy.InkJkgK <= SPTImpl(pressure, PESteamRegion4.TsatPImpl(pressure)).InkJkgK;
                else
                    return entropy.InkJkgK < SPTImpl(pressure, TMax).InkJkgK;
            }

            return false;
        }

        /// <summary>
        /// The backward equations give the temperature directly from pressure and enthalpy, and the
        /// other pressure-enthalpy and pressure-entropy methods build on this result.
        /// </summary>
        public override ISteamData<SteamT> TPH(SteamP pressure, SteamH enthalpy)
        {
            return PESteamRegion1Backward.T(pressure, enthalpy);
        }

        public override ISteamData<SteamT> TPS(SteamP pressure, SteamS entropy)
        {
            return PESteamRegion1Backward.T(pressure, entropy);
        }

        /// <summary>
        /// If TPH returns None, VPT is never called and the error is carried into the result.
        /// </summary>
        public override ISteamData<SteamV> VPH(SteamP pressure, SteamH enthalpy)
        {
            return
                from t in TPH(pressure, enthalpy)
                from v in VPT(pressure, t)
                select v;
        }

        public override ISteamData<SteamV> VPS(SteamP pressure, SteamS entropy)
        {
            return
                from t in TPS(pressure, entropy)
                from v in VPT(pressure, t)
                select v;
        }

        public override ISteamData<SteamS> SPH(SteamP pressure, SteamH enthalpy)
        {
            return
                from t in TPH(pressure, enthalpy)
                from s in SPT(pressure, t)
                select s;
        }

        public override ISteamData<SteamH> HPS(SteamP pressure, SteamS entropy)
        {
            return
                from t in TPS(pressure, entropy)
                from h in HPT(pressure, t)
                select h;
        }

        /// <summary>
        /// VPT, HPT and SPT snap the temperature onto the boundary before calling the Impl method,
        /// then wrap the result; the Impl methods themselves do no snapping.
        /// </summary>
        public override ISteamData<SteamV> VPT(SteamP pressure, SteamT temperature)
        {
            var origTemperature = SnapTemperatureToBoundary(temperature);
            return VPTImpl(pressure, origTemperature).AsSteamData();
        }

        public override ISteamData<SteamH> HPT(SteamP pressure, SteamT temperature)
        {
            var origTemperature = SnapTemperatureToBoundary(temperature);
            return HPTImpl(pressure, origTemperature).AsSteamData();
        }

        public override ISteamData<SteamS> SPT(SteamP pressure, SteamT temperature)
        {
            var origTemperature = SnapTemperatureToBoundary(temperature);
            return SPTImpl(pressure, origTemperature).AsSteamData();
        }

        /// <summary>
        /// Only the liquid side of saturation belongs to this region, so asking for vapor returns a
        /// None error instead of a value.
        /// </summary>
        public override ISteamData<SteamV> VsatP(SteamP pressure, SaturationState state)
        {
            if (state == SaturationState.Liquid)
                return VPT(pressure, PESteamRegion4.TsatPImpl(pressure));
            else
                return new None<SteamV>(SteamErrors.SaturatedVaporInWaterRegion);
        }

        public override ISteamData<SteamH> HsatP(SteamP pressure, SaturationState state)
        {
            if (state == SaturationState.Liquid)
                return HPT(pressure, PESteamRegion4.TsatPImpl(pressure));
            else
                return new None<SteamH>(SteamErrors.SaturatedVaporInWaterRegion);
        }

        public override ISteamData<SteamS> SsatP(SteamP pressure, SaturationState state)
        {
            if (state == SaturationState.Liquid)
                return SPT(pressure, PESteamRegion4.TsatPImpl(pressure));
            else
                return new None<SteamS>(SteamErrors.SaturatedVaporInWaterRegion);
        }

        /// <summary>
        /// Computes v = R * T * pi * dGamma/dpi / p. It uses PESteamConstants.RinJ with pressure in
        /// Pa, whereas HPTImpl and SPTImpl use RinkJ and need no pressure division.
        /// </summary>
        internal static SteamV VPTImpl(SteamP pressure, SteamT temperature)
        {
            var piReduced = ReducedPressure(pressure);
            var tauReduced = ReducedTemperature(temperature);
            return new SteamV(PESteamConstants.RinJ * temperature.InK  * piReduced * DgammaDpi(piReduced, tauReduced) / pressure.In_Pa);
        }

        /// <summary>
        /// Computes h = R * T * tau * dGamma/dtau without snapping, so the range checks evaluate it
        /// at the exact temperatures they pass.
        /// </summary>
        internal static SteamH HPTImpl(SteamP pressure, SteamT temperature)
        {
            var piReduced = ReducedPressure(pressure);
            var tauReduced = ReducedTemperature(temperature);
            return new SteamH(PESteamConstants.RinkJ * temperature.InK * tauReduced * DgammaDtau(piReduced, tauReduced));
        }

        /// <summary>
        /// Computes s = R * (tau * dGamma/dtau - Gamma).
        /// </summary>
        internal static SteamS SPTImpl(SteamP pressure, SteamT temperature)
        {
            var piReduced = ReducedPressure(pressure);
            var tauReduced = ReducedTemperature(temperature);
            return new SteamS(PESteamConstants.RinkJ * (tauReduced * DgammaDtau(piReduced, tauReduced) - Gamma(piReduced, tauReduced)));
        }

        /// <summary>
        /// Above TMax the 0.05 K margin is inclusive, and below TMin it is exclusive. Example:
        /// 623.18 K becomes TMax (623.15 K), while 623.3 K is returned unchanged.
        /// </summary>
        private static SteamT SnapTemperatureToBoundary(SteamT temperature)
        {
            if (temperature.InK > TMax.InK && temperature.InK - TMax.InK <= OuterBoundaryTemperatureTol.InK)
                return TMax;
            if (temperature.InK < TMin.InK && TMin.InK - temperature.InK < OuterBoundaryTemperatureTol.InK)
                return TMin;
            return temperature;
        }

        /// <summary>
        /// Sums all 34 terms of N * (7.1 - pi)^I * (tau - 1.222)^J.
        /// </summary>
        private static double Gamma(double pi, double tau)
        {
            double value = 0.0;
            for (var i = 1; i < N.Length; ++i)
            {
                value += N[i] * Math.Pow(7.1 - pi, I[i]) * Math.Pow(tau - 1.222, J[i]);
            }
            return value;
        }

        /// <summary>
        /// Term-by-term derivative of Gamma with respect to tau: each J is brought down and J - 1
        /// becomes the new exponent, so terms with J = 0 contribute zero.
        /// </summary>
        private static double DgammaDtau(double pi, double tau)
        {
            double value = 0.0;
            for (var i = 1; i < N.Length; ++i)
            {
                value += N[i] * Math.Pow(7.1 - pi, I[i]) * J[i] * Math.Pow(tau - 1.222, J[i] - 1);
            }
            return value;
        }

        /// <summary>
        /// Derivative of Gamma with respect to pi. The minus sign comes from d(7.1 - pi)/dpi = -1,
        /// and terms with I = 0 vanish.
        /// </summary>
        private static double DgammaDpi(double pi, double tau)
        {
            double value = 0.0;
            for (var i = 1; i < N.Length; ++i)
            {
                value += -N[i] * I[i] * Math.Pow(7.1 - pi, I[i] - 1) * Math.Pow(tau - 1.222, J[i]);
            }
            return value;
        }

        private static double ReducedPressure(SteamP pressure)
        {
            return pressure.InMPa / PstarInMPa;
        }

        private static double ReducedTemperature(SteamT temperature)
        {
            return TstarInK / temperature.InK;
        }
    }
}
