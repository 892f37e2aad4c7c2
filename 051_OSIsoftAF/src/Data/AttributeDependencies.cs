/*
 * Immutable description of what an attribute's value depends on, in one of three forms. It is
 * either the shared Direct instance, an Error carrying an exception, or a Calculation holding its
 * direct inputs, the source attributes beneath it and the dependent calculations found along the
 * way. Only the calculation form sets the three input properties; Direct and WithError leave
 * SourceInputs, DependentInputs and DirectInputs null.
 */
using OSIsoft.AF.Asset;
using System;
using System.Collections.Generic;

namespace OSIsoft.AF.Data
{
    internal class AttributeDependencies
    {
        private static readonly AFAttribute[] _emptyAttributes = new AFAttribute[0];
        private static readonly AttributeDependencies _none = new AttributeDependencies(AttributeInputType.Direct);
        private static readonly AttributeAndDirectInputsOrError[] _emptyDependentInputs = new AttributeAndDirectInputsOrError[0];

        private AttributeDependencies(AttributeInputType inputType, Exception error = null)
        {
            this.InputType = inputType;
            this.Error = error;
        }

        private AttributeDependencies(AttributeInputType inputType, AFAttributeList directInputs,
            IList<AFAttribute> sourceInputs, IEnumerable<AttributeAndDirectInputsOrError> dependentInputs,
            Exception error = null)
            : this(inputType, error)
        {
            // Null collections become shared empty arrays, so a calculation's source and dependent
            // inputs can always be enumerated; DirectInputs is kept as given, even when null.
            this.SourceInputs = sourceInputs ?? _emptyAttributes;
            this.DirectInputs = directInputs;
            this.DependentInputs = dependentInputs ?? _emptyDependentInputs;
        }

        public AttributeInputType InputType { get; }
        public Exception Error { get; }
        public IList<AFAttribute> SourceInputs { get; }
        public IEnumerable<AttributeAndDirectInputsOrError> DependentInputs { get; }
        public AFAttributeList DirectInputs { get; }

        /// <summary>
        /// Every caller gets the same instance, which works because nothing can change it after
        /// construction.
        /// </summary>
        public static AttributeDependencies Direct => _none;

        public static AttributeDependencies WithError(Exception error)
            => new AttributeDependencies(AttributeInputType.Error, error);

        /// <summary>
        /// Takes the same list and stack types that DependencyCollector fills, so its collections
        /// can be passed in as they are.
        /// </summary>
        public static AttributeDependencies ForCalculation(AFAttributeList directInputs,
            List<AFAttribute> sourceInputs, Stack<AttributeAndDirectInputsOrError> dependentInputs)
            => new AttributeDependencies(AttributeInputType.Calculation, directInputs, sourceInputs, dependentInputs);
    }
}
