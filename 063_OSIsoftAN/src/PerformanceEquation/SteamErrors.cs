using System;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AN.PerformanceEquation.Evaluation;
using OSIsoft.AN.PerformanceEquation.Parse;
using PE = OSIsoft.AN.PerformanceEquation;
namespace OSIsoft.AN.PerformanceEquation
{
    namespace SteamFunctions
    {
        /// <summary>
        /// Every member is a single error code, not a flag, so values must stay unique and are
        /// never combined.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
        internal enum SteamErrors
        {
            //Constants corresponding to InputData steam error errCode
            Unknown = 0,
            /// <summary>
            /// All real error codes start at 10000, which keeps them clear of Unknown at zero; new
            /// codes should continue the sequence rather than reuse a value.
            /// </summary>
            Exception = 10000,
            /// <summary>Method is not implemented</summary>
            NotImplemented = 10001,
            /// <summary>Temperature is not in the temperature range of 273.15 to 643.15 K or 32 to 750 F</summary>
            TNotInSatRange = 10002,
            /// <summary>Pressure is not in the pressure range of 611.657 Pa to 22.06 MPa or 0.000000 psi to 3198.93 psi</summary>
            PNotInSatRange = 10003,
            /// <summary>Calculated pressure for compressed water at -25.000 C or -13.000 F is outside of range 0.62433 to 15000.14 bar or 9.055415 to 217603.69 psi</summary>
            InvalidPCompressedWater = 10004,
            /// <summary>Calculated pressure for compressed water is outside of range 0.622121 to 220640.0 bar or 9.021495 to 3200000. psi</summary>
            InvalidPTCompressedWaterBelowCriticalP = 10005, //250.00C or 482, 300 bar/4351.88 psi
            /// <summary>Compressed Water or Superheated Steam is out of valid range</summary>
            InvalidPTCompressedWater = 10006, //0-1C, 44.73-1600.0 bar
            /// <summary>Calculated pressure of superheated steam at -25 C or -13 F is outside of valid range 0.309000 to 22.0 bar or 4.48 to 319.08 psi</summary>
            InvalidPTDrySuperheatedBelowCriticalP = 10007,
            /// <summary>Dry Superheated Steam is out of valid range</summary>
            InvalidPTDrySuperheated = 10008, //800.0-1100.0 1.000 bar
            /// <summary>Dry point (saturation point) on hs diagram is out of valid range</summary>
            InvalidPHDryWetSuperheated = 10009,
            /// <summary>Wet point (saturation point) on hs diagram is out of valid range</summary>
            InvalidPHWet = 10010,
            /// <summary>Quality when substituted into the equation used to calculate the liquid state enthalpy gives a negative number, which cannot be the liquid enthalpy.</summary>
            InvalidX = 10011,
            /// <summary>Dry point on the s-p diagram in the Dry Saturated Steam or Superheated region is out of range</summary>
            InvalidPSDryWetSuperheated = 10012,
            /// <summary>
            /// Members without a summary still carry fixed numbers; renumbering any of them changes
            /// the error code reported for that condition.
            /// </summary>
            InvalidPSWet = 10013,
            InvalidTForP = 10014,
            InvalidP = 10015,
            InvalidPWithRange = 10016,
            InvalidH = 10017,
            InvalidS = 10018,
            Subregion3Error = 10019,
            SaturatedLiquidInDryRegion = 10020,
            SaturatedVaporInWaterRegion = 10021,
            InvalidPSubregion3Vapor = 10022,
            InvalidPSubregion3Liquid = 10023,
            InvalidPTSubregion3 = 10024,
            InvalidNumber = 10025,
            InvalidUnitOfMeasure = 10026
        }
    }
}
