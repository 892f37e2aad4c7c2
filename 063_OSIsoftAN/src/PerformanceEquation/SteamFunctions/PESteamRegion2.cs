using System;

namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
    /// <summary>
    /// This class uses Region 2 Equations from IAPWS-IF97 to calculate steam properties
    /// </summary>
    internal class PESteamRegion2 : PESteamRegionBase
    {
        internal static readonly SteamT TMax = PESteamRegions.TMax;

        /// <summary>
        /// Checks to see if the given pressure and temperature are in the range inside the allowable boundaries
        /// </summary>
        /// <param name="pressure">Pressure in MPa</param>
        /// <param name="temperature">Temperature in K</param>
        /// <returns>True if the pressure and temperature are in range</returns>
        public static bool IsPTInRange(SteamP pressure, SteamT temperature)
        {
            // 1. Saturated steam or under-saturated steam
            if (PESteamExtensions.IsInRange(temperature, PESteamRegions.TMin, PESteamB23.TMin)
                && PESteamExtensions.IsInRangeLowExc(pressure, PESteamRegions.PMinExc, PESteamRegion4.PsatTImpl(temperature)))
            {
                return true;
            }

            // 2. Most common steam, "superheated" at a higher pressure than the critical pressure, or 
            // - if the pressure is between PSat(623.15) and P23(623.15), it's solved in the reverse equations table 3 and this region gets chosen 
            if (PESteamB23.IsInB23RangeTMinExc(temperature) && PESteamExtensions.IsInRangeLowExc(pressure, PESteamRegions.PMinExc, PESteamB23.P(temperature)))
            {
                return true;
            }

            // Above the B23 range, only the global pressure limit applies up to TMax. The lower
            // temperature bound is exclusive, so B23.TMax itself falls under the branch above.
            return PESteamExtensions.IsInRangeLowExc(temperature, PESteamB23.TMax, TMax) &&
                   PESteamExtensions.IsInRangeLowExc(pressure, PESteamRegions.PMinExc, PESteamRegions.PMax);
        }

        /// <summary>
        /// Checks to see if the given pressure and enthalpy are in range inside the allowable boundaries
        /// </summary>
        /// <param name="pressure">Pressure in MPa</param>
        /// <param name="enthalpy">Enthalpy in kJ/kg</param>
        /// <returns>True if the pressure and enthalpy are in range</returns>
        public static bool IsPHInRange(SteamP pressure, SteamH enthalpy)
        {
            // Enthalpy rises with temperature at fixed pressure, so the upper enthalpy limit is h
            // at TMax for this pressure.
            if (PESteamExtensions.IsInRange(pressure, PESteamRegion4.PsatTImpl(PESteamRegions.TsatMin), PESteamRegions.PMax) &&
                enthalpy.InkJkg <= HPTImpl(pressure, PESteamRegions.TMax).InkJkg)
            {
                // 623.15 K is the temperature where saturation meets the B23 boundary. At or above
                // that saturation pressure, the lower edge is the B23 curve rather than the
                // saturation line.
                if (pressure.InMPa >= PESteamRegion4.PsatTImpl(new SteamT(623.15)).InMPa)
                {
                    return enthalpy.InkJkg >= HPTImpl(pressure, PESteamB23.T(pressure)).InkJkg;
                }
                // This comparison is strict, so a state exactly at saturated vapour enthalpy is
                // rejected here. The B23 edge above is inclusive.
                return enthalpy.InkJkg > HPTImpl(pressure, PESteamRegion4.TsatPImpl(pressure)).InkJkg;
            }
            return false;
        }

        /// <summary>
        /// Checks to see if the given pressure and entropy are in range inside the allowable boundaries
        /// </summary>
        /// <param name="pressure">Pressure in MPa</param>
        /// <param name="entropy">Entropy in kJ/(kg K)</param>
        /// <returns>True if the pressure and entropy are in range</returns>
        public static bool IsPSInRange(SteamP pressure, SteamS entropy)
        {
            // Same structure as IsPHInRange, using entropy, which also increases with temperature
            // at fixed pressure.
            if (pressure.InMPa <= PESteamRegions.PMax.InMPa && pressure.InMPa >= PESteamRegion4.PsatTImpl(PESteamRegions.TsatMin).InMPa && entropy.InkJkgK <= SPTImpl(pressure, PESteamRegions.TMax).InkJkgK)
            {
                if (pressure.InMPa >= PESteamRegion4.PsatTImpl(new SteamT(623.15)).InMPa)
                {
                    return entropy.InkJkgK >= SPTImpl(pressure, PESteamB23.T(pressure)).InkJkgK;
                }

                // Like the enthalpy check, this excludes the saturated vapour point itself.
                return entropy.InkJkgK > SPTImpl(pressure, PESteamRegion4.TsatPImpl(pressure)).InkJkgK;
            }
            return false;
        }

        public override ISteamData<SteamT> TPH(SteamP pressure, SteamH enthalpy)
        {
            return PESteamRegion2Backward.T(pressure, enthalpy);
        }

        public override ISteamData<SteamT> TPS(SteamP pressure, SteamS entropy)
        {
            return PESteamRegion2Backward.T(pressure, entropy);
        }

        public override ISteamData<SteamV> VPT(SteamP pressure, SteamT temperature)
        {
            var pi = ReducedPressure(pressure);
            var tau = ReducedTemperature(temperature);
            // v = R*T*pi*(dgamma/dpi)/p. R is in J/(kg K) and p in Pa, so the result comes out in
            // m3/kg. For example, at 1 MPa the ideal term alone gives R*T/p.
            return (PESteamConstants.RinJ * temperature.InK * pi * (DgammaidealDpi(pi) + DgammaresidualDpi(pi, tau)) / pressure.In_Pa).AsSteamData(val => new SteamV(val));
        }

        public override ISteamData<SteamV> VsatP(SteamP pressure, SaturationState state)
        {
            // Only the vapour side of saturation lies in this region; the liquid state returns an
            // error value instead of a number.
            return state == SaturationState.Vapor
                ? VPT(pressure, PESteamRegion4.TsatPImpl(pressure))
                : new None<SteamV>(SteamErrors.SaturatedLiquidInDryRegion);
        }

        public override ISteamData<SteamH> HsatP(SteamP pressure, SaturationState state)
        {
            return state == SaturationState.Vapor
                ? this.HPT(pressure,PESteamRegion4.TsatPImpl(pressure))
                : new None<SteamH>(SteamErrors.SaturatedLiquidInDryRegion);
        }

        public override ISteamData<SteamS> SsatP(SteamP pressure, SaturationState state)
        {
            return state == SaturationState.Vapor 
                ? this.SPT(pressure,PESteamRegion4.TsatPImpl(pressure))
                : new None<SteamS>(SteamErrors.SaturatedLiquidInDryRegion);
        }

        public override ISteamData<SteamH> HPT(SteamP pressure, SteamT temperature)
        {
            return HPTImpl(pressure, temperature).AsSteamData();
        }

        public override ISteamData<SteamS> SPT(SteamP pressure, SteamT temperature)
        {
            return SPTImpl(pressure, temperature).AsSteamData();
        }

        public override ISteamData<SteamV> VPH(SteamP pressure, SteamH enthalpy)
        {
            // If TPH yields no temperature, the error propagates and VPT is never called.
            return TPH(pressure, enthalpy).SelectMany(t => VPT(pressure, t), (t, v) => v);
        }

        public override ISteamData<SteamV> VPS(SteamP pressure, SteamS entropy)
        {
            return TPS(pressure, entropy).SelectMany(t => VPT(pressure, t), (t, v) => v);
        }

        public override ISteamData<SteamS> SPH(SteamP pressure, SteamH enthalpy)
        {
            return TPH(pressure, enthalpy).SelectMany(t => SPT(pressure, t), (t, s) => s);
        }

        public override ISteamData<SteamH> HPS(SteamP pressure, SteamS entropy)
        {
            return TPS(pressure, entropy).SelectMany(t => HPT(pressure, t), (t, h) => h);
        }

        internal static SteamH HPTImpl(SteamP pressure, SteamT temperature)
        {
            var pi = ReducedPressure(pressure);
            var tau = ReducedTemperature(temperature);
            // h = R*T*tau*(dgamma/dtau) in kJ/kg. Because tau*T equals T*, the prefactor equals
            // R*540 K at any temperature.
            return new SteamH(PESteamConstants.RinkJ * temperature.InK * tau * (DgammaidealDtau(tau) + DgammaresidualDtau(pi, tau)));
        }

        internal static SteamS SPTImpl(SteamP pressure, SteamT temperature)
        {
            var pi = ReducedPressure(pressure);
            var tau = ReducedTemperature(temperature);
            // s = R*(tau*dgamma/dtau - gamma). Both the ideal and residual parts of gamma and its
            // derivative must be included, or the entropy reference shifts.
            return new SteamS(PESteamConstants.RinkJ * (tau * ( DgammaidealDtau(tau) + DgammaresidualDtau(pi, tau) ) - (Gammaideal(pi, tau) + Gammaresidual(pi, tau))));
        }

        /// <summary>
        /// Index 0 is a NaN placeholder so the coefficients line up with the 1-based term numbers;
        /// every loop starts at 1 and never reads it.
        /// </summary>
        private static readonly double[] Nideal = new[] { double.NaN, -9.6927686500217E+00, 1.0086655968018E+01, -5.6087911283020E-03, 7.1452738081455E-02, -4.0710498223928E-01, 1.4240819171444E+00, -4.3839511319450E+00, -2.8408632460772E-01, 2.1268463753307E-02 };

        private static readonly int[] Jideal = new[] { int.MinValue, 0, 1, -5, -4, -3, -2, -1, 2, 3 };

        private static readonly double TstarInK = 540;  // K
        private static readonly double PstarInMPa = 1;   // MPa

        private static readonly double[] N = new[] { double.NaN, -1.7731742473213E-03, -1.7834862292358E-02, -4.5996013696365E-02, -5.7581259083432E-02, -5.0325278727930E-02, -3.3032641670203E-05, -1.8948987516315E-04, -3.9392777243355E-03, -4.3797295650573E-02, -2.6674547914087E-05, 2.0481737692309E-08, 4.3870667284435E-07, -3.2277677238570E-05, -1.5033924542148E-03, -4.0668253562649E-02, -7.8847309559367E-10, 1.2790717852285E-08, 4.8225372718507E-07, 2.2922076337661E-06, -1.6714766451061E-11, -2.1171472321355E-03, -23.895741934104, -5.9059564324270E-18, -1.2621808899101E-06, -0.038946842435739, 1.12562113604590E-11, -8.23113408979980, 1.9809712802088E-08, 1.0406965210174E-19, -1.0234747095929E-13, -1.0018179379511E-09, -8.0882908646985E-11, 0.10693031879409, -0.33662250574171, 8.9185845355421E-25, 3.0629316876232E-13, -4.2002467698208E-06, -5.9056029685639E-26, 3.7826947613457E-06, -1.2768608934681E-15, 7.3087610595061E-29, 5.5414715350778E-17, -9.4369707241210E-07 };

        private static readonly int[] I = new[] { int.MinValue, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 3, 3, 3, 3, 3, 4, 4, 4, 5, 6, 6, 6, 7, 7, 7, 8, 8, 9, 10, 10, 10, 16, 16, 18, 20, 20, 20, 21, 22, 23, 24, 24, 24 };
        private static readonly int[] J = new[] { int.MinValue, 0, 1, 2, 3, 6, 1, 2, 4, 7, 36, 0, 1, 3, 6, 35, 1, 2, 3, 7, 3, 16, 35, 0, 11, 25, 8, 36, 13, 4, 10, 14, 29, 50, 57, 20, 35, 48, 21, 53, 39, 26, 40, 58 };

        /// <summary>The Residual portion of the dimensionless Gibbs Function</summary>
        private static double Gammaresidual(double pi, double tau)
        {
            var ret = 0.0;
            // Start at 1
            for (var i = 1; i < N.Length; i++)
            {
                // The residual part is a series in pi and (tau - 0.5); tau sits near 0.5 across
                // this region, which keeps the high powers in J bounded.
                ret += N[i] * Math.Pow(pi, I[i]) * Math.Pow(tau - 0.5, J[i]);
            }
            return ret;
        }

        /// <summary>The Ideal portion of the dimensionless Gibbs Function</summary>
        private static double Gammaideal(double pi, double tau)
        {
            var ret = 0.0;
            for (var i = 1; i < Nideal.Length; i++)
            {
                ret += Nideal[i] * Math.Pow(tau, Jideal[i]);
            }
            // The ideal part takes ln(pi), so a pressure of zero gives negative infinity and a
            // negative pressure gives NaN; the range checks use an exclusive lower pressure bound
            // for this reason.
            return ret + Math.Log(pi);
        }

        /// <summary>Derivative of the residual portion dimensionless Gibbs Function with respect to pi</summary>
        private static double DgammaresidualDpi(double pi, double tau)
        {
            double ret = 0;
            for (var i = 1; i < N.Length; i++)
            {
                ret += N[i] * I[i] * Math.Pow(pi, I[i] - 1) * Math.Pow(tau - 0.5, J[i]);
            }
            return ret;
        }

        /// <summary>Derivative of the residual portion dimensionless Gibbs Function with respect to tau</summary>
        private static double DgammaresidualDtau(double pi, double tau)
        {
            double ret = 0;
            for (var i = 1; i < N.Length; i++)
            {
                ret += N[i] * J[i] * Math.Pow(pi, I[i]) * Math.Pow(tau - 0.5, J[i] - 1);
            }
            return ret;
        }

        /// <summary>Derivative of the ideal portion dimensionless Gibbs Function with respect to pi</summary>
        private static double DgammaidealDpi(double pi)
        {
            // Derivative of ln(pi); this is the ideal-gas term that makes v approach R*T/p at low
            // pressure.
            return 1.0 / pi;
        }

        /// <summary>Derivative of the ideal portion dimensionless Gibbs Function with respect to tau</summary>
        private static double DgammaidealDtau(double tau)
        {
            double ret = 0;
            for (var i = 1; i < Nideal.Length; i++)
            {
                // Jideal includes 0 and negative exponents; the J = 0 term contributes nothing
                // here, so only eight of the nine terms affect the result.
                ret += Nideal[i] * Jideal[i] * Math.Pow(tau, Jideal[i] - 1);
            }
            return ret;
        }

        /// <summary>Ideal region reduce pressure is just P normalized by a constant</summary>
        private static double ReducedPressure(SteamP pressure)
        {
            return pressure.InMPa / PstarInMPa;
        }

        /// <summary>Ideal region reduce temperature is just T normalized by a constant </summary>
        private static double ReducedTemperature(SteamT temperature)
        {
            return TstarInK / temperature.InK;
        }
    }
}
