/*
 * Declares the contract for one steam-property region: saturation values looked up from pressure
 * or temperature, plus volume, enthalpy, entropy and temperature worked out from a pressure paired
 * with a temperature, enthalpy or entropy. Each result comes back wrapped in ISteamData of its
 * typed quantity.
 */
using OSIsoft.AF.Data;
using PE = OSIsoft.AN.PerformanceEquation;
using OSIsoft.AF.Asset;
using OSIsoft.AN.PerformanceEquation.Evaluation;
using OSIsoft.AN.PerformanceEquation.Parse;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.AF.Time;

namespace OSIsoft.AN.PerformanceEquation
{
    namespace SteamFunctions
    {
        /// <summary>
        /// Picks the liquid or vapor side of saturation for the lookups that take a state.
        /// </summary>
        internal enum SaturationState
        {
            Vapor,
            Liquid
        }
        internal interface IRegion
        {
            ISteamData<SteamP> PSatT(SteamT temperature);
            ISteamData<SteamT> TsatP(SteamP pressure);
            /// <summary>
            /// At one pressure, saturated liquid and vapor have different values, so these lookups
            /// need the state.
            /// </summary>
            ISteamData<SteamV> VsatP(SteamP pressure, SaturationState state);
            ISteamData<SteamH> HsatP(SteamP pressure, SaturationState state);
            ISteamData<SteamS> SsatP(SteamP pressure, SaturationState state);
            ISteamData<SteamV> VPT(SteamP pressure, SteamT temperature);
            ISteamData<SteamH> HPT(SteamP pressure, SteamT temperature);
            ISteamData<SteamS> SPT(SteamP pressure, SteamT temperature);
            ISteamData<SteamT> TPH(SteamP pressure, SteamH enthalpy);
            ISteamData<SteamT> TPS(SteamP pressure, SteamS entropy);
            ISteamData<SteamV> VPH(SteamP pressure, SteamH enthalpy);
            ISteamData<SteamV> VPS(SteamP pressure, SteamS entropy);
            ISteamData<SteamS> SPH(SteamP pressure, SteamH enthalpy);
            ISteamData<SteamH> HPS(SteamP pressure, SteamS entropy);
        }
    }
}
