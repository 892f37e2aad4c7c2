using System;
using System.Threading.Tasks;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Provides a generic type-safe wrapper around the multiple nullable input modes supported by
    /// <see cref="O:OSIsoft.AF.Asset.Evaluators.Evaluator`1.Evaluate"/>. Also serves as a single, identifiable point of comparison for
    /// testing memoization caches.
    /// Exactly one of the variants will be assigned (any additional fields are internal implementation details).
    /// </summary>
    /// <typeparam name="TValue">The value type for experiment evaluation.</typeparam>
    internal readonly struct EvaluationInput<TValue> where TValue : class
    {
        /// <summary>
        /// Marks a struct that holds the "no data reference" case. It is a private object that
        /// nothing else can hold, so an identity check can't collide with a real value.
        /// </summary>
        private static readonly object _noDataReferenceObj = new object();
        /// <summary>
        /// Stands in for a null value so that FromValue(null) stays apart from an unassigned
        /// struct, whose _obj is null.
        /// </summary>
        private static readonly object _nullValueObj = new object();

        /// <summary>
        /// Holds the one variant in play: a TValue, a Task, an AFDataReference, an AFAttributeList,
        /// a DeferredCalculation or one of the markers. The variant is told apart only by its
        /// runtime type or by reference identity.
        /// </summary>
        private readonly object _obj;

        /// <summary>
        /// Private so that all instances come from the factories, which keep exactly one variant
        /// per struct.
        /// </summary>
        private EvaluationInput(object obj)
        {
            _obj = obj;
        }

        /// <summary>
        /// Gets an <see cref="EvaluationInput"/> which indicates that the analysis was unable to be fully probed, e.g. because there are dependency cycles.
        /// </summary>
        /// <value>An <see cref="EvaluationInput"/> which indicates that the analysis was unable to be fully probed, e.g. because there are dependency cycles.</value>
        public static EvaluationInput<TValue> NoDataReference { get; } = new EvaluationInput<TValue>(_noDataReferenceObj);

        /// <summary>
        /// Gets an <see cref="EvaluationInput"/> which indicates that the calculation is demanded but an its input value is not yet available.
        /// </summary>
        /// <value>An evaluation input task for experiment evaluation</value>
        public static EvaluationInput<TValue> InProgress { get; } = new EvaluationInput<TValue>(System.DBNull.Value);

        /// <summary>
        /// Gets a value indicating whether the current <see cref="EvaluationInput"/> indicates that an experiment's dependencies are incomplete.
        /// </summary>
        /// <value>
        /// 	<see langword="true"/> if this <see cref="EvaluationInput"/> is of type <see cref="InProgress"/>; otherwise, <see langword="false"/>.
        /// </value>
        public bool IsInProgress => ReferenceEquals(_obj, System.DBNull.Value);

        /// <summary>
        /// Gets a value indicating whether the current <see cref="EvaluationInput"/> indicates that a reference specifies no inputs.
        /// </summary>
        /// <value>
        /// 	<see langword="true"/> if this <see cref="EvaluationInput"/> is of type <see cref="IsUnassigned"/>; otherwise, <see langword="false"/>.
        /// </value>
        public bool IsUnassigned => _obj is null;

        /// <summary>
        /// Gets a value indicating whether the current <see cref="EvaluationInput"/> is a value.
        /// Null values are supported (a null value can be indicated by passing <see langword="null"/> to <see cref="FromValue(TValue)"/>.
        /// </summary>
        /// <value>
        /// 	<see langword="true"/> if this <see cref="EvaluationInput"/> is a value (including null); otherwise, <see langword="false"/>.
        /// </value>
        public bool IsValue => _obj is TValue || ReferenceEquals(_obj, _nullValueObj);

        /// <summary>
        /// A null value is stored as the _nullValueObj marker. Storing null itself would make
        /// IsUnassigned true and IsValue false.
        /// </summary>
        public static EvaluationInput<TValue> FromValue(TValue value)
        {
            if (value is null)
                return new EvaluationInput<TValue>(_nullValueObj);
            
            return new EvaluationInput<TValue>(value);
        }

        /// <summary>
        /// Returns true with value null for the null-value marker, so a caller has to use the
        /// result, not the out value, to find out whether a value was present.
        /// </summary>
        public bool TryGetValue(out TValue value)
        {
            value = _obj as TValue;
            // A null value counts as present. A Task or any other variant gives false.
            return value != null || ReferenceEquals(_obj, _nullValueObj);
        }

        /// <summary>
        /// Unlike TryGetValue, this throws InvalidCastException when the struct holds a variant
        /// other than a value.
        /// </summary>
        public TValue GetValue()
        {
            if (ReferenceEquals(_obj, _nullValueObj))
                return default(TValue);

            return (TValue) _obj;
        }

        /// <summary>
        /// A null task is refused, since it would be stored as null and read back as unassigned.
        /// </summary>
        public static EvaluationInput<TValue> FromTask(Task<TValue> valueTask)
        {
            if (valueTask == null)
                throw new ArgumentNullException(nameof(valueTask));

            return new EvaluationInput<TValue>(valueTask);
        }

        /// <summary>
        /// Only a real task returns true. The null-value marker is a value, not a task, so it
        /// returns false here.
        /// </summary>
        public bool TryGetValueTask(out Task<TValue> valueTask)
        {
            valueTask = _obj as Task<TValue>;
            return valueTask != null;
        }

        /// <summary>
        /// A null source is refused. The no-reference case is shown only through NoDataReference.
        /// </summary>
        public static EvaluationInput<TValue> FromDirectSource(AFDataReference directSource)
        {
            if (directSource == null)
                throw new ArgumentNullException(nameof(directSource));

            return new EvaluationInput<TValue>(directSource);
        }

        /// <summary>
        /// NoDataReference returns true with dataReference null, which keeps "resolved to no
        /// reference" apart from "not a direct-source input".
        /// </summary>
        public bool TryGetDirectSource(out AFDataReference dataReference)
        {
            dataReference = _obj as AFDataReference;
            return dataReference != null || ReferenceEquals(_obj, _noDataReferenceObj);
        }

        /// <summary>
        /// A null list is refused. Without the check it would be stored as null and read back as
        /// unassigned.
        /// </summary>
        public static EvaluationInput<TValue> FromInputs(AFAttributeList inputAttributes)
        {
            if (inputAttributes == null)
                throw new ArgumentNullException(nameof(inputAttributes));

            return new EvaluationInput<TValue>(inputAttributes);
        }

        /// <summary>
        /// Only a real list returns true. No marker stands in for an empty or missing list.
        /// </summary>
        public bool TryGetInputAttributes(out AFAttributeList inputAttributes)
        {
            inputAttributes = _obj as AFAttributeList;
            return inputAttributes != null;
        }

        /// <summary>
        /// Only calculationParameters is checked. inputIds and desiredUom may be null and are
        /// stored as given.
        /// </summary>
        public static EvaluationInput<TValue> FromDeferredCalculation(ICalculationParameters<TValue> calculationParameters, int[] inputIds, UOM desiredUom)
        {
            if (calculationParameters == null)
                throw new ArgumentNullException(nameof(calculationParameters));
            
            // All three parts go into one private object, so the deferred case stays a
            // single-field variant that no other type can match.
            var dc = new DeferredCalculation
            {
                CalculationParameters = calculationParameters,
                InputIds = inputIds,
                DesiredUOM = desiredUom
            };

            return new EvaluationInput<TValue>(dc);
        }

        public bool TryGetDeferredCalculation(
            out ICalculationParameters<TValue> calculationParameters,
            out int[]                          inputIds,
            out UOM                            desiredUom
        )
        {
            if (_obj is DeferredCalculation cp)
            {
                calculationParameters = cp.CalculationParameters;
                inputIds              = cp.InputIds;
                desiredUom            = cp.DesiredUOM;

                return true;
            }

            calculationParameters = null;
            inputIds = null;
            desiredUom = null;

            return false;
        }

        /// <summary>
        /// Private and sealed, so the type test in TryGetDeferredCalculation can only match
        /// instances made by FromDeferredCalculation.
        /// </summary>
        private sealed class DeferredCalculation
        {
            public ICalculationParameters<TValue> CalculationParameters;
            public int[] InputIds;
            public UOM DesiredUOM;
        }
    }
}
