using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;
using System;

namespace OSIsoft.AN
{
	/// <summary>
	/// Works out the unit of a sum or difference of two values. The returned flags report whether a
	/// delta unit was folded in or the units don't match.
	/// </summary>
	internal static class UomConversions
	{
		public delegate Result Converter(UOM lhs, UOM rhs, out UOM resultingUom);

		/// <summary>
		/// Indicates result of a UOM conversion.
		/// </summary>
		[Flags]
		public enum Result
		{
			/// <summary>
			/// Indicates that the conversion produced a flawed result.
			/// </summary>
			Dirty = 0x01,

			/// <summary>
			/// Indicates that a delta scale has been replaced by the original scale while computing the result.
			/// </summary>
			DeltaAbsorbed = 0x02
		}

		// converters for addition and difference of values
		public static readonly Converter AddOperation = Add;
		public static readonly Converter DiffOperation = Diff;

		/// <summary>
		/// Returns corresponding delta unit of measures of a UOM, 
		/// </summary>
		/// <param name="uom">Referrecd uom</param>
		/// <returns>Delta UOM</returns>
		public static UOM DeltaUOM(UOM uom)
		{
			if (uom == null)
			{
				return null;
			}

			try
			{
				// Falls back to the unit itself when it has no delta counterpart, so callers
				// compare against uom rather than null.
				return GetDeltaUOMUnsafe(uom) ?? uom;
			}
			// in older SDK, .NET exception occurs when native call isn't exported
			catch (MissingMethodException)
			{
				// try other approach
			}

			try
			{
				// Second approach: looks the delta unit up by the abbreviation with "delta " in
				// front; any failure returns the unit unchanged.
				return uom.PISystem.UOMDatabase.UOMs["delta " + uom.Abbreviation] ?? uom;
			}
			catch { }

			return uom;
		}

		public static bool IsDirty(this Result result) => result.HasFlag(Result.Dirty);

		public static bool IsDeltaAbsorbed(this Result result) => result.HasFlag(Result.DeltaAbsorbed);

		private static UOM GetDeltaUOMUnsafe(UOM uom) => uom.DeltaUOM;

		/// <summary>
		/// A null side takes the other side's unit. An absolute unit paired with its own delta
		/// keeps the absolute unit. Any other mismatch is Dirty with a null unit.
		/// </summary>
		private static Result ConvertNonEqual(UOM lhs, UOM rhs, out UOM resultingUom)
		{
			// Zero means a clean conversion with no flags set.
			Result conversionResult = 0;
			resultingUom = null;

			if (lhs == null)
			{
				resultingUom = rhs;
			}
			else if (rhs == null)
			{
				resultingUom = lhs;
			}
			else if (DeltaUOM(lhs) == rhs)
			{
				// Absorb delta of lhs UOM and consider remaining UOM
				conversionResult |= Result.DeltaAbsorbed;
				resultingUom = lhs;
			}
			else if (DeltaUOM(rhs) == lhs)
			{
				// Absorb delta of rhs UOM and consider remaining UOM
				conversionResult |= Result.DeltaAbsorbed;
				resultingUom = rhs;
			}
			else
			{
				// indicates flawed results
				conversionResult |= Result.Dirty;
			}

			return conversionResult;
		}

		private static Result Add(UOM lhs,
									   UOM rhs,
									   out UOM resultingUom)
		{
			if (lhs == rhs)
			{
				// add two absolute measurements
				resultingUom = lhs;
				return 0;
			}

			return ConvertNonEqual(lhs, rhs, out resultingUom);
		}

		private static Result Diff(UOM lhs,
										UOM rhs,
										out UOM resultingUom)
		{
			// Subtracting like units gives their delta unit when one exists, for example two
			// absolute temperatures yield a temperature difference.
			if (lhs == rhs)
			{
				UOM deltaUnit = DeltaUOM(lhs);

				// it is possible for (L - R) to cause an absolute difference
				// EX. (Ki - HardTop)... K - (-273.15) --> K + K --> K
				if (deltaUnit != lhs)
				{
					resultingUom = deltaUnit;
				}
				else
				{
					resultingUom = lhs;
				}

				return 0;
			}

			return ConvertNonEqual(lhs, rhs, out resultingUom);
		}
	}
}
