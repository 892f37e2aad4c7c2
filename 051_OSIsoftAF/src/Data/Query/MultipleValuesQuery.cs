using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Data.Query
{
	/// <summary>
	/// Base query class for multi value retrieval queries.
	/// </summary>
	internal abstract class MultipleValuesQuery : BulkableValuesQuery, IAsyncExecutableDataQuery<AFValues>
	{
		/// <summary>
		/// Versioned (for each successive broadcast) query is compatible as is
		/// </summary>
		protected abstract IDataQuery<AFValues> VersionedQuery { get; }

		#region Abstract Methods

		/// <summary>
		/// Given Unaligned data (event frame data assume order is time ascending), generates a list with times of interpolated values
		/// </summary>
		/// <param name="unalignedData">The unaligned data.</param>
		/// <param name="interpolatedData">The interpolated data.</param>
		/// <param name="isOrderReversed">if set to <c>true</c> [is order reversed].</param>
		/// <returns></returns>
		public abstract List<AFTime> GenerateOutputTimesAndInterpolatedData(List<AFValues> unalignedData, out AFValues[] interpolatedData, out bool isOrderReversed);

		/// <summary>
		/// Gets the interpolated values for attribute.
		/// </summary>
		/// <typeparam name="T">The type of the t.</typeparam>
		/// <param name="caller">The caller.</param>
		/// <param name="attribute">The attribute.</param>
		/// <param name="outputTimes">The output times.</param>
		/// <param name="inputProvider">The input provider.</param>
		/// <returns></returns>
		public abstract T GetInterpolatedValuesForAttribute<T>(AFDataCaller<AFValues, T> caller, AFAttribute attribute, List<AFTime> outputTimes, AFDataProvider inputProvider);

		#endregion

		#region Protected methods

		/// <summary>
		/// Executes the query for source.
		/// </summary>
		/// <param name="dataReference">The data reference.</param>
		/// <returns></returns>
		protected abstract AFValues ExecuteQueryForSource(AFDataReference dataReference);

		/// <summary>
		/// Executes the query for calculation.
		/// </summary>
		/// <param name="dataReference">The data reference.</param>
		/// <param name="inputAttributes">The input attributes.</param>
		/// <param name="inputValuesArray">The input values array.</param>
		/// <param name="inputTimes">The input times.</param>
		/// <returns></returns>
		protected abstract AFValues ExecuteQueryForCalculation(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues[] inputValuesArray, List<AFTime> inputTimes);

		/// <summary>
		/// Executes the query for static attribute.
		/// </summary>
		/// <param name="attribute">The attribute.</param>
		/// <param name="desiredUOM">The desired uom.</param>
		/// <returns></returns>
		protected abstract AFValues ExecuteQueryForStaticAttribute(AFAttribute attribute, UOM desiredUOM);

		/// <summary>
		/// Tries the get cached values from the data. For best performance, scan from end to beginning.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="desiredUOM">The desired uom.</param>
		/// <param name="cachedValues">The cached values.</param>
		/// <returns></returns>
		protected abstract bool TryGetCachedValuesFromData(AFData data, UOM desiredUOM, out AFValues cachedValues);

		/// <summary>
		/// Gets the query for calculation inputs.
		/// </summary>
		/// <param name="calculationDataReference">The calculation data reference.</param>
		/// <returns></returns>
		protected abstract IDataQuery<AFValues> GetQueryForCalculationInputs(AFDataReference calculationDataReference);

		/// <summary>
		/// Executes the query for source async.
		/// </summary>
		/// <param name="dataReference">The data reference.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns></returns>
		protected abstract Task<AFValues> ExecuteQueryForSourceAsync(AFDataReference dataReference, CancellationToken cancellationToken);

		/// <summary>
		/// Executes the query for calculation async.
		/// </summary>
		/// <param name="dataReference">The data reference.</param>
		/// <param name="inputAttributes">The input attributes.</param>
		/// <param name="inputValuesArray">The input values array.</param>
		/// <param name="inputTimes">The input times.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <returns></returns>
		protected abstract Task<AFValues> ExecuteQueryForCalculationAsync(AFDataReference dataReference, AFAttributeList inputAttributes, AFValues[] inputValuesArray, List<AFTime> inputTimes, CancellationToken cancellationToken);
		#endregion

		#region Protected static helper methods

		/// <summary>
		/// Interpolates the call error.  This is used if the input attribute used to perform the interpolation got an exception when trying to get historical data.
		/// For that case, take the exact error that occurred for the interpolation attribute and create values out of it that go directly to the calculation.
		/// </summary>
		/// <param name="inputValues">The input values.</param>
		/// <param name="interpolatedTimes">The interpolated times.</param>
		/// <returns></returns>
		protected static AFValues InterpolateCallError(AFValues inputValues, List<AFTime> interpolatedTimes)
		{
			// Only a single bad value is taken as a call error and copied to every interpolated
			// time. Any other input is returned as is, even when its count differs from
			// interpolatedTimes.
			if (inputValues.Count == 1 && !inputValues[0].IsGood)
			{
				AFValues interpolatedValues = new AFValues(interpolatedTimes.Count);
				AFValue errValue = inputValues[0];
				for (int valueIndex = 0; valueIndex < interpolatedTimes.Count; valueIndex++)
				{
					// Each copy gets its own timestamp, so each must be a new AFValue and not a
					// shared instance.
					AFValue bulkValue = new AFValue(errValue);
					bulkValue.Timestamp = interpolatedTimes[valueIndex];

					interpolatedValues.Add(bulkValue);
				}

				return interpolatedValues;
			}

			return inputValues;
		}

		/// <summary>
		/// Aligns the now boundaries for last values. 
		/// For Last values, if one attribute's last value is beyond the requested 'end' time, set it to that time.
		/// Now the NoData state at the end is aligned for all child attributes.
		/// </summary>
		/// <param name="unalignedData">The unaligned data.</param>
		/// <param name="requestBoundary">The request boundary.</param>
		protected static void AlignNowBoundariesForLastValues(List<AFValues> unalignedData, AFTime requestBoundary)
		{
			// Finds the earliest NoData end marker at or past the boundary across all inputs;
			// every such marker is then moved to that time.
			AFTime alignTime = AFTime.MaxValue;
			List<AFValue> dataWithNowBeyondBoundary = null;
			foreach (AFValues unalignedTimeStamps in unalignedData)
			{
				if (unalignedTimeStamps.Count > 0)
				{
					AFValue aValue = unalignedTimeStamps[unalignedTimeStamps.Count - 1];
					// Only a trailing NoData value at or beyond the request boundary is realigned;
					// a last value that is good, or earlier than the boundary, is left as it is.
					if ((aValue.IsNoDataState) && (AFTime.CompareWithPIPrecision(aValue.Timestamp, requestBoundary) >= 0))
					{
						LazyCollection.Get(ref dataWithNowBeyondBoundary).Add(aValue);

						if (aValue.Timestamp < alignTime)
						{
							alignTime = aValue.Timestamp;
						}
					}
				}
			}

			// adjust result to one time to align
			if (!LazyCollection.IsNullOrEmpty(dataWithNowBeyondBoundary))
			{
				foreach (AFValue aValue in dataWithNowBeyondBoundary)
				{
					// The AFValue objects in the input lists are changed in place, so the caller's
					// unalignedData sees the new timestamps.
					aValue.Timestamp = alignTime;
				}
			}
		}

		/// <summary>
		/// We don't want to consider an input's start time for a given
		/// calculation being calacparamed at times before that input is valid
		/// So, we binary search through unique timestamps for when all inputs
		/// are valid, and only calc at those times.
		/// </summary>
		/// <param name="inputValues">The input values.</param>
		/// <param name="interpolatedValuesAtTimes">The interpolated values at times.</param>
		/// <returns></returns>
		protected static List<AFTime> GenerateRecordedTimes(List<AFValues> inputValues, out AFValues[] interpolatedValuesAtTimes)
		{
			int numberOfInputAttributes = inputValues.Count;

			List<AFTime> commonTimes = new List<AFTime>();
			interpolatedValuesAtTimes = new AFValues[numberOfInputAttributes];

			bool bInitFailure = false;
			for (int n = 0; n < numberOfInputAttributes; n++)
			{
				// A missing or empty input means no timestamp can have a value for every input, so
				// the result is an empty time list with one empty AFValues per input.
				if (inputValues[n] == null || inputValues[n].Count == 0)
				{
					bInitFailure = true;
				}
				interpolatedValuesAtTimes[n] = new AFValues();
			}
			if (bInitFailure)
			{
				return commonTimes;
			}

			// Walks all inputs in merged time order; each pointer is the index of the next
			// unconsumed value of its input, and -1 once that input is exhausted.
			int[] indexPointers = new int[numberOfInputAttributes];
			AFValue[] interpolatedValues = new AFValue[numberOfInputAttributes];

			// Each pass picks the earliest timestamp still pending across the inputs, interpolates
			// every input there, then advances past it; the loop ends when every pointer is -1.
			while (true)
			{
				AFTime? expectedValidInputsAt = null;

				// get the unique timestamp to check for validity
				bool bAllSameTimestampFromNow = false;
				for (int n = 0; n < numberOfInputAttributes; n++)
				{
					if (indexPointers[n] >= 0)
					{
						AFTime t = inputValues[n][indexPointers[n]].Timestamp;
						if (expectedValidInputsAt == null || t < expectedValidInputsAt.Value)
						{
							expectedValidInputsAt = new AFTime(t);
							// next value might be the same
							bAllSameTimestampFromNow = indexPointers[n] + 1 < inputValues[n].Count && inputValues[n][indexPointers[n] + 1].Timestamp == expectedValidInputsAt;
						}
						else if (!bAllSameTimestampFromNow && t == expectedValidInputsAt.Value)
						{
							// next value might be the same
							bAllSameTimestampFromNow = indexPointers[n] + 1 < inputValues[n].Count && inputValues[n][indexPointers[n] + 1].Timestamp == expectedValidInputsAt;
						}
					}
				}
				if (expectedValidInputsAt == null)
				{
					// we're done!
					break;
				}

				bool bInterpolatedValuesFailed = false;
				// get the interpolated values at this timestamp
				// skip this timestamp if one of the values can't be obtained
				for (int n = 0; n < numberOfInputAttributes; n++)
				{
					// The pointer is passed as a starting hint for the interpolation search; a
					// null result means this input has no value at the time, for example before
					// its first event.
					interpolatedValues[n] = inputValues[n].InterpolatedValue(expectedValidInputsAt.Value, indexPointers[n]);
					if (interpolatedValues[n] == null)
					{
						bInterpolatedValuesFailed = true;
						break;
					}
				}

				// A timestamp is kept only when every input could be interpolated, so all output
				// lists stay the same length as commonTimes.
				if (!bInterpolatedValuesFailed)
				{
					for (int n = 0; n < numberOfInputAttributes; n++)
					{
						interpolatedValuesAtTimes[n].Add(interpolatedValues[n]);
					}
					commonTimes.Add(expectedValidInputsAt.Value);
				}

				// now move the pointers forward
				for (int n = 0; n < numberOfInputAttributes; n++)
				{
					if (indexPointers[n] >= 0)
					{
						AFTime t = inputValues[n][indexPointers[n]].Timestamp;
						// When an input holds repeated values at the same timestamp, only that
						// input steps forward, one duplicate per pass, so each duplicate produces
						// its own output time. Example: input A at 1,1,2 and input B at 1,2 yields
						// times 1,1,2.
						if (bAllSameTimestampFromNow)
						{
							if (t == expectedValidInputsAt.Value && indexPointers[n] + 1 < inputValues[n].Count && inputValues[n][indexPointers[n] + 1].Timestamp == expectedValidInputsAt)
							{
								// we haven't advanced yet past the guy that hold all the timestamps, and we know we still might not have advanced
								indexPointers[n]++;
							}
						}
						else
						{
							// advance past this timestamp
							if (t == expectedValidInputsAt.Value)
							{
								indexPointers[n]++;

								if (indexPointers[n] >= inputValues[n].Count)
								{
									// An exhausted input is marked -1 so the minimum search and
									// the advance step skip it; interpolation still uses -1 as its
									// hint index.
									indexPointers[n] = -1;
								}
							}
						}
					}
				}
			}

			return commonTimes;
		}

		/// <summary>
		/// Trim timestamps and values for event frame query.
		/// </summary>
		/// <param name="outTimes">The list of timestamps to be modified</param>
		/// <param name="outValues">The values to be modified</param>
		/// <param name="endpoints">The event frame start and end time</param>
		/// <param name="mode">Returned value timestamps with respect to event frame (inside [default], startingTime, endTime)</param>
		/// <param name="bInside">If we should trim elements outside of event frame</param>
		protected static void TrimEventsForInputAttributeValues(List<AFTime> outTimes, AFValues[] outValues, AFTimeRange endpoints, AFData.EndPointProcessMode mode, bool bInside)
        {
            if (outTimes == null || outValues == null)
            {
                throw new InvalidOperationException(Resources.ERR_INVALID_INPUT_TIMES_OR_VALUES);
            }

            //this enforces that both the times and values become out of scope at the same time
            //if we have 2 values but 3 dates the code will not not crash due to the non-throwing drop-off logic, but we need to recognize that as an error
            int meaningfulValueCount = outValues.Length;
            for (int i = 0; i < meaningfulValueCount; i++)
            {
                if (outValues[i].Count != outTimes.Count)
                {
                    throw new InvalidOperationException(Resources.ERR_INVALID_INPUT_TIMES_OR_VALUES);
                }
            }

            if (outTimes.Count == 0)
            {
                // There is nothing to be trimmed, so we're done here.
                return;
            }

            if (bInside)
            {
                // Values before the start time are dropped only for Inside and StartTime modes,
                // and only when bInside is set.
                if (AFData.EndPointProcessMode.Both == mode || AFData.EndPointProcessMode.StartTime == mode)
                {
                    AFTime st = endpoints.StartTime;

                    // the first time stamp is outside of / before the interval just trim the whole prefix until we reach times >= startTime
                    while (outTimes[0] < st)
                    {
                        outTimes.RemoveAt(0);

                        for (int i = 0; i < meaningfulValueCount; i++)
                        {
                            // keep all parallel arrays for quality/uom/... in sync
                            outValues[i].RemoveAt(0);
                        }

                        if (outTimes.Count == 0)
                        {
                            // We removed all elements, so we're done here.
                            return;
                        }
                    }
                }
            }

            if (AFData.EndPointProcessMode.Both == mode || AFData.EndPointProcessMode.EndTime == mode)
            {
                int i = outTimes.Count - 1;
                AFTime et = endpoints.EndTime;

                bool bLastEqualToEnd = false;
                // Scans backward from the last time for the last entry at or before the end time.
                // When it stops on an earlier time, i is moved one step right to the first time
                // after the end.
                while (i >= 0)
                {
                    int diff = et.CompareTo(outTimes[i]);
                    if (diff < 0)
                    {
                        i--;
                    }
                    else if (diff == 0)
                    {
                        bLastEqualToEnd = true;
                        break;
                    }
                    else // diff>0
                    {
                        i++;
                        break;
                    }
                }

                // Every time was after the end; i is reset to 0 so the range below starts at the
                // first element.
                if (i < 0)
                {
                    // all out of interval
                    i = 0;
                }

                // This keeps one more element: the value exactly at the end time, or, when not
                // trimming to inside, the first value past the end. Example: times 1,2,3 with end
                // 2 and bInside keep 1,2; with end 2.5 and !bInside they keep 1,2,3.
                if (!bInside || bLastEqualToEnd)
                {
                    i++; // exclude insideTime==endTime or first outsideTime == endTime : see last value
                }

                // trim everything pass last valid pos ( [0, i) )
                if (i < outTimes.Count)
                {
                    int iNumToRemove = outTimes.Count - i;

                    outTimes.RemoveRange(i, iNumToRemove);

                    for (int iv = 0; iv < meaningfulValueCount; iv++)
                    {
                        outValues[iv].RemoveRange(i, iNumToRemove);
                    }
                }
            }
        }

		/// <summary>
		/// Removes any outout times greater than the max count in the specified direction
		/// </summary>
		/// <param name="outputTimesToTrim">The output times.</param>
		/// <param name="outValues">The out values.</param>
		/// <param name="bForward">if set to <c>true</c> [b forward].</param>
		/// <param name="maxCount">The max count.</param>
		protected static void TrimEventsByMaxCount(List<AFTime> outputTimesToTrim, AFValues[] outValues, bool bForward, int maxCount)
		{
			// A zero or negative maxCount means no limit, so the checks below are skipped as well.
			if (maxCount <= 0)
			{
				// with maxCount <= 0 we do not trim
				return;
			}

			if (outputTimesToTrim == null || outValues == null)
			{
				throw new InvalidOperationException(Resources.ERR_INVALID_INPUT_TIMES_OR_VALUES);
			}

			//this enforces that both the times and values become out of scope at the same time
			//if we have 2 values but 3 dates the code will not not crash due to the non-throwing drop-off logic, but we need to recognize that as an error
			for (int i = 0; i < outValues.Length; i++)
			{
				if (outValues[i].Count != outputTimesToTrim.Count)
				{
					throw new InvalidOperationException(Resources.ERR_INVALID_INPUT_TIMES_OR_VALUES);
				}
			}

            if (outputTimesToTrim.Count == 0)
            {
                return;
            }

            // Going forward keeps the first maxCount entries; otherwise the last maxCount are
            // kept. Example: 10 entries with maxCount 4 forward removes indices 4 through 9.
            if (bForward)
            {
                int i = outputTimesToTrim.Count - maxCount;
                if (i > 0)
                {
                    outputTimesToTrim.RemoveRange(maxCount, i);
                    for (int j = 0; j < outValues.Length; j++)
                    {
                        outValues[j].RemoveRange(maxCount, i);
                    }
                }
            }
            else
            {
                // keep only the last maxCount entries
                while (outputTimesToTrim.Count > maxCount)
                {
                    outputTimesToTrim.RemoveAt(0);
                    for (int i = 0; i < outValues.Length; i++)
                    {
                        outValues[i].RemoveAt(0);
                        // keep all parallel arrays for quality/uom/... in sync
                    }
                }
            }
		}
		#endregion

		#region IExecutablDataQuery<TValues>

		bool IExecutableDataQuery<AFValues>.BulkRequiresPaging =>true;
		AFTime IExecutableDataQuery<AFValues>.QueryTime => ErrorTimeStamp;
		AFValues IExecutableDataQuery<AFValues>.CreateErrorValue(AFAttribute attribute, Exception error, DataErrorType errorType)
		{
			if (errorType == DataErrorType.AttributeDeleted)
			{
				// If the attribute has been deleted return an annotated No Data value.
				return AFData.PackageValueInList(ErrorValuePackager.CreateAttributeDeletedErrorValue(attribute, ErrorTimeStamp));
			}

			AFValues errorValues = PackageError(attribute, error);
			if (errorType == DataErrorType.DataMethodNotSupported)
			{
				errorValues.IsDataMethodNotSupportedError = true;
			}
			return errorValues;
		}


        IList<AFValues> IExecutableDataQuery<AFValues>.ExecuteBulkQueryForSource(IList<AFAttribute> attributeList, Object pagingConfiguration)
		{
			// Bulk results can come back in any order, so they are matched back to the request by
			// attribute. An attribute with no result leaves a null entry at its position.
			IEnumerable<AFValues> bulk = (attributeList as AFAttributeList ?? new AFAttributeList(attributeList)).MakeBulkCall(this, pagingConfiguration as PIPagingConfiguration, true);
			Dictionary<AFAttribute, AFValues> valueMap = new Dictionary<AFAttribute, AFValues>(attributeList.Count);
			foreach (AFValues resultValues in bulk)
			{
				AFAttribute attr = resultValues.Attribute;
				valueMap[attr] = resultValues;
			}

			AFValues[] results = new AFValues[attributeList.Count];
			for (int i = 0; i < results.Length; ++i)
			{
				AFValues values;
				if (valueMap.TryGetValue(attributeList[i], out values))
				{
					results[i] = values;
				}
				else
				{
					results[i] = null;
				}
			}

			return results;
		}
		AFValues IExecutableDataQuery<AFValues>.ExecuteQueryForSource(AFAttribute attribute, AFDataReference dataReference, UOM desiredUOM)
		{
			try
			{
				// Failures in reading, post-processing or unit conversion all turn into an error
				// value for the attribute instead of an exception.
				AFValues values = ExecuteQueryForSource(dataReference);

				PostProcessValues(values, false);
				AFValueConverter.UpdateForAttribute(values, attribute, desiredUOM, true);
				return values;
			}
			catch (Exception ex)
			{
				return PackageError(attribute, ex);
			}
		}

		/// <summary>
		/// Post-processes the values returned from the back-end.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <param name="areCalcOutputTimesReversed">if set to <c>true</c> a calculaton's output times were reversed.</param>
		protected virtual void PostProcessValues(AFValues values, bool areCalcOutputTimesReversed)
		{
		}

		AFValues IExecutableDataQuery<AFValues>.ExecuteQueryForCalculation(AFAttribute attribute, AFDataReference dataReference, UOM desiredUOM, AFAttributeList inputAttributes, IEnumerable<AFValues> inputValues, AFDataProvider inputProvider)
		{
			// Inputs that returned data, or returned values other than a data-method-not-supported
			// error, go to time generation. The others are interpolated afterwards at the
			// generated times, and their original positions are kept so allValues matches
			// inputAttributes.
			List<AFValues> inputsGotData = new List<AFValues>(inputAttributes.Count);
			List<Int32> inputsGotDataIndex = new List<Int32>(inputAttributes.Count);

			AFAttributeList inputsSupportingInterpolation = null;
			List<Int32> inputInterpolatedValuesIndex = null;

			int i = 0;
			foreach (AFValues values in inputValues)
			{
				if (values != null && values.IsDataMethodNotSupportedError == false)
				{
					inputsGotData.Add(values);
					inputsGotDataIndex.Add(i);
				}
				else
				{
					LazyCollection.Get(ref inputsSupportingInterpolation).Add(inputAttributes[i]);
					LazyCollection.Get(ref inputInterpolatedValuesIndex).Add(i);
				}

				++i;
			}

			bool areOutputTimesReversed;
			// Output times are taken only from inputs that have data. The reversed flag is passed
			// to PostProcessValues so subclasses can restore the requested order.
			List<AFTime> inputTimes = this.GenerateOutputTimesAndInterpolatedData(inputsGotData, out AFValues[] inputValuesArray, out areOutputTimesReversed);

			AFValues[] allValues = new AFValues[inputAttributes.Count];
			for (int x = 0; x < inputsGotData.Count; x++)
			{
				AFValues values = inputsGotData[x];
				int index = inputsGotDataIndex[x];
				allValues[index] = inputValuesArray[x];
				allValues[index].SetAttribute(values.Attribute, false);
			}

			if (LazyCollection.IsNullOrEmpty(inputsSupportingInterpolation) == false)
			{
				// With no common times there is nothing to interpolate, so these inputs get empty
				// lists instead of a data call.
				bool hasOutputRecordedTimes = inputTimes.Count > 0;
				AFValues values;
				for (int x = 0; x < inputsSupportingInterpolation.Count; x++)
				{
					if (hasOutputRecordedTimes)
					{
						values = this.GetInterpolatedValuesForAttribute(AFDataCaller<AFValues>.Sync, inputsSupportingInterpolation[x], inputTimes, inputProvider);
					}
					else
					{
						values = new AFValues();
					}

					values.SetAttribute(inputsSupportingInterpolation[x], false);
					allValues[inputInterpolatedValuesIndex[x]] = values;
				}
			}

			// Call it
			try
			{
				// Only the calculation call is guarded; exceptions raised while preparing inputs
				// above reach the caller.
				AFValues resultValues = ExecuteQueryForCalculation(dataReference, inputAttributes, allValues, inputTimes);

				PostProcessValues(resultValues, areOutputTimesReversed);
				AFValueConverter.UpdateForAttribute(resultValues, attribute, desiredUOM, true);
				return resultValues;
			}
			catch (Exception ex)
			{
				return PackageError(attribute, ex);
			}
		}

		AFValues IExecutableDataQuery<AFValues>.ExecuteQueryForStaticAttribute(AFAttribute attribute, UOM desiredUOM)
		{
			// PostProcessValues is applied here, while GetExcludedValue returns the raw static
			// result without it.
			AFValues results = ExecuteQueryForStaticAttribute(attribute, desiredUOM);
			PostProcessValues(results, false);
			// no conversion needed, we assume getting uom of the current static attribute value does a conversion
			return results;
		}

		AFValues IExecutableDataQuery<AFValues>.GetExcludedValue(AFAttribute attribute)
		{
			return ExecuteQueryForStaticAttribute(attribute, null);
		}

		AFValues IExecutableDataQuery<AFValues>.UpdateResult(AFValues value, AFAttribute attribute, UOM desiredUOM, AFDataReference dataReferenceForSourceUOM)
		{
			AFValueConverter.UpdateForAttribute(value, attribute, desiredUOM, true);
			return value;
		}

		bool IExecutableDataQuery<AFValues>.TryGetCachedValueForAttribute(AFAttribute attribute, UOM desiredUOM, AFDataProvider dataProvider, out AFValues cachedValue)
		{
			AFData data;
			if (dataProvider.TryGetDataForAttribute(attribute, out data) && this.TryGetCachedValuesFromData(data, desiredUOM, out cachedValue))
			{
				this.PostProcessValues(cachedValue, false);
				return true;
			}
			cachedValue = null;
			return false;
		}

		bool IExecutableDataQuery<AFValues>.TryGetCachedValueForDataReference(AFDataReference dataReference, AFDataProvider dataProvider, out AFValues cachedValue)
		{
			cachedValue = null;
			return false;
		}

		bool IDataQuery<AFValues>.TryGetQueryDate(out AFTime queryDate)
		{
			// Multiple-value queries can't return a snapshot
		    queryDate = default;
			return false;
		}

		IDataQuery<AFValues> IDataQuery<AFValues>.GetQueryForAttribute(AFAttribute attribute)
		{
			// Attributes whose request needs a partition check use the versioned query; all others
			// go through the overridable per-attribute query.
			return AFData.IsRequestPartitionCheckRequired(attribute, this.TimeRangeToPartition) ? this.VersionedQuery : this.GetQueryForAttribute(attribute);
		}

		IDataQuery<AFValues> IDataQuery<AFValues>.GetQueryForDataReference(AFDataReference dataReference)
		{
			return this.GetQueryForDataReference(dataReference);
		}

		IDataQuery<AFValues> IDataQuery<AFValues>.GetQueryForCalculationInputs(AFDataReference calculationDataReference)
		{
			return this.GetQueryForCalculationInputs(calculationDataReference);
		}

		/// <summary>
		/// Gets the query for attribute.
		/// </summary>
		/// <param name="attribute">The attribute.</param>
		/// <returns></returns>
		protected virtual IDataQuery<AFValues> GetQueryForAttribute(AFAttribute attribute)
		{
			return this;
		}

		/// <summary>
		/// Gets the query for data reference.
		/// </summary>
		/// <param name="dataReference">The data reference.</param>
		/// <returns></returns>
		protected virtual IDataQuery<AFValues> GetQueryForDataReference(AFDataReference dataReference)
		{
			return this;
		}


		IExecutableDataQuery<AFValues> IDataQuery<AFValues>.GetExecutableQuery()
		{
			return this;
		}

		IAsyncExecutableDataQuery<AFValues> IDataQuery<AFValues>.GetAsyncExecutableQuery()
		{
			return this;
		}

		#endregion

		#region IAsyncExecutableDataQuery<TValues>

		async Task<AFValues> IAsyncExecutableDataQuery<AFValues>.ExecuteQueryForSourceAsync(AFAttribute attribute, AFDataReference dataReference, UOM desiredUOM, CancellationToken cancellationToken)
		 {
			try
			{
				AFValues values = await this.ExecuteQueryForSourceAsync(dataReference, cancellationToken).ConfigureAwait(false);

				this.PostProcessValues(values, false);
				AFValueConverter.UpdateForAttribute(values, attribute, desiredUOM, true);
				return values;
			}
			catch (Exception ex)
			{
				return this.PackageError(attribute, ex);
			}
		}

		async Task<AFValues> IAsyncExecutableDataQuery<AFValues>.ExecuteQueryForCalculationAsync(AFAttribute attribute, AFDataReference dataReference, UOM desiredUOM, AFAttributeList inputAttributes, IEnumerable<AFValues> inputValues, AFDataProvider inputProvider, CancellationToken cancellationToken)
		{
			// Mirrors the synchronous ExecuteQueryForCalculation; changes to the input
			// partitioning must be made in both.
			List<AFValues> inputsGotData = new List<AFValues>(inputAttributes.Count);
			List<Int32> inputsGotDataIndex = new List<Int32>(inputAttributes.Count);

			AFAttributeList inputsSupportingInterpolation = null;
			List<Int32> inputInterpolatedValuesIndex = null;

			int i = 0;
			foreach (AFValues values in inputValues)
			{
				if (values != null && values.IsDataMethodNotSupportedError == false)
				{
					inputsGotData.Add(values);
					inputsGotDataIndex.Add(i);
				}
				else
				{
					LazyCollection.Get(ref inputsSupportingInterpolation).Add(inputAttributes[i]);
					LazyCollection.Get(ref inputInterpolatedValuesIndex).Add(i);
				}

				++i;
			}

			bool areOutputTimesReversed;
			List<AFTime> inputTimes = this.GenerateOutputTimesAndInterpolatedData(inputsGotData, out AFValues[] inputValuesArray, out areOutputTimesReversed);

			AFValues[] allValues = new AFValues[inputAttributes.Count];
			for (int x = 0; x < inputsGotData.Count; x++)
			{
				AFValues values = inputsGotData[x];
				int index = inputsGotDataIndex[x];
				allValues[index] = inputValuesArray[x];
				allValues[index].SetAttribute(values.Attribute, false);
			}

			if (LazyCollection.IsNullOrEmpty(inputsSupportingInterpolation) == false)
			{
				bool hasOutputRecordedTimes = inputTimes.Count > 0;
				AFDataCaller<AFValues, Task<AFValues>> asyncCaller = AFDataCaller<AFValues>.CreateAsync(cancellationToken);

				for (int x = 0; x < inputsSupportingInterpolation.Count; x++)
				{
					AFValues values;
					if (hasOutputRecordedTimes)
					{
						// Attributes without async support are read synchronously on this path.
						if (inputsSupportingInterpolation[x].IsSupportedDataMethod(AFDataMethods.Asynchronous))
						{
							values = await this.GetInterpolatedValuesForAttribute(asyncCaller, inputsSupportingInterpolation[x], inputTimes, inputProvider).ConfigureAwait(false);
						}
						else
						{
							values = this.GetInterpolatedValuesForAttribute(AFDataCaller<AFValues>.Sync, inputsSupportingInterpolation[x], inputTimes, inputProvider);
						}
					}
					else
					{
						values = new AFValues();
					}

					values.SetAttribute(inputsSupportingInterpolation[x], false);
					allValues[inputInterpolatedValuesIndex[x]] = values;
				}
			}

			// Call it
			try
			{
				AFValues resultValues = await ExecuteQueryForCalculationAsync(dataReference, inputAttributes, allValues, inputTimes, cancellationToken).ConfigureAwait(false);

				this.PostProcessValues(resultValues, areOutputTimesReversed);
				AFValueConverter.UpdateForAttribute(resultValues, attribute, desiredUOM, true);
				return resultValues;
			}
			catch (Exception ex)
			{
				return this.PackageError(attribute, ex);
			}

		}

		#endregion

		/// <summary>
		/// Determines whether the specified <see cref="IDataQuery{AFValues}"/> is equal to this instance.
		/// </summary>
		/// <param name="other">The other.</param>
		/// <returns></returns>
		public virtual bool Equals(IDataQuery<AFValues> other)
		{
			return (System.Object)this == (System.Object)other;
		}

		/// <summary>
		/// Versioned query class for multi-values
		/// </summary>
		protected abstract class VersionedMultipleValueQuery : IExecutableDataQuery<AFValues>
		{
			/// <summary>
			/// Gets the query.
			/// </summary>
			/// <value>The query.</value>
			protected abstract MultipleValuesQuery Query { get; }

			/// <summary>
			/// Executes the versioned query.
			/// </summary>
			/// <param name="attribute">The attribute.</param>
			/// <param name="desiredUOM">The desired uom.</param>
			/// <param name="dataProvider">The data provider.</param>
			/// <returns></returns>
			protected abstract AFValues ExcecuteVersionedQuery(AFAttribute attribute, UOM desiredUOM, AFDataProvider dataProvider);

			/// <summary>
			/// Determines whether the specified <see cref="IDataQuery{AFValues}"/> is equal to this instance.
			/// </summary>
			/// <param name="other">The other.</param>
			/// <returns>
			/// <c>true</c> if the specified <see cref="IDataQuery{AFValues}"/> is equal to this instance; otherwise, <c>false</c>.
			/// </returns>
			public bool Equals(IDataQuery<AFValues> other)
			{
				// Two versioned queries are equal when their underlying queries are equal, and
				// that comparison is by reference in the base class.
				return (other is VersionedMultipleValueQuery versioned) && versioned.Query.Equals(this.Query);
			}

			bool IExecutableDataQuery<AFValues>.BulkRequiresPaging => throw new NotSupportedException();

			AFTime IExecutableDataQuery<AFValues>.QueryTime => throw new NotSupportedException();

			AFValues IExecutableDataQuery<AFValues>.CreateErrorValue(AFAttribute attribute, Exception error, DataErrorType errorType)
			{
				throw new NotSupportedException();
			}

			AFDataMethods IDataQuery<AFValues>.QueryDataMethod => throw new NotSupportedException();

			/// <summary>
			/// Gets an asynchronous executable query based on this one. This is required by the helpers that handle async queries.
			/// Since we're not one, we return null here.
			/// </summary>
			/// <returns></returns>
			public IAsyncExecutableDataQuery<AFValues> GetAsyncExecutableQuery()
			{
				// Returning null tells callers that this query has no async form.
				return null;
			}

			/// <summary>
			/// Gets the executable query.
			/// </summary>
			/// <returns></returns>
			public IExecutableDataQuery<AFValues> GetExecutableQuery()
			{
				return this;
			}

			/// <summary>
			/// Gets the query for attribute.
			/// </summary>
			/// <param name="attribute">The attribute.</param>
			/// <returns></returns>
			public IDataQuery<AFValues> GetQueryForAttribute(AFAttribute attribute)
			{
				return this;
			}

			/// <summary>
			/// Gets the query for calculation inputs.
			/// </summary>
			/// <param name="calculationDataReference">The calculation data reference.</param>
			/// <returns></returns>
			public IDataQuery<AFValues> GetQueryForCalculationInputs(AFDataReference calculationDataReference)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// Gets the query for data reference.
			/// </summary>
			/// <param name="dataReference">The data reference.</param>
			/// <returns></returns>
			public IDataQuery<AFValues> GetQueryForDataReference(AFDataReference dataReference)
			{
				throw new NotSupportedException();
			}

			bool IDataQuery<AFValues>.TryGetQueryDate(out AFTime queryDate)
			{
			    queryDate = default;
			    return false;
			}


			bool IExecutableDataQuery<AFValues>.TryGetCachedValueForAttribute(AFAttribute attribute, UOM desiredUOM, AFDataProvider dataProvider, out AFValues cachedValue)
			{
				// The versioned query always produces a value, so this always reports a cache hit.
				cachedValue = ExcecuteVersionedQuery(attribute, desiredUOM, dataProvider);

				this.Query.PostProcessValues(cachedValue, false);

				// this should never return false, so we can ignore this value.
				return true;
			}

			bool IExecutableDataQuery<AFValues>.TryGetCachedValueForDataReference(AFDataReference dataReference, AFDataProvider dataProvider, out AFValues cachedValue)
			{
				throw new NotSupportedException();
			}

			IList<AFValues> IExecutableDataQuery<AFValues>.ExecuteBulkQueryForSource(IList<AFAttribute> attributes, Object pagingConfiguration)
			{
				throw new NotSupportedException();
			}

			AFValues IExecutableDataQuery<AFValues>.ExecuteQueryForSource(AFAttribute attribute, AFDataReference dataReference, UOM desiredUOM)
			{
				throw new NotSupportedException();
			}

			AFValues IExecutableDataQuery<AFValues>.ExecuteQueryForCalculation(AFAttribute attribute, AFDataReference dataReference, UOM desiredUOM, AFAttributeList inputAttributes, IEnumerable<AFValues> inputValues, AFDataProvider inputProvider)
			{
				throw new NotSupportedException();
			}

			AFValues IExecutableDataQuery<AFValues>.ExecuteQueryForStaticAttribute(AFAttribute attribute, UOM desiredUOM)
			{
				throw new NotSupportedException();
			}

			AFValues IExecutableDataQuery<AFValues>.GetExcludedValue(AFAttribute attribute)
			{
				throw new NotSupportedException();
			}

			AFValues IExecutableDataQuery<AFValues>.UpdateResult(AFValues value, AFAttribute attribute, UOM desiredUOM, AFDataReference dataReferenceForSourceUOM)
			{
				throw new NotSupportedException();
			}

			AFValues IErrorPackager<AFValues>.PackageError(AFAttribute attribute, Exception ex)
			{
				throw new NotSupportedException();
			}

			AFValues IErrorValuePackager<AFValues>.PackageErrorValue(AFValue value)
			{
				throw new NotSupportedException();
			}
		}
	}
}
