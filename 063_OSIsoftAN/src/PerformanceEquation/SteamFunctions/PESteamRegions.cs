using System;

namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
    /// <summary>
    /// A steam property result: a value (PESteamData) or the error that stopped the calculation (None).
    /// </summary>
    internal interface ISteamData<A>
    {
    }

    /// <summary>
    /// Base of the IAPWS-IF97 regions: a property a region does not provide gives NotImplemented.
    /// </summary>
    internal abstract class PESteamRegionBase : IRegion
    {
        public virtual ISteamData<SteamP> PSatT(SteamT temperature) => new None<SteamP>(SteamErrors.NotImplemented);
        public virtual ISteamData<SteamT> TsatP(SteamP pressure) => new None<SteamT>(SteamErrors.NotImplemented);
        public virtual ISteamData<SteamV> VsatP(SteamP pressure, SaturationState state) => new None<SteamV>(SteamErrors.NotImplemented);
        public virtual ISteamData<SteamH> HsatP(SteamP pressure, SaturationState state) => new None<SteamH>(SteamErrors.NotImplemented);
        public virtual ISteamData<SteamS> SsatP(SteamP pressure, SaturationState state) => new None<SteamS>(SteamErrors.NotImplemented);
        public virtual ISteamData<SteamV> VPT(SteamP pressure, SteamT temperature) => new None<SteamV>(SteamErrors.NotImplemented);
        public virtual ISteamData<SteamH> HPT(SteamP pressure, SteamT temperature) => new None<SteamH>(SteamErrors.NotImplemented);
        public virtual ISteamData<SteamS> SPT(SteamP pressure, SteamT temperature) => new None<SteamS>(SteamErrors.NotImplemented);
        public virtual ISteamData<SteamT> TPH(SteamP pressure, SteamH enthalpy) => new None<SteamT>(SteamErrors.NotImplemented);
        public virtual ISteamData<SteamT> TPS(SteamP pressure, SteamS entropy) => new None<SteamT>(SteamErrors.NotImplemented);
        public virtual ISteamData<SteamV> VPH(SteamP pressure, SteamH enthalpy) => new None<SteamV>(SteamErrors.NotImplemented);
        public virtual ISteamData<SteamV> VPS(SteamP pressure, SteamS entropy) => new None<SteamV>(SteamErrors.NotImplemented);
        public virtual ISteamData<SteamS> SPH(SteamP pressure, SteamH enthalpy) => new None<SteamS>(SteamErrors.NotImplemented);
        public virtual ISteamData<SteamH> HPS(SteamP pressure, SteamS entropy) => new None<SteamH>(SteamErrors.NotImplemented);
    }

    /// <summary>
    /// The limits of the regions (IAPWS-IF97: region 1 compressed water, region 2 steam, region 4
    /// the saturation line) and the choice of the region a state lies in.
    /// </summary>
    internal static class PESteamRegions
    {
        public static readonly SteamT TMin = new SteamT(273.15);
        public static readonly SteamT TMax = new SteamT(1073.15);
        /// <summary>Pressures must be above this (exclusive).</summary>
        public static readonly SteamP PMinExc = new SteamP(0.0);
        public static readonly SteamP PMax = new SteamP(100.0);
        public static readonly SteamT TsatMin = new SteamT(273.15);
        /// <summary>The critical temperature.</summary>
        public static readonly SteamT TsatMax = new SteamT(647.096);
        /// <summary>The saturation pressure at the triple point.</summary>
        public static readonly SteamP PsatMin = new SteamP(611.657e-6);
        /// <summary>The critical pressure.</summary>
        public static readonly SteamP PsatMax = new SteamP(22.064);

        private static readonly IRegion Region1 = new PESteamRegion1();
        private static readonly IRegion Region2 = new PESteamRegion2();
        private static readonly IRegion Region4 = new PESteamRegion4();

        /// <summary>The saturation line at a temperature.</summary>
        public static ISteamData<IRegion> RegionFromT(SteamT temperature)
        {
            return temperature.IsInRange(TsatMin, TsatMax) ? Region4.AsSteamData() : new None<IRegion>(SteamErrors.TNotInSatRange);
        }

        /// <summary>The saturation line at a pressure.</summary>
        public static ISteamData<IRegion> RegionFromP(SteamP pressure)
        {
            return pressure.IsInRange(PsatMin, PsatMax) ? Region4.AsSteamData() : new None<IRegion>(SteamErrors.PNotInSatRange);
        }

        /// <summary>The region of a state given by pressure and temperature: water, else steam.</summary>
        public static ISteamData<IRegion> RegionFromPT(SteamP pressure, SteamT temperature)
        {
            if (PESteamRegion1.IsPTInRange(pressure, temperature))
                return Region1.AsSteamData();
            if (PESteamRegion2.IsPTInRange(pressure, temperature))
                return Region2.AsSteamData();
            return new None<IRegion>(SteamErrors.InvalidPTDrySuperheated);
        }

        /// <summary>Compressed water only: the region of liquid states.</summary>
        public static ISteamData<IRegion> RegionFromPTL(SteamP pressure, SteamT temperature)
        {
            return PESteamRegion1.IsPTInRange(pressure, temperature) ? Region1.AsSteamData() : new None<IRegion>(SteamErrors.InvalidPTCompressedWater);
        }

        public static ISteamData<IRegion> RegionFromPH(SteamP pressure, SteamH enthalpy)
        {
            if (PESteamRegion1.IsPHInRange(pressure, enthalpy))
                return Region1.AsSteamData();
            if (PESteamRegion4.IsPHInRange(pressure, enthalpy))
                return Region4.AsSteamData();
            if (PESteamRegion2.IsPHInRange(pressure, enthalpy))
                return Region2.AsSteamData();
            return new None<IRegion>(SteamErrors.InvalidH);
        }

        public static ISteamData<IRegion> RegionFromPS(SteamP pressure, SteamS entropy)
        {
            if (PESteamRegion1.IsPSInRange(pressure, entropy))
                return Region1.AsSteamData();
            if (PESteamRegion4.IsPSInRange(pressure, entropy))
                return Region4.AsSteamData();
            if (PESteamRegion2.IsPSInRange(pressure, entropy))
                return Region2.AsSteamData();
            return new None<IRegion>(SteamErrors.InvalidS);
        }

        /// <summary>A vapour fraction must lie between 0 and 1.</summary>
        public static ISteamData<IRegion> RegionFromX(SteamX quality)
        {
            return quality.InFrac.IsInRange(0.0, 1.0) ? Region4.AsSteamData() : new None<IRegion>(SteamErrors.InvalidX);
        }

        /// <summary>The saturation line, if the state lies in the two-phase dome.</summary>
        public static ISteamData<IRegion> SaturatedRegionFromPH(SteamP pressure, SteamH enthalpy)
        {
            return PESteamRegion4.IsPHInRange(pressure, enthalpy) ? Region4.AsSteamData() : new None<IRegion>(SteamErrors.InvalidPHWet);
        }

        public static ISteamData<IRegion> SaturatedRegionFromPS(SteamP pressure, SteamS entropy)
        {
            return PESteamRegion4.IsPSInRange(pressure, entropy) ? Region4.AsSteamData() : new None<IRegion>(SteamErrors.InvalidPSWet);
        }

        /// <summary>The region that holds the saturated liquid (1) or vapour (2) at a pressure.</summary>
        public static ISteamData<IRegion> SaturatedSubRegionFromP(SteamP pressure, SaturationState state)
        {
            if (!pressure.IsInRange(PsatMin, PsatMax))
                return new None<IRegion>(SteamErrors.PNotInSatRange);
            return (state == SaturationState.Vapor ? Region2 : Region1).AsSteamData();
        }
    }

    /// <summary>
    /// Temperature of compressed water from pressure and enthalpy or entropy: the forward equations
    /// of region 1 solved for the temperature.
    /// </summary>
    internal static class PESteamRegion1Backward
    {
        public static ISteamData<SteamT> T(SteamP pressure, SteamH enthalpy)
        {
            return PESteamBackward.Solve(t => PESteamRegion1.HPTImpl(pressure, new SteamT(t)).InkJkg, enthalpy.InkJkg,
                PESteamRegion1.TMin.InK, PESteamRegion1.TMax.InK, SteamErrors.InvalidH);
        }

        public static ISteamData<SteamT> T(SteamP pressure, SteamS entropy)
        {
            return PESteamBackward.Solve(t => PESteamRegion1.SPTImpl(pressure, new SteamT(t)).InkJkgK, entropy.InkJkgK,
                PESteamRegion1.TMin.InK, PESteamRegion1.TMax.InK, SteamErrors.InvalidS);
        }
    }

    /// <summary>
    /// Temperature of steam from pressure and enthalpy or entropy: the forward equations of region 2
    /// solved for the temperature.
    /// </summary>
    internal static class PESteamRegion2Backward
    {
        public static ISteamData<SteamT> T(SteamP pressure, SteamH enthalpy)
        {
            return PESteamBackward.Solve(t => PESteamRegion2.HPTImpl(pressure, new SteamT(t)).InkJkg, enthalpy.InkJkg,
                LowestTemperature(pressure), PESteamRegions.TMax.InK, SteamErrors.InvalidH);
        }

        public static ISteamData<SteamT> T(SteamP pressure, SteamS entropy)
        {
            return PESteamBackward.Solve(t => PESteamRegion2.SPTImpl(pressure, new SteamT(t)).InkJkgK, entropy.InkJkgK,
                LowestTemperature(pressure), PESteamRegions.TMax.InK, SteamErrors.InvalidS);
        }

        /// <summary>Steam starts at the saturation line, or at the B23 boundary above it.</summary>
        private static double LowestTemperature(SteamP pressure)
        {
            if (pressure.InMPa <= PESteamRegion4.PsatTImpl(new SteamT(623.15)).InMPa)
                return PESteamRegion4.TsatPImpl(pressure).InK;
            return PESteamB23.T(pressure).InK;
        }
    }

    internal static class PESteamBackward
    {
        private static readonly PESteamNewtonSolver Solver = new PESteamNewtonSolver(100, 1e-12);

        /// <summary>
        /// The temperature in [low, high] where property(T) equals the target. The property rises
        /// with the temperature at a fixed pressure, so a target outside the property's values at the
        /// ends has no solution.
        /// </summary>
        public static ISteamData<SteamT> Solve(Func<double, double> property, double target, double low, double high, SteamErrors error)
        {
            double atLow = property(low);
            double atHigh = property(high);
            const double tolerance = 1e-6;
            if (double.IsNaN(atLow) || double.IsNaN(atHigh) || target < atLow - tolerance || target > atHigh + tolerance)
                return new None<SteamT>(error);

            // Start from the straight line between the ends.
            double start = atHigh == atLow ? low : low + (high - low) * (target - atLow) / (atHigh - atLow);
            Func<double, double> f = t => property(t) - target;
            Func<double, double> slope = t => (property(t + 1e-4) - property(t - 1e-4)) / 2e-4;
            double result;
            if (Solver.Solve(f, slope, start, out result) && result.IsInRange(low - 1e-3, high + 1e-3))
                return new SteamT(Math.Min(Math.Max(result, low), high)).AsSteamData();
            return new None<SteamT>(error);
        }
    }
}
