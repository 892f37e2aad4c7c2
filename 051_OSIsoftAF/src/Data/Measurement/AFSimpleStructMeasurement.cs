/*
 * Base for measurements that carry a single struct value of type T with a unit of measure, never
 * null, an array, DBNull or an exception. Subclasses supply Value and CloneComplex, and this class
 * fixes the type metadata, the flags, cloning and the conversion check around them.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;
using System;

namespace OSIsoft.AF.Data.Measurement
{
	internal abstract class AFSimpleStructMeasurement<T> : AFSimpleMeasurement where T : struct
	{
		/// <summary>
		/// Computed once for each closed type T, so TypeCode does no lookup per call.
		/// </summary>
		private static readonly TypeCode _typeCode = Type.GetTypeCode(typeof(T));

		public sealed override Type Type => typeof(T);

		public sealed override object ObjectValue => this.Value;

		public abstract T Value
		{
			get;
		}

		public sealed override bool IsValueNull => false;

		public sealed override bool IsValueArray => false;

		public sealed override bool IsValueDBNull => false;

		public sealed override bool IsValueException => false;

		public sealed override bool SupportsUOM => true;

		protected override bool SkipUOMConversion => false;

		public sealed override TypeCode TypeCode => AFSimpleStructMeasurement<T>._typeCode;

		protected abstract AFStructMeasurement<T> CloneComplex(AFValueStatus newStatus, object newAdditionalInfo);

		/// <summary>
		/// When IsSimple accepts the new status and info, this same instance is returned. Otherwise
		/// the subclass builds a struct measurement that carries them.
		/// </summary>
		public sealed override AFMeasurement CloneWith(AFValueStatus newStatus, object newAdditionalInfo)
		{
			if (AFMeasurement.IsSimple(newStatus, newAdditionalInfo))
			{
				return this;
			}
			return this.CloneComplex(newStatus, newAdditionalInfo);
		}

		public sealed override AFMeasurement CloneWithValidation() => this;

		/// <summary>
		/// True if a type check is asked for and the type differs from T, if the units differ under
		/// AFObject's inequality operator, or if a type qualifier is present. For example, with no
		/// type check, the same UOM and no qualifier, the result is false.
		/// </summary>
		public sealed override bool NeedsConversion(Type desiredType, UOM desiredUOM, bool needTypeCheck, bool hasDesiredTypeQualifier) => ((needTypeCheck && desiredType != typeof(T)) || (AFObject)this.UOM != (AFObject)desiredUOM) || hasDesiredTypeQualifier;

		public sealed override bool TryGetValue(out AFEnumerationValue enumerationValue)
		{
			enumerationValue = null;
			return false;
		}

		public sealed override bool TryGetValue(out AFObject afObject)
		{
			afObject = null;
			return false;
		}

		protected sealed override bool TryGetValueHashCode(out int hashCode)
		{
			hashCode = this.Value.GetHashCode();
			return true;
		}
	}
}
