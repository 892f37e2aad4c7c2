/*
 * Walks an attribute's input graph without reading any data, using EmptyId for both identifiers
 * and values, and records what it meets. Attributes with no data reference, excluded attributes
 * and source data references are appended to SourceAttributes. Calculations, with their input
 * lists, and errors are pushed onto DependentAttributes, so enumerating it later yields them
 * newest first. Both fields start null and pass through LazyCollection.Get before each add. A
 * deleted attribute, a cached value or an invalid context ends the walk by throwing.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
using System;
using System.Collections.Generic;

namespace OSIsoft.AF.Data
{
    internal class DependencyCollector : IInputVisitor<EmptyId, EmptyId>
    {
        public List<AFAttribute> SourceAttributes;
        public Stack<AttributeAndDirectInputsOrError> DependentAttributes;

        bool IInputVisitor<EmptyId, EmptyId>.IsCompleted => false;

        EmptyId IInputVisitor<EmptyId, EmptyId>.VisitCalculation(
            ICalculationParameters<EmptyId> calculationParameters,
            EmptyId[] inputIds)
        {
            // The calculation's own input list is stored with it, so that later readers can tell
            // it is a calculation.
            LazyCollection.Get(ref DependentAttributes).Push(new AttributeAndDirectInputsOrError(calculationParameters.Attribute, calculationParameters.InputAttributes));
            return new EmptyId();
        }

        EmptyId IInputVisitor<EmptyId, EmptyId>.VisitCachedValue(AFAttribute attribute, IExecutableDataQuery<EmptyId> unused, EmptyId cachedValue)
        {
            throw new InvalidOperationException(Properties.Resources.ERR_ReadFromCacheUnexpected);
        }

        EmptyId IInputVisitor<EmptyId, EmptyId>.VisitError(AFAttribute attribute, IExecutableDataQuery<EmptyId> unused, IErrorSource errorSource, DataErrorType errorType)
        {
            // A deleted attribute's error is thrown rather than recorded, which ends the whole
            // collection; every other error type becomes an entry carrying its exception.
            if (errorType == DataErrorType.AttributeDeleted)
                throw errorSource.GetError();

            LazyCollection.Get(ref DependentAttributes).Push(new AttributeAndDirectInputsOrError(attribute, errorSource.GetError()));
            return new EmptyId();
        }

        EmptyId IInputVisitor<EmptyId, EmptyId>.VisitCycle(AFAttribute attribute, IExecutableDataQuery<EmptyId> query, IErrorSource errorSource, IEnumerable<AFAttribute> cyclePath)
        {
            // walk the cyclepath until you reach yourself. 

            var error = errorSource.GetError();
            // Only attributes after the first occurrence of this attribute in cyclePath are
            // pushed, each with the same error. For attribute B and path A, B, C, D, entries for C
            // and D are pushed; if B is absent from the path, nothing is pushed.
            bool reachedCalc = false;
            foreach (var attributeInCycle in cyclePath)
            {
                if (reachedCalc)
                {
                    LazyCollection.Get(ref DependentAttributes).Push(new AttributeAndDirectInputsOrError(attributeInCycle, error));
                }
                else if (attributeInCycle == attribute)
                {
                    reachedCalc = true;
                }
            }

            return new EmptyId();
        }

        EmptyId IInputVisitor<EmptyId, EmptyId>.VisitInvalidContext(AFAttribute attribute, IExecutableDataQuery<EmptyId> unused, AFAttribute invalidAttribute)
        {
            throw new InvalidOperationException(Properties.Resources.ERR_InvalidContextUnexpected);
        }

        /// <summary>
        /// Static, excluded and source attributes are all recorded the same way, as source
        /// attributes.
        /// </summary>
        EmptyId IInputVisitor<EmptyId, EmptyId>.VisitNoDataReference(AFAttribute attribute, IExecutableDataQuery<EmptyId> unused)
        {
            LazyCollection.Get(ref SourceAttributes).Add(attribute);
            return new EmptyId();
        }

        EmptyId IInputVisitor<EmptyId, EmptyId>.VisitExcluded(AFAttribute attribute, IExecutableDataQuery<EmptyId> unused)
        {
            LazyCollection.Get(ref SourceAttributes).Add(attribute);
            return new EmptyId();
        }

        EmptyId IInputVisitor<EmptyId, EmptyId>.VisitSourceDataReference(AFAttribute attribute, IExecutableDataQuery<EmptyId> unused, AFDataReference dataReference)
        {
            LazyCollection.Get(ref SourceAttributes).Add(attribute);
            return new EmptyId();
        }
    }
}
