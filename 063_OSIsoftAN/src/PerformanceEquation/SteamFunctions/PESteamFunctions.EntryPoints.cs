/*
 * Static entry points for steam property look-ups. Each method maps one or two known properties
 * (pressure, temperature, enthalpy, entropy or quality) to another property by first choosing a
 * calculation region and then asking that region for the value. Every method composes its steps
 * with SelectMany on ISteamData, so the region look-up result flows into the region's own
 * calculation, and the final projection keeps only the computed value. Saturation-by-temperature
 * methods first turn the temperature into a saturation pressure through PSatT and then continue as
 * the pressure-based versions do. Quality methods fetch both the vapor and the liquid saturation
 * values at the given pressure and pass them to PESteamExtensions helpers.
 */
namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
    /// <summary>
    /// The class holds no fields, so each call builds its answer only from its arguments,
    /// PESteamRegions, the region objects it returns and PESteamExtensions.
    /// </summary>
    internal static class PESteamFunctions
    {
        /// <summary>
        /// Saturation pressure at a temperature: the region is chosen from the temperature alone,
        /// and that region's PSatT gives the value.
        /// </summary>
        public static ISteamData<SteamP> PSatT(SteamT temperature)
        {
            // The outer SelectMany binds the chosen region to calculationRegion. The result
            // selector then discards the region, so only the pressure comes back to the caller.
            return PESteamRegions.RegionFromT(temperature)
                .SelectMany(calculationRegion => {
                    return calculationRegion.PSatT(temperature);
                }, (calculationRegion, pSat) => pSat);
        }

        /// <summary>
        /// Mirror of PSatT: the region comes from the pressure alone, and its TsatP gives the
        /// saturation temperature.
        /// </summary>
        public static ISteamData<SteamT> TSatP(SteamP pressure)
        {
            return PESteamRegions.RegionFromP(pressure)
                .SelectMany(calculationRegion => {
                    return calculationRegion.TsatP(pressure);
                }, (calculationRegion, tSat) => tSat);
        }

        /// <summary>
        /// Specific volume from pressure and temperature, with the region picked by RegionFromPTL.
        /// The region's VPT call is the same one the next method makes, so the two methods differ
        /// only in which region-selection rule they apply.
        /// </summary>
        public static ISteamData<SteamV> VPTL(SteamP pressure, SteamT temperature)
        {
            return PESteamRegions.RegionFromPTL(pressure, temperature)
                .SelectMany(calculationRegion => {
                    return calculationRegion.VPT(pressure, temperature);
                }, (calculationRegion, v) => v);
        }

        /// <summary>
        /// The region is chosen by RegionFromPT rather than RegionFromPTL; otherwise this method is
        /// identical to VPTL.
        /// </summary>
        public static ISteamData<SteamV> VPT(SteamP pressure, SteamT temperature)
        {
            return PESteamRegions.RegionFromPT(pressure, temperature)
                .SelectMany(calculationRegion => {
                    return calculationRegion.VPT(pressure, temperature);
                }, (calculationRegion, v) => v);
        }

        /// <summary>
        /// HPTL/HPT and SPTL/SPT follow the same pairing as VPTL/VPT. The methods ending in L
        /// select their region through RegionFromPTL, the others through RegionFromPT, and each
        /// pair calls the same region method with the same arguments.
        /// </summary>
        public static ISteamData<SteamH> HPTL(SteamP pressure, SteamT temperature)
        {
            return PESteamRegions.RegionFromPTL(pressure, temperature)
                .SelectMany(calculationRegion => {
                    return calculationRegion.HPT(pressure, temperature);
                }, (calculationRegion, v) => v);
        }

        public static ISteamData<SteamH> HPT(SteamP pressure, SteamT temperature)
        {
            return PESteamRegions.RegionFromPT(pressure, temperature)
                .SelectMany(calculationRegion => {
                    return calculationRegion.HPT(pressure, temperature);
                }, (calculationRegion, v) => v);
        }

        public static ISteamData<SteamS> SPTL(SteamP pressure, SteamT temperature)
        {
            return PESteamRegions.RegionFromPTL(pressure, temperature)
                .SelectMany(calculationRegion => {
                    return calculationRegion.SPT(pressure, temperature);
                }, (calculationRegion, v) => v);
        }

        public static ISteamData<SteamS> SPT(SteamP pressure, SteamT temperature)
        {
            return PESteamRegions.RegionFromPT(pressure, temperature)
                .SelectMany(calculationRegion => {
                    return calculationRegion.SPT(pressure, temperature);
                }, (calculationRegion, v) => v);
        }

        /// <summary>
        /// Temperature from pressure and enthalpy. RegionFromPH is the shared selector for TPH, VPH
        /// and SPH, so a change to it moves all three.
        /// </summary>
        public static ISteamData<SteamT> TPH(SteamP pressure, SteamH enthalpy)
        {
            return PESteamRegions.RegionFromPH(pressure, enthalpy)
                .SelectMany(calculationRegion => {
                    return calculationRegion.TPH(pressure, enthalpy);
                }, (calculationRegion, t) => t);
        }

        /// <summary>
        /// Temperature from pressure and entropy. RegionFromPS is the shared selector for TPS, VPS
        /// and HPS, so a change to it moves all three.
        /// </summary>
        public static ISteamData<SteamT> TPS(SteamP pressure, SteamS entropy)
        {
            return PESteamRegions.RegionFromPS(pressure, entropy)
                .SelectMany(calculationRegion => {
                    return calculationRegion.TPS(pressure, entropy);
                }, (calculationRegion, t) => t);
        }

        public static ISteamData<SteamV> VPH(SteamP pressure, SteamH enthalpy)
        {
            return PESteamRegions.RegionFromPH(pressure, enthalpy)
                .SelectMany(calculationRegion => {
                    return calculationRegion.VPH(pressure, enthalpy);
                }, (calculationRegion, v) => v);
        }

        public static ISteamData<SteamV> VPS(SteamP pressure, SteamS entropy)
        {
            return PESteamRegions.RegionFromPS(pressure, entropy)
                .SelectMany(calculationRegion => {
                    return calculationRegion.VPS(pressure, entropy);
                }, (calculationRegion, v) => v);
        }

        public static ISteamData<SteamS> SPH(SteamP pressure, SteamH enthalpy)
        {
            return PESteamRegions.RegionFromPH(pressure, enthalpy)
                .SelectMany(calculationRegion => {
                    return calculationRegion.SPH(pressure, enthalpy);
                }, (calculationRegion, s) => s);
        }

        /// <summary>
        /// Enthalpy from pressure and entropy, through the same RegionFromPS selection as TPS and
        /// VPS.
        /// </summary>
        public static ISteamData<SteamH> HPS(SteamP pressure, SteamS entropy)
        {
            return PESteamRegions.RegionFromPS(pressure, entropy)
                .SelectMany(calculationRegion => {
                    return calculationRegion.HPS(pressure, entropy);
                }, (calculationRegion, s) => s);
        }

        /// <summary>
        /// Saturated-vapor enthalpy at a pressure. The vapor sub-region is looked up for that
        /// pressure and then asked for HsatP with SaturationState.Vapor again, so only the vapor
        /// side is computed, never the liquid side.
        /// </summary>
        public static ISteamData<SteamH> HsatP(SteamP pressure)
        {
            return PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Vapor)
                .SelectMany(vaporRegion => {
                    return vaporRegion.HsatP(pressure, SaturationState.Vapor);
                }, (vaporRegion, hVapor) => hVapor);
        }

        /// <summary>
        /// Vapor-side specific volume at saturation, following the same sub-region look-up as
        /// HsatP.
        /// </summary>
        public static ISteamData<SteamV> VsatP(SteamP pressure)
        {
            return PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Vapor)
                .SelectMany(vaporRegion => {
                    return vaporRegion.VsatP(pressure, SaturationState.Vapor);
                }, (vaporRegion, vVapor) => vVapor);
        }

        /// <summary>
        /// Vapor-side entropy at saturation, following the same sub-region look-up as HsatP.
        /// </summary>
        public static ISteamData<SteamS> SsatP(SteamP pressure)
        {
            return PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Vapor)
                .SelectMany(vaporRegion => {
                    return vaporRegion.SsatP(pressure, SaturationState.Vapor);
                }, (vaporRegion, sVapor) => sVapor);
        }

        /// <summary>
        /// Saturated-vapor enthalpy at a temperature, in two stages. PSatT turns the temperature
        /// into a saturation pressure, and that pressure then drives the same vapor sub-region
        /// look-up and HsatP call that HsatP(SteamP) makes.
        /// </summary>
        public static ISteamData<SteamH> HsatT(SteamT temperature)
        {
            // The anonymous type carries p forward alongside the region, because the next step
            // needs both values, and a plain result selector would keep only one of them.
            return PSatT(temperature)
                   .SelectMany(
                               p => PESteamRegions.SaturatedSubRegionFromP(p, SaturationState.Vapor),
                               (p, vaporRegion) => new { p, vaporRegion }
                   )
                   .SelectMany(
                               a => a.vaporRegion.HsatP(a.p, SaturationState.Vapor),
                               (a, hVapor) => hVapor
                   );
        }

        /// <summary>
        /// Same two-stage route as HsatT, ending in VsatP on the vapor sub-region.
        /// </summary>
        public static ISteamData<SteamV> VsatT(SteamT temperature)
        {
            return PSatT(temperature)
                   .SelectMany(
                               p => PESteamRegions.SaturatedSubRegionFromP(p, SaturationState.Vapor),
                               (p, vaporRegion) => new { p, vaporRegion }
                   )
                   .SelectMany(
                               a => a.vaporRegion.VsatP(a.p, SaturationState.Vapor),
                               (a, vVapor) => vVapor
                   );
        }

        /// <summary>
        /// Same two-stage route as HsatT, ending in SsatP on the vapor sub-region.
        /// </summary>
        public static ISteamData<SteamS> SsatT(SteamT temperature)
        {
            return PSatT(temperature)
                   .SelectMany(
                               p => PESteamRegions.SaturatedSubRegionFromP(p, SaturationState.Vapor),
                               (p, vaporRegion) => new { p, vaporRegion }
                   )
                   .SelectMany(
                               a => a.vaporRegion.SsatP(a.p, SaturationState.Vapor),
                               (a, sVapor) => sVapor
                   );
        }

        /// <summary>
        /// Dryness fraction from pressure and enthalpy. SaturatedRegionFromPH comes first in the
        /// chain, so the sub-region look-ups are composed after it; its value is carried through
        /// one projection and then dropped, because no later step reads it.
        /// </summary>
        public static ISteamData<SteamX> XPH(SteamP pressure, SteamH enthalpy)
        {
            return PESteamRegions.SaturatedRegionFromPH(pressure, enthalpy)
                .SelectMany(regionCheck => PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Vapor),
                            (regionCheck, vaporRegion) => new { regionCheck, vaporRegion })
                .SelectMany(a => PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Liquid),
                            (a, liquidRegion) => new { a.vaporRegion, liquidRegion })
                .SelectMany(a => a.vaporRegion.HsatP(pressure, SaturationState.Vapor),
                            (a, hVapor) => new { a.liquidRegion, hVapor })
                .SelectMany(a => a.liquidRegion.HsatP(pressure, SaturationState.Liquid),
                            (a, hLiquid) => new { a.hVapor, hLiquid })
                .SelectMany(a => PESteamExtensions.CalculateX(enthalpy, a.hVapor, a.hLiquid),
                            (a, x) => x);
        }

        /// <summary>
        /// Same chain as XPH, with entropy in place of enthalpy. SaturatedRegionFromPS is the
        /// leading step, SsatP supplies both phases' entropies at the pressure, and CalculateX
        /// takes entropy, vapor and liquid in that order.
        /// </summary>
        public static ISteamData<SteamX> XPS(SteamP pressure, SteamS entropy)
        {
            return PESteamRegions.SaturatedRegionFromPS(pressure, entropy)
                .SelectMany(regionCheck => PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Vapor),
                            (regionCheck, vaporRegion) => new { regionCheck, vaporRegion })
                .SelectMany(a => PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Liquid),
                            (a, liquidRegion) => new { a.vaporRegion, liquidRegion })
                .SelectMany(a => a.vaporRegion.SsatP(pressure, SaturationState.Vapor),
                            (a, sVapor) => new { a.liquidRegion, sVapor })
                .SelectMany(a => a.liquidRegion.SsatP(pressure, SaturationState.Liquid),
                            (a, sLiquid) => new { a.sVapor, sLiquid })
                .SelectMany(a => PESteamExtensions.CalculateX(entropy, a.sVapor, a.sLiquid),
                            (a, x) => x);
        }

        /// <summary>
        /// Reverse direction of XPH: a property from pressure and quality. RegionFromX is applied
        /// to the quality alone, so the pressure enters only through the two saturated sub-region
        /// look-ups. The vapor and liquid enthalpies at that pressure go to CalculateFraction
        /// together with the quality.
        /// </summary>
        public static ISteamData<SteamH> HPX(SteamP pressure, SteamX quality)
        {
            return PESteamRegions.RegionFromX(quality)
                .SelectMany(regionCheck => PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Vapor),
                            (regionCheck, vaporRegion) => new { regionCheck, vaporRegion })
                .SelectMany(a => PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Liquid),
                            (a, liquidRegion) => new { a.vaporRegion, liquidRegion })
                .SelectMany(a => a.vaporRegion.HsatP(pressure, SaturationState.Vapor),
                            (a, hVapor) => new { a.liquidRegion, hVapor })
                .SelectMany(a => a.liquidRegion.HsatP(pressure, SaturationState.Liquid),
                            (a, hLiquid) => new { a.hVapor, hLiquid })
                .SelectMany(a => PESteamExtensions.CalculateFraction(quality, a.hVapor, a.hLiquid),
                            (a, hFraction) => hFraction);
        }

        /// <summary>
        /// Entropy counterpart of HPX: the same RegionFromX lead step and sub-region look-ups, with
        /// SsatP supplying both phases.
        /// </summary>
        public static ISteamData<SteamS> SPX(SteamP pressure, SteamX quality)
        {
            return PESteamRegions.RegionFromX(quality)
                .SelectMany(regionCheck => PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Vapor),
                            (regionCheck, vaporRegion) => new { regionCheck, vaporRegion })
                .SelectMany(a => PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Liquid),
                            (a, liquidRegion) => new { a.vaporRegion, liquidRegion })
                .SelectMany(a => a.vaporRegion.SsatP(pressure, SaturationState.Vapor),
                            (a, sVapor) => new { a.liquidRegion, sVapor })
                .SelectMany(a => a.liquidRegion.SsatP(pressure, SaturationState.Liquid),
                            (a, sLiquid) => new { a.sVapor, sLiquid })
                .SelectMany(a => PESteamExtensions.CalculateFraction(quality, a.sVapor, a.sLiquid),
                            (a, sFraction) => sFraction);
        }

        /// <summary>
        /// Volume counterpart of HPX, using VsatP for both phases. The liquid call passes
        /// SaturationState.Liquid to the liquid sub-region, and the vapor call passes Vapor to the
        /// vapor sub-region.
        /// </summary>
        public static ISteamData<SteamV> VPX(SteamP pressure, SteamX quality)
        {
            return PESteamRegions.RegionFromX(quality)
                .SelectMany(regionCheck => PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Vapor),
                            (regionCheck, vaporRegion) => new { regionCheck, vaporRegion })
                .SelectMany(a => PESteamRegions.SaturatedSubRegionFromP(pressure, SaturationState.Liquid),
                            (a, liquidRegion) => new { a.vaporRegion, liquidRegion })
                .SelectMany(a => a.vaporRegion.VsatP(pressure, SaturationState.Vapor),
                            (a, vVapor) => new { a.liquidRegion, vVapor })
                .SelectMany(a => a.liquidRegion.VsatP(pressure, SaturationState.Liquid),
                            (a, vLiquid) => new { a.vVapor, vLiquid })
                .SelectMany(a => PESteamExtensions.CalculateFraction(quality, a.vVapor, a.vLiquid),
                            (a, vFraction) => vFraction);
        }
    }
}
