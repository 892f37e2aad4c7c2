/*
 * Turns performance-equation values into typed steam-function inputs and turns steam results back
 * into values. Each To* extension works one of two ways. A value with no unit of measure is read
 * as a bare number in a fixed source unit and paired with a converter. A value with a unit is
 * first converted to a fixed AF unit through the resolver. Errors are carried as None results
 * along the ContinueWith chains. GetSteamPEValue reverses the trip, attaching a resolved unit when
 * one is named, or building an error value.
 */
using System;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AN.PerformanceEquation.Evaluation;

namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
	static class PESteamUnits
	{
		public static readonly string CelsiusAFUnit = "°C";
		public static readonly string KelvinAFUnit = "K";
		public static readonly string KiloPascalAFUnit = "kPa";
		public static readonly string JgAFUnit = "J/g";
		public static readonly string JgKAFUnit = "J/(g K)";
		public static readonly string Cm3gAFUnit = "cm3/g";

		//
		// SteamCentigrad to SteamKelvin
		//
		public static readonly Func<double, double> ConvertCToK = t => t + 273.15;

		public static ISteamData<SteamT> ToTemperature(this PEValue temperature, IPEUomResolver resolver)
		{
            if (temperature.Uom == null)
            {
                // A unitless temperature is taken as Celsius and paired with ConvertCToK, so 100
                // becomes 373.15.
                return ToDouble(temperature).ContinueWith(t => new SteamT(t, ConvertCToK).AsSteamData());
            }

			// Here the value is already converted to Kelvin, so SteamT gets no converter.
			return ConvertUnit(temperature, KelvinAFUnit, resolver).ContinueWith(t => new SteamT(t).AsSteamData());
		}

		//
		// SteamKiloPascal to SteamMegaPascal
		//
		public static readonly Func<double, double> ConvertkPaToMPa = p => p / 1000;

		public static ISteamData<SteamP> ToPressure(this PEValue pressure, IPEUomResolver resolver)
		{
            if (pressure.Uom == null)
            {
                return ToDouble(pressure).ContinueWith(p => new SteamP(p, ConvertkPaToMPa).AsSteamData());
            }

			// Values with a unit are converted to kPa rather than MPa, so both branches still pass
			// ConvertkPaToMPa; for example, 101.325 kPa gives 0.101325.
			return ConvertUnit(pressure, KiloPascalAFUnit, resolver).ContinueWith(p => new SteamP(p, ConvertkPaToMPa).AsSteamData());
		}

		//
		// SteamJ/g to SteamkJ/Kg
		//
		public static readonly Func<double, double> ConvertJgTokJkg = h => h;

		public static ISteamData<SteamH> ToEnthalpy(this PEValue enthalpy, IPEUomResolver resolver)
		{
            if (enthalpy.Uom == null)
            {
                // 1 J/g equals 1 kJ/kg, which is why the converter returns its input unchanged.
                return ToDouble(enthalpy).ContinueWith(h => new SteamH(h, ConvertJgTokJkg).AsSteamData());
            }

			return ConvertUnit(enthalpy, JgAFUnit, resolver).ContinueWith(h => new SteamH(h).AsSteamData());
		}

		//
		// SteamEntropy to SteamkJ/Kg/KSteamEntropy
		//
		public static readonly Func<double, double> ConvertJgKTokJkgK = s => s;

		public static ISteamData<SteamS> ToEntropy(this PEValue entropy, IPEUomResolver resolver)
		{
            if (entropy.Uom == null)
            {
                return ToDouble(entropy).ContinueWith(s => new SteamS(s, ConvertJgKTokJkgK).AsSteamData());
            }

			return ConvertUnit(entropy, JgKAFUnit, resolver).ContinueWith(s => new SteamS(s).AsSteamData());
		}

		//
		// SteamQuality to SteamVaporFraction
		//
		public static ISteamData<SteamX> ToVaporFraction(this PEValue quality)
		{
			// Quality has no unit, so any Int or Double is used as it is.
			return ToDouble(quality).ContinueWith(x => new SteamX(x).AsSteamData());
		}

		internal static PEValue GetSteamPEValue(ISteamData<double> value, string unit, IPEUomResolver resolver)
		{
			// Only PESteamData carries a value; any other input is treated as None<double>.
			if (value is PESteamData<double>)
			{
				var retval = (PESteamData<double>)value;

				try
				{
					// With no unit name, the bare number is returned.
					if (string.IsNullOrEmpty(unit))
					{
						return new PEValue(retval.Value);
					}

					else if (resolver.TryResolveUom(unit, out var uom))
					{
						return new PEValue(retval.Value, uom);
					}
				}
                catch // ignore all exceptions and just return the data value
				{
				}
				// Reached when the unit name cannot be resolved or resolving it throws.
				return new PEValue(retval.Value);
			}

			var d = value as None<double>;
			// The None's error code and its stringified arguments become an Error-severity PE
			// error.
			return new PEValue(PEErrorSupport.CreateError(d.Error, AFAnalysisErrorSeverity.Error, d.Arguments.Select(arg => arg.ToString()).ToArray()));
		}

		//
		// Helpers
		//

		private static ISteamData<double> ToDouble(PEValue value)
		{
			// Types that can be converted to double
			if (value.Type == PEValueType.Int || value.Type == PEValueType.Double)
			{
				return value.AsSteamData(x => x.ToDouble());
			}
			// Types other than Int and Double yield InvalidNumber, carrying the original value.
			return new None<double>(SteamErrors.InvalidNumber, value);
		}

		private static ISteamData<double> ConvertUnit(PEValue value, string unit, IPEUomResolver resolver)
		{
			// The target unit is resolved first; if that fails, InvalidUnitOfMeasure is returned
			// without touching the value.
			var unitValue = new PEValue(unit).ResolveToUomPEValue(resolver);
			if (unitValue.IsUnit)
			{
				return value.AsSteamData(val => val.ConvertUOM(unitValue)).ContinueWith(converted => ToDouble(converted));
			}
			return new None<double>(SteamErrors.InvalidUnitOfMeasure, unit);
		}
	}
}
