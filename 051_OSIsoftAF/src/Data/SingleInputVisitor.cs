/*
 * Evaluates one input at a time without a table: the identifier is the EvaluationInput itself, so
 * RegisterInput hands it straight back and GetResult unwraps it. Sources are read immediately, or
 * started as a task on the async path, while calculations throw InvalidOperationException.
 * PrepareResults does nothing and PrepareResultsAsync throws. GetResultAsync returns the source
 * task, or a completed task wrapping the value. The class has no instance fields, so the one
 * Instance serves every caller.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace OSIsoft.AF.Data
{
    internal sealed class SingleInputVisitor<TValue> : InputEvaluatingVisitor<EvaluationInput<TValue>, TValue>
        where TValue : class
    {
        public static SingleInputVisitor<TValue> Instance { get; } = new SingleInputVisitor<TValue>();

        /// <summary>
        /// Private, so Instance is the only object of this class.
        /// </summary>
        private SingleInputVisitor()
        {
        }

        protected override TValue GetResult(EvaluationInput<TValue> value)
        {
            return value.GetValue();
        }

        protected override void PrepareResults(object pagingConfiguration)
        {
        }

        protected override EvaluationInput<TValue> RegisterInput(EvaluationInput<TValue> input)
        {
            return input;
        }

        protected override EvaluationInput<TValue> VisitSource(AFAttribute attribute, IExecutableDataQuery<TValue> query, AFDataReference dataReference)
        {
            TValue result = query.ExecuteQueryForSource(attribute, dataReference, null);
            return EvaluationInput<TValue>.FromValue(result);
        }

        protected override EvaluationInput<TValue> VisitCalculation(ICalculationParameters<TValue> calculationParameters, EvaluationInput<TValue>[] inputIds)
        {
            throw new InvalidOperationException();
        }

        protected override EvaluationInput<TValue> VisitSourceAsync(AFAttribute attribute, IAsyncExecutableDataQuery<TValue> query, AFDataReference dataReference, CancellationToken cancellationToken)
        {
            Task<TValue> task = query.ExecuteQueryForSourceAsync(attribute, dataReference, null, cancellationToken);
            return EvaluationInput<TValue>.FromTask(task);
        }

        /// <summary>
        /// Calling this throws; async results are read only through GetResultAsync.
        /// </summary>
        protected override Task PrepareResultsAsync(CancellationToken cancellationToken)
        {
            throw new InvalidOperationException();
        }

        protected override Task<TValue> GetResultAsync(EvaluationInput<TValue> identifier, CancellationToken cancellationToken)
        {
            // Inputs from VisitSourceAsync are returned as their original task, without awaiting
            // them here.
            if (identifier.TryGetValueTask(out Task<TValue> task))
            {
                return task;
            }

            TValue result = identifier.GetValue();
            return Task.FromResult(result);
        }
    }
}
