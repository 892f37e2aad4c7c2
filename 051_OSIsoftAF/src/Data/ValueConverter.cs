/*
 * Abstract contract that aggregation code uses to treat value types uniformly. Flags say which
 * operations are allowed, and the methods validate, order, convert to doubles and units, and build
 * measurements. It also finds a selector mapping a value to another output type. It looks first at
 * interfaces the concrete converter implements, then at pass-through selectors for the same type
 * or for object.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Aggregate;
using OSIsoft.AF.Data.Measurement;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data
{
    internal abstract class ValueConverter<TValue>
    {
        public abstract bool IsDiscreteSupported { get; }

        public abstract bool IsComparisonSupported { get; }

        public abstract bool IsNumericSupported { get; }

        public abstract bool IsAbsolute { get; }

        public abstract bool IsValid(TValue value);

        public abstract bool IsGreater(TValue lhs, TValue rhs);

        public abstract UOM GetUom(UOMs uoms);

        public abstract double ExtractDouble(TValue value);

        public abstract AFMeasurement CreateMeasurement(TValue value, object additionalInfo = null);

        public abstract AFMeasurement CreateRangeMeasurement(TValue min, TValue max);

        public abstract AFMeasurement CreateFromDouble(double value, UOM uom = null);

        public virtual IFieldSelector<TValue, TOut> GetImplicitValueConverter<TOut>()
        {
            // The converter's own selector wins, so a subclass that implements
            // IFieldSelector<TValue, TOut> takes priority over the fallbacks.
            var converter = this as IFieldSelector<TValue, TOut>;
            if (converter != null)
                return converter;

            // Same input and output type uses the identity selector, e.g. AFTime to AFTime.
            if (typeof (TValue) == typeof (TOut))
                return PassThruSelector<TValue>.Instance as IFieldSelector<TValue, TOut>;

            // An object output boxes the value; this is reached only when the converter has no
            // object selector of its own.
            if (typeof (object) == typeof (TOut))
                return PassThruAsObjectSelector<TValue>.Instance as IFieldSelector<TValue, TOut>;

            // Any other pairing throws, naming both types.
            throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_Aggregate_ConversionNotSupported, typeof(TValue), typeof(TOut)));
        }

        public virtual IFieldSelector<TValue, IEnumerable<TOut>> GetOneToManyImplicitValueConverter<TOut>()
        {
            var converter = this as IFieldSelector<TValue, IEnumerable<TOut>>;

            if (converter != null)
                return converter;

            // Unlike the single-valued form, a missing one-to-many selector returns null instead
            // of throwing, so callers must check for it.
            return null;
        }
    }

    /// <summary>
    /// Returns the input value as-is.
    /// </summary>
    internal sealed class PassThruSelector<T> : IFieldSelector<T, T>
    {
        /// <summary>
        /// One instance per T, shared because the selector holds no state.
        /// </summary>
        public static PassThruSelector<T> Instance = new PassThruSelector<T>();

        T IFieldSelector<T, T>.Select(T item)
        {
            return item;
        }
    }

    /// <summary>
    /// Returns the input value boxed as an object.
    /// </summary>
    internal sealed class PassThruAsObjectSelector<T> : IFieldSelector<T, object>
    {
        public static PassThruAsObjectSelector<T> Instance = new PassThruAsObjectSelector<T>();

        object IFieldSelector<T, object>.Select(T item)
        {
            // A value type is boxed here; a reference type is returned as the same reference.
            return item;
        }
    }
}
