/*
 * Carries the mutable state of one evaluation run: an intermediate value per output, summary
 * results, a stack of lambda values whose top is the current one, and exceptions grouped by output
 * index. Every collection except the intermediate array is created on first use. Exceptions are
 * filed under whatever CurrentOutputIndex holds at the moment AddEvaluationException is called, so
 * callers must set that index before evaluating each output.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    // All values in performance equation evaluation that are not constant are stored in instances of this class
    internal class PETransientData
    {
        /// <summary>
        /// One slot per output, sized by the constructor and replaceable through
        /// IntermediateValues.
        /// </summary>
        PEValue[] _intermediateValues;
        List<PESummaryResults> _summaryResults;
        Dictionary<int, List<Exception>> _evaluationExceptions;
        Stack<PEValue> _lambdaValue;

        internal PETransientData(int numOutputs, IPEUomResolver uomResolver)
        {
            // A zero or negative output count gives Array<PEValue>.Empty instead of a new array;
            // allocating a negative size would throw.
            _intermediateValues = numOutputs > 0 ? new PEValue[numOutputs] : Array<PEValue>.Empty;
            CurrentOutputIndex = 0;
            CurrentTimeTrueIndex = 0;
            UomResolver = uomResolver;
        }

        internal PETransientData()
            : this(0, null)
        {

        }

        internal PEValue[] IntermediateValues
        {
            get
            {
                return _intermediateValues;
            }
            set
            {
                _intermediateValues = value;
            }
        }

        internal List<PESummaryResults> SummaryResults
        {
            get
            {
                // Never returns null; assigning null only makes the next read create a fresh empty
                // list.
                return _summaryResults ?? (_summaryResults = new List<PESummaryResults>());
            }
            set
            {
                _summaryResults = value;
            }
        }

        /// <summary>
        /// Gets and sets the current output index.
        /// </summary>
        /// <value>The current output index.</value>        
        internal int CurrentOutputIndex { get; set; }


        /// <summary>
        /// Gets and sets the current time true index.
        /// </summary>
        /// <value>The current time true index.</value>        
        internal int CurrentTimeTrueIndex { get; set; }

        /// <summary>
        /// Gets the Uom Resolver.
        /// </summary>
        internal IPEUomResolver UomResolver { get; private set; }

        /// <summary>
        /// Gets or sets the intermediate exception.
        /// </summary>
        internal Exception IntermediateException { get; set; }

        /// <summary>
        /// Returns the stored list itself rather than a copy, so exceptions added later for the
        /// same index show up in it. An index with no failures gives an empty list.
        /// </summary>
        internal IReadOnlyList<Exception> GetFailuresForOutput(int index)
        {
            List<Exception> exceptions;
            if (_evaluationExceptions == null || !_evaluationExceptions.TryGetValue(index, out exceptions))
            {
                return Array<Exception>.Empty;
            }

            return exceptions;
        }

        internal void SetLambdaValue(PEValue value)
        {
            if (_lambdaValue == null)
            {
                _lambdaValue = new Stack<PEValue>();
            }
            _lambdaValue.Push(value);
        }

        /// <summary>
        /// Returns the most recently pushed value without removing it; PEValue.NoOutput means no
        /// lambda value is set.
        /// </summary>
        internal PEValue GetLambdaValue()
        {
            if (_lambdaValue == null || _lambdaValue.Count() == 0)
            {
                return PEValue.NoOutput;
            }
            return _lambdaValue.Peek();
        }

        /// <summary>
        /// Removing from an empty or never-created stack does nothing, so an extra remove does not
        /// throw.
        /// </summary>
        internal void RemoveLambdaValue()
        {
            if (_lambdaValue == null || _lambdaValue.Count() == 0)
            {
                return;
            }
            _lambdaValue.Pop();
        }
        internal void AddEvaluationException(Exception e)
        {
            if (_evaluationExceptions == null)
            {
                _evaluationExceptions = new Dictionary<int, List<Exception>>();
            }

            List<Exception> exceptions;
            if (!_evaluationExceptions.TryGetValue(CurrentOutputIndex, out exceptions))
            {
                exceptions = new List<Exception>();
                _evaluationExceptions.Add(CurrentOutputIndex, exceptions);
            }
            exceptions.Add(e);
        }
    }
}
