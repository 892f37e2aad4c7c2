/*
 * Pairs an attribute with either its direct calculation inputs or the exception raised while
 * getting them, both kept in one object field whose runtime type decides the case. An
 * AFAttributeList means a calculation and an Exception means failure. A null list passed to the
 * first constructor reads as neither: there is no error, it is not a calculation, and InputList is
 * empty.
 */
using OSIsoft.AF.Asset;
using System;
using System.Collections.Generic;

namespace OSIsoft.AF.Data
{
    internal struct AttributeAndDirectInputsOrError
    {
        /// <summary>
        /// Shared empty result for InputList, so callers get an empty list instead of null.
        /// </summary>
        private static readonly AFAttribute[] EmptyList = new AFAttribute[0];

        private readonly object _inputAttributesOrError;

        public AttributeAndDirectInputsOrError(AFAttribute attribute, AFAttributeList attributeList)
        {
            if (attribute == null)
                throw new ArgumentNullException(nameof(attribute));

            this.Attribute = attribute;
            this._inputAttributesOrError = attributeList;
        }

        public AttributeAndDirectInputsOrError(AFAttribute attribute, Exception error)
        {
            if (attribute == null)
                throw new ArgumentNullException(nameof(attribute));

            this.Attribute = attribute;
            this._inputAttributesOrError = error;
        }

        public AFAttribute Attribute { get; }

        public bool IsCalculation => this._inputAttributesOrError is AFAttributeList;

        public bool TryGetError(out Exception error)
        {
            error = this._inputAttributesOrError as Exception;
            return error != null;
        }

        public IList<AFAttribute> InputList =>
            this._inputAttributesOrError as IList<AFAttribute> ?? EmptyList;

        /// <summary>
        /// Returns true whenever no error is stored, including when the list is null, so inputs may
        /// be null on success.
        /// </summary>
        public bool TryGetInputs(out AFAttributeList inputs, out Exception getInputsError)
        {
            inputs = this._inputAttributesOrError as AFAttributeList;
            getInputsError = this._inputAttributesOrError as Exception;
            return getInputsError == null;
        }

        /// <summary>
        /// Rethrows the stored exception instead of returning it; callers that want to inspect the
        /// error use TryGetInputs instead.
        /// </summary>
        public AFAttributeList GetInputs()
        {
            var priorError = this._inputAttributesOrError as Exception;
            if (priorError != null)
                throw priorError;

            return this._inputAttributesOrError as AFAttributeList;
        }
    }
}
