using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Query;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// Reads the input values a calculated attribute (one whose data reference computes its value
    /// from other attributes, such as a formula) needs before its data reference is asked for the
    /// result: its direct inputs, read with the query's input query through a data provider.
    /// </summary>
    internal static class AFDataReferenceInputCalculator
    {
        /// <summary>
        /// The direct inputs of the attribute and their values at the query's time.
        /// </summary>
        /// <param name="attribute">The calculated attribute.</param>
        /// <param name="allInputs">The inputs of the attribute (<see cref="AFAttribute.GetAllInputs"/>).</param>
        /// <param name="query">The query the attribute is evaluated with.</param>
        /// <param name="inputProvider">The provider the inputs are read with (cached or buffered values), or null.</param>
        /// <param name="readWithInputProvider">True to make the provider current while the inputs are read.</param>
        internal static InputsAndValues GetInputValues(AFAttribute attribute, AttributeDependencies allInputs, RdaSingleTimeQuery query, AFDataProvider inputProvider, bool readWithInputProvider)
        {
            if (attribute == null)
                throw new ArgumentNullException(nameof(attribute));
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            AFAttributeList inputs = DirectInputs(allInputs);
            if (inputs.Count == 0)
                return new InputsAndValues(inputs, new AFValues());

            AFValues values;
            if (readWithInputProvider && inputProvider != null)
            {
                using (AFDataProvider.SetThreadDataProvider(inputProvider))
                {
                    values = query.GetValueForInputAttributes(inputs);
                }
            }
            else
            {
                values = query.GetValueForInputAttributes(inputs);
            }
            return new InputsAndValues(inputs, values);
        }

        /// <summary>
        /// The direct inputs of the attribute and their values at the query's time, read without
        /// blocking.
        /// </summary>
        internal static async Task<InputsAndValues> GetInputValuesAsync(AFAttribute attribute, AttributeDependencies allInputs, RdaSingleTimeQuery query, AFDataProvider inputProvider, bool readWithInputProvider, CancellationToken cancellationToken)
        {
            if (attribute == null)
                throw new ArgumentNullException(nameof(attribute));
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            AFAttributeList inputs = DirectInputs(allInputs);
            if (inputs.Count == 0)
                return new InputsAndValues(inputs, new AFValues());

            Task<AFValues> read;
            // The reads start while the provider is current, so they take it with them.
            if (readWithInputProvider && inputProvider != null)
            {
                using (AFDataProvider.SetThreadDataProvider(inputProvider))
                {
                    read = query.GetValueForInputAttributesAsync(inputs, cancellationToken);
                }
            }
            else
            {
                read = query.GetValueForInputAttributesAsync(inputs, cancellationToken);
            }
            AFValues values = await read.ConfigureAwait(false);
            return new InputsAndValues(inputs, values);
        }

        /// <summary>
        /// The direct inputs of the attribute and, for each, its recorded values at the query's
        /// times.
        /// </summary>
        internal static InputsAndValuesArrayAndOutputTimes GetInputValues(AFAttribute attribute, RecordedValuesAtTimesQuery query, AFDataProvider inputProvider)
        {
            if (attribute == null)
                throw new ArgumentNullException(nameof(attribute));
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            AFAttributeList inputs = DirectInputs(CheckedInputs(attribute));
            AFDataProvider provider = inputProvider ?? AFDataProvider.Current;
            var valuesArray = new AFValues[inputs.Count];
            for (int i = 0; i < inputs.Count; i++)
                valuesArray[i] = ReadInput(inputs[i], query, provider);
            return new InputsAndValuesArrayAndOutputTimes(inputs, valuesArray);
        }

        /// <summary>
        /// The direct inputs of the attribute and, for each, its recorded values at the query's
        /// times, read without blocking; the inputs are read one after another.
        /// </summary>
        internal static async Task<InputsAndValuesArrayAndOutputTimes> GetInputValuesAsync(AFAttribute attribute, RecordedValuesAtTimesQuery query, AFDataProvider inputProvider, CancellationToken cancellationToken)
        {
            if (attribute == null)
                throw new ArgumentNullException(nameof(attribute));
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            AFAttributeList inputs = DirectInputs(CheckedInputs(attribute));
            AFDataProvider provider = inputProvider ?? AFDataProvider.Current;
            var valuesArray = new AFValues[inputs.Count];
            AFDataCaller<AFValues, Task<AFValues>> caller = AFDataCaller<AFValues>.CreateAsync(cancellationToken);
            for (int i = 0; i < inputs.Count; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                AFAttribute input = inputs[i];
                try
                {
                    valuesArray[i] = await query.GetValuesForInputAttribute(caller, input, provider, out _).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    valuesArray[i] = ErrorValues(input, query, ex);
                }
            }
            return new InputsAndValuesArrayAndOutputTimes(inputs, valuesArray);
        }

        private static AFValues ReadInput(AFAttribute input, RecordedValuesAtTimesQuery query, AFDataProvider provider)
        {
            try
            {
                return query.GetValuesForInputAttribute(AFDataCaller<AFValues>.Sync, input, provider, out _);
            }
            catch (Exception ex)
            {
                return ErrorValues(input, query, ex);
            }
        }

        /// <summary>
        /// An input that cannot be read gives one bad value; the calculation aligns it to every
        /// output time.
        /// </summary>
        private static AFValues ErrorValues(AFAttribute input, RecordedValuesAtTimesQuery query, Exception error)
        {
            return new AFValues { new AFValue(input, error, query.ErrorTimeStamp, null, AFValueStatus.Bad) };
        }

        private static AttributeDependencies CheckedInputs(AFAttribute attribute)
        {
            AttributeDependencies allInputs = attribute.GetAllInputs();
            if (allInputs.InputType == AttributeInputType.Error)
                throw allInputs.Error;
            return allInputs;
        }

        private static AFAttributeList DirectInputs(AttributeDependencies allInputs)
        {
            if (allInputs == null)
                return new AFAttributeList();
            if (allInputs.InputType == AttributeInputType.Error && allInputs.Error != null)
                throw allInputs.Error;
            return allInputs.DirectInputs ?? new AFAttributeList();
        }
    }
}
