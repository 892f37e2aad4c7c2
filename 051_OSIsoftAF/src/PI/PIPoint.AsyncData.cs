using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
	public sealed partial class PIPoint : IAFNamedObject, IComparable, IComparable<PIPoint>, IEquatable<PIPoint>
	{
        /// <summary>
        /// Async retrieves the specified number of values from the given start time.
        /// </summary>
        /// <param name="startTime">
        /// The start time.
        /// </param>
        /// <param name="count">
        /// The number of values to be retrieved.
        /// </param>
        /// <param name="forward">
        /// The time direction.  If true, retrieve forward in time.  If false, retrieve backwards in time.
        /// </param>
        /// <param name="boundaryType">
        /// Defines the behavior of the endpoints of the time range when the endpoints lie between archive events.
        /// </param>
        /// <param name="filterExpression">
        /// The filter expression.  Pass in empty string if not applicable.
        /// </param>
        /// <param name="includeFilteredValues">
        /// True if Bad values represented by the filtered-out hidden status flags in excluded filter events are to be included in the set returned, false if not.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token for the async task. Setting to default(System.Threading.CancellationToken.None) will result in the operation not being cancellable. 
        /// When the function is being called from UI class, use PIApplicationShutdown.GetShutdownToken() if all API operations across the application are to be terminated as the entire application is 
        /// shutting down.  If the intention is to cancel only for specific operations one-by-one, pass in the cancellation token associated with task (operation) returned by
        /// System.Threading.CancellationTokenSource.CancellationToken.
        /// </param>
        /// <returns>
        /// The requested data as an <see cref="OSIsoft.AF.Asset.AFValues"/> collection.
        /// </returns>
        /// <exception cref="System.AggregateException">
        /// All the exceptions will be encapsulated in a System.AggregateException.  This method can throw PIConnectionException, PIPointInvalidAction, PINoDataFoundException, 
        /// PIPointTypeException, PISecurityException and FormatException.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// When the value to be passed for count is greater or less than what is supported (less than equal to zero and greater than int.MaxValue).
        /// </exception>
        /// <exception cref="System.OperationCanceledException">
        /// When the operation is canceled through the cancellation token.
        /// </exception>
        /// <remarks>
        /// The returned values object, AFValues, only has a sorted subset of what was selected on the "AFValues.UniqueAttributes" property.  If per-value attributes are needed, 
        /// please use AFValues.GetValuesAndPointAttributes(), AFValues.GetValuesAndPointAttributesAsync ().  
        /// </remarks>
        [HandleProcessCorruptedStateExceptions] //to handle System.AccessViolationException
        public async Task<AFValues> RecordedValuesByCountAsync(AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, CancellationToken cancellationToken = default(CancellationToken))
        {
            if((count <= 0) || (count > PIPoint.MAX_COUNT))
            { throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_COUNT, PIPoint.MAX_COUNT), "count"); }

            // Every boundary type other than Inside asks the server for interpolated boundary
            // values; only Inside asks for raw events strictly inside.
            bool includeInterpolatedBoundaries = boundaryType == AFBoundaryType.Inside ? false : true;
            bool reverseTime = !forward;

            //For interpolated boundary, we will get one more and remove it.
            int digRequestCount = count + 1;

            AutoConnect();
			try
			{
                cancellationToken.ThrowIfCancellationRequested();

                IReadOnlyCollection<AFValue> afValuesCollection = await PIMDAHelper.RecordedValuesByCountAsync(this.Stream, (DateTime)startTime, digRequestCount, reverseTime, includeInterpolatedBoundaries, filterExpression, includeFilteredValues, GetEventFactory()).ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();

                AFValues rtnValues = PIPoint.AFValueCollectionToAFValues(afValuesCollection);

                rtnValues.SetPIPoint(this, (false));

                // Awaited with the caller's token, so a cancellation between the server call and
                // the boundary handling can also surface here.
                await EnsureStandardAttributesLoadedAsync(cancellationToken).ConfigureAwait(false);

                // Boundary adjustment must run before the trim below. It may insert or replace the
                // first value, and trimming first could drop a raw value that is still needed.
                if (AFBoundaryType.Interpolated == boundaryType)
                {
                    if(!String.IsNullOrEmpty(filterExpression))
                        HandleFilterInterpolatedBoundary(rtnValues, startTime, filterExpression, includeFilteredValues, forward);
                    else
                        HandleInterpolatedAtStart(rtnValues, startTime, reverseTime);
                }

                //because one more value was requested than asked for
                if(rtnValues.Count > count)
                {
                    // Keeps the first count values and drops the tail. For example, with count 5
                    // and 6 values returned, RemoveRange(5, 1) removes the sixth value.
                    int removeCount = rtnValues.Count - count;
                    rtnValues.RemoveRange(count, removeCount);
                }

				return rtnValues;
			}
            catch (OperationCanceledException)
            {
                throw;
            }
			catch (Exception ex)
			{
                // Only the first inner exception of an AggregateException is passed to the
                // conversion; any further inner exceptions are not inspected.
                if(ex is AggregateException)
                    PIException.ConvertAndThrowException(Server, (ex as AggregateException).InnerException);
                else
                    PIException.ConvertAndThrowException(Server, ex);

				// Reached only if ConvertAndThrowException returns without throwing. The original
				// exception is then rethrown with its stack trace.
				throw;
			}
		}

        /// <summary>
        ///  Async retrieves the recorded values at specified times.
        /// </summary>
        /// <param name="times">
        /// An array of <see cref="OSIsoft.AF.Time.AFTime"/> corresponding to the desired sample times.  The input array is expected to be *monotonic* in nature.  
        /// The returned <see cref="OSIsoft.AF.Asset.AFValues"/> collection will match the order of the input <see cref="OSIsoft.AF.Time.AFTime"/> array.
        /// </param>
        /// <param name="mode">
        /// The <see cref="OSIsoft.AF.Data.AFRetrievalMode"/> to use to retrieve the requested values. AtOrBefore and After are supported if the Data Archive version is 2012 R2+.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token for the async task. Setting to default(System.Threading.CancellationToken.None) will result in the operation not being cancellable. 
        /// When the function is being called from UI class, use PIApplicationShutdown.GetShutdownToken() if all API operations across the application are to be terminated as the entire application is 
        /// shutting down.  If the intention is to cancel only for specific operations one-by-one, pass in the cancellation token associated with task (operation) returned by
        /// System.Threading.CancellationTokenSource.CancellationToken.
        /// </param>
        /// <returns></returns>
        /// <exception cref="System.AggregateException">
        /// All the exceptions will be encapsulated in a System.AggregateException.  This method can throw PIConnectionException, PIPointInvalidAction, PINoDataFoundException, 
        /// PIPointTypeException, PISecurityException and FormatException.  Only ArgumentNullException throws outside of the AggregateException.
        /// </exception>
        /// <exception cref="System.OperationCanceledException">
        /// When the operation is canceled through the cancellation token.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// When the input <see cref="OSIsoft.AF.Time.AFTime"/> array is null.
        /// </exception>
        /// <remarks>
        /// The returned values object, AFValues, only has a sorted subset of what was selected on the "AFValues.UniqueAttributes" property.  If per-value attributes are needed, 
        /// please use AFValues.GetValuesAndPointAttributes(), AFValues.GetValuesAndPointAttributesAsync ().  
        /// </remarks>
        public async Task<AFValues> RecordedValuesAtTimesAsync(IList<AFTime> times, AFRetrievalMode mode, CancellationToken cancellationToken = default(CancellationToken))
		{
			if(times == null)
				throw new ArgumentNullException("times");

            bool isMonotonic;
            // A non-monotonic list is rejected before any connection is made, because the server
            // call and the exact-time processing below both rely on ordered times.
            if (!AFData.IsTimeArrayMonotonic(times, out isMonotonic))
                throw new ArgumentException(Properties.Resources.ERR_TIMES_NOT_MONOTONIC, "times");

            // Servers without bulk support take the iterative path. That path returns before
            // AutoConnect and before any cancellation check in this method.
            if(!Server.Supports(PIServerFeature.BulkRecordedValuesAtTimes))
                return IterativeRecordedValuesAtTimes(times, mode);

			List<DateTime> timesList = new List<DateTime>();
			foreach(AFTime time in times)
				timesList.Add((DateTime)time);
			// The retrieval mode is mapped to the archive mode once, before the loop-free bulk
			// call.
			ArchiveMode archiveMode = PIServer.ConvertAFRetrievalMode(mode);

			AFValues rtn;

            AutoConnect();
			try
			{
                cancellationToken.ThrowIfCancellationRequested();

                IReadOnlyCollection<AFValue> afValuesCollection = await PIMDAHelper.StreamGetEventsAsync(this.Stream, timesList, archiveMode, GetEventFactory()).ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();

                rtn = AFValueCollectionToAFValues(afValuesCollection);

                //This code here actually conforms the returned values to the passed in times.
                if (mode == AFRetrievalMode.Exact)
                    PIPointList.ProcessAFValuesForExactTime(rtn, times, true);
                else if(mode == AFRetrievalMode.AtOrBefore)
                    PIPointList.ProcessAFValuesForExactTime(rtn, times, false);

                rtn.SetPIPoint(this, false); //setting PIPoint for corner case where exact fails to return value AND per-value unique attributes is also requested.

            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
			{
                PIException.ConvertAndThrowException(Server, ex);
				throw;
			}

			return rtn;
		}

        /// <summary>
        ///  Async retrieves the interpolated values at even intervals or specified times.  The behavior is exactly like PISDK/ICU.
        /// </summary>
        /// <param name="timeRange">
        /// The time range.  To reverse the order, use the forward bool parameter.
        /// </param>
        /// <param name="interval">
        /// The interval at which the requested values are to be calculated. If the interval is not even, the last interval would be the remainder.
        /// </param>
        /// <param name="filterExpression">
        /// The filter expression.  Pass in empty string if not applicable.
        /// </param>
        /// <param name="includeFilteredValues">
        /// True if Bad values represented by the filtered-out hidden status flags in excluded filter events are to be included in the set returned, false if not.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token for the async task. Setting to default(System.Threading.CancellationToken.None) will result in the operation not being cancellable. 
        /// When the function is being called from UI class, use PIApplicationShutdown.GetShutdownToken() if all API operations across the application are to be terminated as the entire application is 
        /// shutting down.  If the intention is to cancel only for specific operations one-by-one, pass in the cancellation token associated with task (operation) returned by
        /// System.Threading.CancellationTokenSource.CancellationToken.
        /// </param>
        /// <returns>
        /// The requested data as an <see cref="OSIsoft.AF.Asset.AFValues"/> collection.
        /// </returns>
        /// <exception cref="System.AggregateException">
        /// All the exceptions will be encapsulated in a System.AggregateException.  This method can throw PIConnectionException, PIPointInvalidAction, PINoDataFoundException, 
        /// PIPointTypeException, PISecurityException and FormatException.  Only ArgumentNullException throws outside of the AggregateException.
        /// </exception>
        /// <exception cref="System.OperationCanceledException">
        /// When the operation is canceled through the cancellation token.
        /// </exception>
        /// <remarks>
        /// The returned values object, AFValues, only has a sorted subset of what was selected on the "AFValues.UniqueAttributes" property.  If per-value attributes are needed, 
        /// please use AFValues.GetValuesAndPointAttributes(), AFValues.GetValuesAndPointAttributesAsync ().  
        /// </remarks>
        public async Task<AFValues> InterpolatedValuesAsync(AFTimeRange timeRange, AFTimeSpan interval, String filterExpression, bool includeFilteredValues, CancellationToken cancellationToken = default(CancellationToken))
        {
            bool reverseTime = timeRange.StartTime > timeRange.EndTime;

            IList<AFTimeIntervalDefinition> intervalDefinitions = interval.GetEvenTimeIntervalDefinitions(timeRange);
            
            // A single definition means the interval divides the range into equal parts. Both
            // endpoints are included, so there is one more value than intervals. For example, one
            // hour at 15 minutes gives 4 intervals and 5 values.
            if (1 == intervalDefinitions.Count) //If equal time intervals (1..n)
            {
                // The range passed on comes from the interval definition, not from timeRange, so
                // any direction handling follows that definition.
                return await InterpolatedValuesByCountDRAsync(intervalDefinitions[0].Range, intervalDefinitions[0].NumberOfIntervals+1, filterExpression, includeFilteredValues, cancellationToken).ConfigureAwait(false);
            }
            else //If unequal intervals are needed (last one would be the remainder)
            {
                // With a remainder interval, the explicit timestamps include the shorter final
                // step. For example, 50 minutes at 15 minutes gives times at 0, 15, 30, 45 and 50.
                IList<AFTime> times = AFData.IntervalDefinitionsToTimestamps(intervalDefinitions);
                AFValues rtnValues = await InterpolatedValuesAtTimesDRAsync(times, filterExpression, includeFilteredValues, cancellationToken).ConfigureAwait(false);
                
                // The at-times path returns values in time order, so the reverse is applied here.
                // The equal-interval path reverses inside the count-based call instead.
                if (reverseTime)
                    rtnValues.Reverse();

                return rtnValues;
            }
        }

        /// <summary>
        /// Async retrieves the specified number of interpolated values over the specified time range.
        /// </summary>
        /// <param name="timeRange">
        /// The time range.
        /// </param>
        /// <param name="numberOfValues">
        /// The total number of values to be calculated.
        /// </param>
        /// <param name="filterExpression">
        /// The filter expression.  Pass in empty string if not applicable.
        /// </param>
        /// <param name="includeFilteredValues">
        /// True if Bad values represented by the filtered-out hidden status flags in excluded filter events are to be included in the set returned, false if not.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token for the async task. Setting to default(System.Threading.CancellationToken.None) will result in the operation not being cancellable. 
        /// When the function is being called from UI class, use PIApplicationShutdown.GetShutdownToken() if all API operations across the application are to be terminated as the entire application is 
        /// shutting down.  If the intention is to cancel only for specific operations one-by-one, pass in the cancellation token associated with task (operation) returned by
        /// System.Threading.CancellationTokenSource.CancellationToken.
        /// </param>
        /// <returns>
        /// The requested data as an <see cref="OSIsoft.AF.Asset.AFValues"/> collection.
        /// </returns>
        /// <exception cref="System.AggregateException">
        /// All the exceptions will be encapsulated in a System.AggregateException.  This method can throw PIConnectionException, PIPointInvalidAction, PINoDataFoundException, 
        /// PIPointTypeException, PISecurityException and FormatException.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// When the value to be passed for numberOfValues are less than or equal to zero.
        /// </exception>
        /// <exception cref="System.OperationCanceledException">
        /// When the operation is canceled through the cancellation token.
        /// </exception>
        public async Task<AFValues> InterpolatedValuesByCountAsync(AFTimeRange timeRange, Int32 numberOfValues, string filterExpression, bool includeFilteredValues, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Zero or negative counts are rejected here; the internal method relies on callers to
            // supply a positive number.
            if (numberOfValues <= 0)
                throw new ArgumentOutOfRangeException("numberOfValues");

            return await InterpolatedValuesByCountDRAsync(timeRange, numberOfValues, filterExpression, includeFilteredValues, cancellationToken).ConfigureAwait(false);
        }

        [HandleProcessCorruptedStateExceptions] //to handle System.AccessViolationException
        internal async Task<AFValues> InterpolatedValuesByCountDRAsync(AFTimeRange timeRange, Int32 numberOfValues, string filterExpression, bool includeFilteredValues, CancellationToken ct)
        {
            // Sub-second queries are served by generating explicit timestamps and using the
            // at-times call. This path returns before the reverse step below.
            if(IsSubSecondInterpolatedQuery(timeRange, numberOfValues))
            {
                IList<AFTime> calculationTimestamps = AFTime.GenerateEvenTimestamps(timeRange, numberOfValues);

                return await InterpolatedValuesAtTimesDRAsync(calculationTimestamps, filterExpression, includeFilteredValues, ct).ConfigureAwait(false);
            }

            // The start and end are passed to the server in the caller's order, and the result is
            // reversed afterwards when the range runs backwards.
            bool reverseTime = timeRange.StartTime > timeRange.EndTime;

            AutoConnect();
			try
			{
                ct.ThrowIfCancellationRequested();
                Task<IReadOnlyCollection<AFValue>> task = PIMDAHelper.InterpolatedValuesByCountAsync(this.Stream, (DateTime)timeRange.StartTime, (DateTime)timeRange.EndTime, numberOfValues, filterExpression, includeFilteredValues, GetEventFactory());
                IReadOnlyCollection<AFValue> afValuesCollection = await task.ConfigureAwait(false);
                ct.ThrowIfCancellationRequested();

				AFValues rtnValues = AFValueCollectionToAFValues(afValuesCollection);
				rtnValues.SetPIPoint(this, (false));
				if (reverseTime)
					rtnValues.Reverse();

                return rtnValues;
			}
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
			{
                if(ex is AggregateException)
                    PIException.ConvertAndThrowException(Server, (ex as AggregateException).InnerException);
                else
                    PIException.ConvertAndThrowException(Server, ex);

				throw;
			}
		}

        /// <summary>
        ///  Async retrieves the interpolated values at the specified times.
        /// </summary>
        /// <param name="times">
        /// An array of <see cref="OSIsoft.AF.Time.AFTime"/> corresponding to the desired sample times.  The input array is expected to be *monotonic* in nature.  
        /// The returned <see cref="OSIsoft.AF.Asset.AFValues"/> collection will match the order of the input <see cref="OSIsoft.AF.Time.AFTime"/> array.
        /// </param>
        /// <param name="filterExpression">
        /// The filter expression.  Pass in empty string if not applicable.
        /// </param>
        /// <param name="includeFilteredValues">
        /// True if Bad values represented by the filtered-out hidden status flags in excluded filter events are to be included in the set returned, false if not.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token for the async task. Setting to default(System.Threading.CancellationToken.None) will result in the operation not being cancellable. 
        /// When the function is being called from UI class, use PIApplicationShutdown.GetShutdownToken() if all API operations across the application are to be terminated as the entire application is 
        /// shutting down.  If the intention is to cancel only for specific operations one-by-one, pass in the cancellation token associated with task (operation) returned by
        /// System.Threading.CancellationTokenSource.CancellationToken.
        /// </param>
        /// <returns>
        /// The requested data as an <see cref="OSIsoft.AF.Asset.AFValues"/> collection.
        /// </returns>
        /// <exception cref="System.AggregateException">
        /// All the exceptions will be encapsulated in a System.AggregateException.  This method can throw PIConnectionException, PIPointInvalidAction, PINoDataFoundException, 
        /// PIPointTypeException, PISecurityException and FormatException.  Only ArgumentNullException throws outside of the AggregateException.
        /// </exception>
        /// <exception cref="System.OperationCanceledException">
        /// When the operation is canceled through the cancellation token.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// When the input <see cref="OSIsoft.AF.Time.AFTime"/> array is null.
        /// </exception>
        public async Task<AFValues> InterpolatedValuesAtTimesAsync(IList<AFTime> times, string filterExpression, bool includeFilteredValues, CancellationToken cancellationToken = default(CancellationToken))
        {
            if(times == null)
                throw new ArgumentNullException("times");

            bool isMonotonic;
            if (!AFData.IsTimeArrayMonotonic(times, out isMonotonic))
                throw new ArgumentException(Properties.Resources.ERR_TIMES_NOT_MONOTONIC, "times");

            return await InterpolatedValuesAtTimesDRAsync(times, filterExpression, includeFilteredValues, cancellationToken).ConfigureAwait(false);
        }

        [HandleProcessCorruptedStateExceptions] //to handle System.AccessViolationException
        internal async Task<AFValues> InterpolatedValuesAtTimesDRAsync(IList<AFTime> times, string filterExpression, bool includeFilteredValues, CancellationToken ct)
        {
            // UtcTime is used, so the server receives UTC regardless of the AFTime's local
            // representation.
            List<DateTime> dateTimes = new List<DateTime>();
            foreach (AFTime time in times)
                dateTimes.Add(time.UtcTime);

            AutoConnect();
			try
			{
                ct.ThrowIfCancellationRequested();

                IReadOnlyCollection<AFValue> afValuesCollection = await PIMDAHelper.InterpolatedValuesAtTimesAsync(this.Stream, dateTimes, filterExpression, includeFilteredValues, GetEventFactory()).ConfigureAwait(false);
                ct.ThrowIfCancellationRequested();

                AFValues rtnValues;
                // A filter can drop timestamps, so the positional mapping of values to dateTimes
                // would misalign. The time-matching conversion is used only when a filter is set
                // and fewer values came back than were requested.
                if(!String.IsNullOrEmpty(filterExpression) && afValuesCollection.Count < dateTimes.Count)
                    //Filtered results may hold fewer values than requested timestamps.
                    rtnValues = AFValueCollectionToAFValuesFiltered(afValuesCollection, times);
                else
                    rtnValues = AFValueCollectionToAFValues(afValuesCollection, dateTimes);

                rtnValues.SetPIPoint(this, (false));

                return rtnValues;
			}
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
			{
                if (ex is AggregateException)
                    PIException.ConvertAndThrowException(Server, (ex as AggregateException).InnerException);
                else
                    PIException.ConvertAndThrowException(Server, ex);
                throw;
			}
        }

        private static AFValues AFValueCollectionToAFValuesFiltered(IReadOnlyCollection<AFValue> afValuesCollection, IList<AFTime> times)
        {
            int totalCount = afValuesCollection.Count;
            int timesPointer = 0;

            AFValues rtn = new AFValues(totalCount);
            foreach (var value in afValuesCollection)
            {
                // Walks the requested times and the returned values together, so both must be in
                // the same order, which the monotonic check in the public entry point guarantees.
                // Times with no matching value are skipped. For example, with times t1, t2, t3 and
                // values at t1 and t3, the pointer passes over t2.
                while (timesPointer < times.Count && (!(times[timesPointer]).EqualsPITime(value.Timestamp)))
                    timesPointer++;

                // No remaining requested time matched, so the value keeps its server timestamp.
                // The pointer is now past the end, so every later value is also added unchanged.
                if (timesPointer >= times.Count)
                {
                    rtn.Add(value);
                }
                else
                {
                    // Assigns the caller's AFTime onto the same value object, so the returned
                    // timestamps equal the requested ones. Matching used EqualsPITime, so the
                    // server timestamp may differ in precision from the request.
                    AFValue rtnValue = value;
                    rtnValue.Timestamp = times[timesPointer];
                    rtn.Add(rtnValue);
                }
                // Moves past the time just consumed, so the same requested time can never be
                // matched twice. This also applies after an unmatched value, where the pointer was
                // already at or past the end.
                timesPointer += 1;
            }
            return rtn;
        }

        /// <summary>
        /// Async retrieves the values for use when plotting.
        /// </summary>
        /// <param name="timeRange">
        /// The time range.
        /// </param>
        /// <param name="intervals">
        /// The number of intervals requested.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token for the async task. Setting to default(System.Threading.CancellationToken.None) will result in the operation not being cancellable. 
        /// When the function is being called from UI class, use PIApplicationShutdown.GetShutdownToken() if all API operations across the application are to be terminated as the entire application is 
        /// shutting down.  If the intention is to cancel only for specific operations one-by-one, pass in the cancellation token associated with task (operation) returned by
        /// System.Threading.CancellationTokenSource.CancellationToken.
        /// </param>
        /// <returns>
        /// The requested data as an <see cref="OSIsoft.AF.Asset.AFValues"/> collection.
        /// </returns>
        /// <exception cref="System.AggregateException">
        /// All the exceptions will be encapsulated in a System.AggregateException.  This method can throw PIConnectionException, PIPointInvalidAction, PINoDataFoundException, 
        /// PIPointTypeException, PISecurityException and FormatException.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// When the requested number of intervals is less than or equal to zero.
        /// </exception>
        /// <exception cref="System.OperationCanceledException">
        /// When the operation is canceled through the cancellation token.
        /// </exception>
        [HandleProcessCorruptedStateExceptions] //to handle System.AccessViolationException
        public async Task<AFValues> PlotValuesAsync(AFTimeRange timeRange, Int32 intervals, CancellationToken cancellationToken = default(CancellationToken))
        {
            if(intervals <= 0)
                throw new ArgumentOutOfRangeException("intervals");

            // Both ends are cast once; if the range runs backwards they are swapped, because the
            // server call expects them in ascending order.
            DateTime startTime = (DateTime)timeRange.StartTime, endTime = (DateTime)timeRange.EndTime;
            bool reverseTime = false;
            if (startTime > endTime)
            {
                //PlotValues expects startTime and endTime in ascending order, so reverse them here.
                endTime = (DateTime)timeRange.StartTime;
                startTime = (DateTime)timeRange.EndTime;
                // Remembers the swap so the ascending result can be put back in the caller's
                // direction after the call.
                reverseTime = true;
            }

            AutoConnect();
			try
			{
                cancellationToken.ThrowIfCancellationRequested();
                Task<IReadOnlyCollection<AFValue>> task = PIMDAHelper.PlotValuesAsync(this.Stream, startTime, endTime, intervals, GetEventFactory());
                IReadOnlyCollection<AFValue> afValuesCollection = await task.ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();

                AFValues rtn = AFValueCollectionToAFValues(afValuesCollection);
                rtn.SetPIPoint(this, (false));

                if (reverseTime)
                    rtn.Reverse();

				return rtn;
			}
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
			{
                if (ex is AggregateException)
                    PIException.ConvertAndThrowException(Server, (ex as AggregateException).InnerException);
                else
                    PIException.ConvertAndThrowException(Server, ex);
                
                throw;
			}
		}

        /// <summary>
        /// Async summarizes the values over the specified time range using a single calculation basis and a single timestamp calculation for the desired summary types. Bad values will not 
        /// be included in the summary.
        /// </summary>
        /// <param name="timeRange">
        /// The time range to be summarized.
        /// </param>
        /// <param name="summaryType">
        /// The summary calculations to be computed.  Multiple calculations can be computed (e.g. AFSummaryType.Average | AFSummaryType.StdDev).
        /// </param>
        /// <param name="calculationBasis">
        /// The calculation basis to use for all time-weighted calculations.
        /// </param>
        /// <param name="timeType">
        /// The time type to use for all time-weighted calculations.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token for the async task. Setting to default(System.Threading.CancellationToken.None) will result in the operation not being cancellable. 
        /// When the function is being called from UI class, use PIApplicationShutdown.GetShutdownToken() if all API operations across the application are to be terminated as the entire application is 
        /// shutting down.  If the intention is to cancel only for specific operations one-by-one, pass in the cancellation token associated with task (operation) returned by
        /// System.Threading.CancellationTokenSource.CancellationToken.
        /// </param>
        /// <returns>
        /// The requested summary values as a dictionary mapped by summary type. If the summary calculation type is a string (e.g. AFSummaryType.All), then no 
        /// numeric summaries will be computed over the time range.
        /// </returns>
        /// <exception cref="System.AggregateException">
        /// All the exceptions will be encapsulated in a System.AggregateException.  This method can throw PIConnectionException, PIPointInvalidAction, PINoDataFoundException, 
        /// PIPointTypeException, PISecurityException and FormatException.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// SummaryType is AFSummaryTypes.None.
        /// </exception>
        /// <exception cref="System.OperationCanceledException">
        /// When the operation is canceled through the cancellation token.
        /// </exception>
        public async Task<IDictionary<AFSummaryTypes, AFValue>> SummaryAsync(AFTimeRange timeRange, AFSummaryTypes summaryType, AFCalculationBasis calculationBasis, AFTimestampCalculation timeType, CancellationToken cancellationToken = default(CancellationToken))
        {
			//parameter check.
            if(summaryType == AFSummaryTypes.None)
                throw new ArgumentOutOfRangeException("summaryType");

			// This null check runs after timeRange has been used by the summaryType check? No;
			// timeRange is not dereferenced before this point, so the check comes before the Span
			// and StartTime accesses below.
			if (timeRange == null)
				throw new ArgumentNullException("timeRange");

            // The duration equals the whole span, so the range produces a single summary interval.
            // Each type then yields at most one value.
            AFTimeSpan summaryDuration = new AFTimeSpan(timeRange.Span);
			bool reverseTime = timeRange.StartTime > timeRange.EndTime;

			IList<AFTimeIntervalDefinition> intervalDefinitions = summaryDuration.GetEvenTimeIntervalDefinitions(timeRange);

            IDictionary<AFSummaryTypes, AFValues> summaries = await this.SummariesAsync(intervalDefinitions, reverseTime, summaryType, calculationBasis, timeType, cancellationToken).ConfigureAwait(false);

            // The check runs after the awaited call, so a cancellation during the request is
            // reported even though the values are already available.
            cancellationToken.ThrowIfCancellationRequested();
            IDictionary<AFSummaryTypes, AFValue> rtn = new Dictionary<AFSummaryTypes, AFValue>();
			foreach (KeyValuePair<AFSummaryTypes, AFValues> summary in summaries)
			{
				// Summary types with no value are omitted, so the returned dictionary may hold
				// fewer keys than the requested flags.
				if (summary.Value.Count > 0)
				rtn.Add(summary.Key, summary.Value[0]);
			}

            return rtn;
        }

        /// <summary>
        /// Async summarizes the values over the specified time range using a single calculation basis and a single timestamp calculation for the desired summary types. Bad values will not 
        /// be included in the summary.
        /// </summary>
        /// <param name="timeRange">
        /// The time range to be summarized.
        /// </param>
        /// <param name="summaryDuration">
        /// A <see cref="OSIsoft.AF.Time.AFTimeSpan"/> object that describes the summary period.  The summaryDuration can be larger, equal to, or smaller than the
        /// timeRange.  If the summaryDuration does not divide evenly into the timeRange, the final summary interval is used for the remainder.
        /// </param>
        /// <param name="summaryType">
        /// The summary calculations to be computed.  Multiple calculations can be computed (e.g. AFSummaryType.Average | AFSummaryType.StdDev).
        /// </param>
        /// <param name="calculationBasis">
        /// The calculation basis to use for all time-weighted calculations.
        /// </param>
        /// <param name="timeType">
        /// The time type to use for all time-weighted calculations.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token for the async task. Setting to default(System.Threading.CancellationToken.None) will result in the operation not being cancellable. 
        /// When the function is being called from UI class, use PIApplicationShutdown.GetShutdownToken() if all API operations across the application are to be terminated as the entire application is 
        /// shutting down.  If the intention is to cancel only for specific operations one-by-one, pass in the cancellation token associated with task (operation) returned by
        /// System.Threading.CancellationTokenSource.CancellationToken.
        /// </param>
        /// <returns>
        /// The requested summary values as a dictionary mapped by summary type. If the summary calculation type is a string (e.g. AFSummaryType.All), then no 
        /// numeric summaries will be computed over the time range.
        /// </returns>
        /// <exception cref="System.AggregateException">
        /// All the exceptions will be encapsulated in a System.AggregateException.  This method can throw PIConnectionException, PIPointInvalidAction, PINoDataFoundException, 
        /// PIPointTypeException, PISecurityException and FormatException.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// SummaryType is AFSummaryTypes.None.
        /// </exception>
        /// <exception cref="System.OperationCanceledException">
        /// When the operation is canceled through the cancellation token.
        /// </exception>
		public async Task<IDictionary<AFSummaryTypes, AFValues>> SummariesAsync(AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calculationBasis,
            AFTimestampCalculation timeType, CancellationToken cancellationToken = default(CancellationToken))
        {
			//parameter checking
			if (summaryType == AFSummaryTypes.None)
				throw new ArgumentOutOfRangeException("summaryType");

			if (timeRange == null)
				throw new ArgumentNullException("timeRange");

			if (summaryDuration == null)
				throw new ArgumentNullException("summaryDuration");

			// The direction is taken from the original range and forwarded, because the interval
			// definitions alone are passed to the overload.
			bool reverseTime = timeRange.StartTime > timeRange.EndTime;

			IList<AFTimeIntervalDefinition> intervalDefinitions = summaryDuration.GetEvenTimeIntervalDefinitions(timeRange);

            return await this.SummariesAsync(intervalDefinitions, reverseTime, summaryType, calculationBasis, timeType, cancellationToken).ConfigureAwait(false);
		}

        /// <summary>
        /// Async summarizes the values over the interval definitions using a single calculation basis and a single timestamp calculation for the desired summary types. 
        /// Bad values will not be included in the summary.
        /// </summary>
        /// <param name="intervalDefinitions">
        /// A collection of <see cref="OSIsoft.AF.Time.AFTimeIntervalDefinition"/> objects. If a summaryDuration does not divide evenly into the timeRange, the final summary 
        /// interval is used for the remainder.
        /// </param>
        /// <param name="reverseTime">
        /// True if the result values will be in reverse chronological order.
        /// </param>
        /// <param name="summaryType">
        /// The summary calculations to be computed.  Multiple calculations can be computed (e.g. AFSummaryType.Average | AFSummaryType.StdDev).
        /// </param>
        /// <param name="calculationBasis">
        /// The calculation basis to use for all time-weighted calculations.
        /// </param>
        /// <param name="timeType">
        /// The time type to use for all time-weighted calculations.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token for the async task. Setting to default(System.Threading.CancellationToken.None) will result in the operation not being cancellable. 
        /// When the function is being called from UI class, use PIApplicationShutdown.GetShutdownToken() if all API operations across the application are to be terminated as the entire application is 
        /// shutting down.  If the intention is to cancel only for specific operations one-by-one, pass in the cancellation token associated with task (operation) returned by
        /// System.Threading.CancellationTokenSource.CancellationToken.
        /// </param>
        /// <returns>
        /// The requested summary values as a dictionary mapped by summary type. If the summary calculation type is a string (e.g. AFSummaryType.All), then no 
        /// numeric summaries will be computed over the time range.
        /// </returns>
        /// <exception cref="System.AggregateException">
        /// All the exceptions will be encapsulated in a System.AggregateException.  This method can throw PIConnectionException, PIPointInvalidAction, PINoDataFoundException, 
        /// PIPointTypeException, PISecurityException and FormatException.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// SummaryType is AFSummaryTypes.None.
        /// </exception>
        /// <exception cref="System.OperationCanceledException">
        /// When the operation is canceled through the cancellation token.
        /// </exception>
        public async Task<IDictionary<AFSummaryTypes, AFValues>> SummariesAsync(IList<AFTimeIntervalDefinition> intervalDefinitions, bool reverseTime, AFSummaryTypes summaryType, AFCalculationBasis calculationBasis, 
            AFTimestampCalculation timeType, CancellationToken cancellationToken = default(CancellationToken))
        {
			//parameter checking
			if (summaryType == AFSummaryTypes.None)
				throw new ArgumentOutOfRangeException("summaryType");

            IDictionary<AFSummaryTypes, AFValues> summaries = null;
            // Unlike the value-reading methods, this method has no separate
            // OperationCanceledException catch. Cancellation therefore also goes through the
            // conversion below.
            try
			{
                cancellationToken.ThrowIfCancellationRequested();

                summaries = await SummariesDRAsync(intervalDefinitions, reverseTime, summaryType, calculationBasis, timeType, cancellationToken).ConfigureAwait(false);
                return summaries;
			}
			catch (Exception ex)
			{
                if(ex is AggregateException)
                    PIException.ConvertAndThrowException(Server, (ex as AggregateException).InnerException);
                else
                    PIException.ConvertAndThrowException(Server, ex);
                
                throw;
			}
        }

        /// <summary>
        /// Async summarizes using a filter the values over the interval definitions using a single calculation basis and a single timestamp calculation for the desired summary types. 
        /// Bad values will not be included in the summary.
        /// </summary>
        /// <param name="timeRange">
        /// The time range to be summarized.
        /// </param>
        /// <param name="summaryDuration">
        /// A <see cref="OSIsoft.AF.Time.AFTimeSpan"/> object that describes the summary period.  The summaryDuration can be larger, equal to, or smaller than the
        /// timeRange.  If the summaryDuration does not divide evenly into the timeRange, the final summary interval is used for the remainder.
        /// </param>
        /// <param name="filterExpression">
        /// The filter expression.  Cannot be null or empty.
        /// </param>
        /// <param name="summaryType">
        /// The summary calculations to be computed.  Multiple calculations can be computed (e.g. AFSummaryType.Average | AFSummaryType.StdDev).
        /// </param>
        /// <param name="calculationBasis">
        /// The calculation basis to use for all time-weighted calculations.
        /// </param>
        /// <param name="sampleType">
        /// The method for generating the timestamps for the interpolated values used in the time-weighted summary calculations.
        /// </param>
        /// <param name="sampleInterval">
        /// The interval at which the interpolated values are to be calculated.  Used only for equal time interval sampleType values.
        /// </param>
        /// <param name="timeType">
        /// The time type to use for all time-weighted calculations.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token for the async task. Setting to default(System.Threading.CancellationToken.None) will result in the operation not being cancellable. 
        /// When the function is being called from UI class, use PIApplicationShutdown.GetShutdownToken() if all API operations across the application are to be terminated as the entire application is 
        /// shutting down.  If the intention is to cancel only for specific operations one-by-one, pass in the cancellation token associated with task (operation) returned by
        /// System.Threading.CancellationTokenSource.CancellationToken.
        /// </param>
        /// <returns>
        /// The requested summary values as a dictionary mapped by summary type. If the summary calculation type is a string (e.g. AFSummaryType.All), then no 
        /// numeric summaries will be computed over the time range.
        /// </returns>
        /// <exception cref="System.AggregateException">
        /// All the exceptions will be encapsulated in a System.AggregateException.  This method can throw PIConnectionException, PIPointInvalidAction, PINoDataFoundException, 
        /// PIPointTypeException, PISecurityException and FormatException.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// When the input filterExpression is null or empty.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// SummaryType is AFSummaryTypes.None.
        /// </exception>
        public async Task<IDictionary<AFSummaryTypes, AFValues>> FilteredSummariesAsync(AFTimeRange timeRange, AFTimeSpan summaryDuration, string filterExpression,
            AFSummaryTypes summaryType, AFCalculationBasis calculationBasis, AFSampleType sampleType, AFTimeSpan sampleInterval, 
            AFTimestampCalculation timeType, CancellationToken cancellationToken = default(CancellationToken))
        {
			//parameter checking
			//AFSummaryTypes is the flag integer enum for summary calculation
			if (summaryType == AFSummaryTypes.None)
				throw new ArgumentOutOfRangeException("summaryType");

			// An empty filter is rejected here as well as in the overload, because the interval
			// definitions are built before that overload runs.
			if (String.IsNullOrEmpty(filterExpression))
				throw new ArgumentException(Properties.Resources.ERR_EMPTY_FILTER_EXPRESSION, "filterExpression");

			bool reverseTime = timeRange.StartTime > timeRange.EndTime;
            IList<AFTimeIntervalDefinition> intervalDefinitions = summaryDuration.GetEvenTimeIntervalDefinitions(timeRange);

            return await FilteredSummariesAsync(intervalDefinitions, reverseTime, filterExpression, summaryType
				, calculationBasis, sampleType, sampleInterval, timeType, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Async summarizes using a filter the values over the interval definitions using a single calculation basis and a single timestamp calculation for the desired summary types. 
        /// Bad values will not be included in the summary.
        /// </summary>
        /// <param name="intervalDefinitions">
        /// A collection of <see cref="OSIsoft.AF.Time.AFTimeIntervalDefinition"/> objects. If a summaryDuration does not divide evenly into the timeRange, the final summary 
        /// interval is used for the remainder.
        /// </param>
        /// <param name="reverseTime">
        /// True if the result values will be in reverse chronological order.
        /// </param>
        /// <param name="filterExpression">
        /// The filter expression.  Cannot be null or empty.
        /// </param>
        /// <param name="summaryType">
        /// The summary calculations to be computed.  Multiple calculations can be computed (e.g. AFSummaryType.Average | AFSummaryType.StdDev).
        /// </param>
        /// <param name="calculationBasis">
        /// The calculation basis to use for all time-weighted calculations.
        /// </param>
        /// <param name="sampleType">
        /// The method for generating the timestamps for the interpolated values used in the time-weighted summary calculations.
        /// </param>
        /// <param name="sampleInterval">
        /// The interval at which the interpolated values are to be calculated.  Used only for equal time interval sampleType values.
        /// </param>
        /// <param name="timeType">
        /// The time type to use for all time-weighted calculations.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token for the async task. Setting to default(System.Threading.CancellationToken.None) will result in the operation not being cancellable. 
        /// When the function is being called from UI class, use PIApplicationShutdown.GetShutdownToken() if all API operations across the application are to be terminated as the entire application is 
        /// shutting down.  If the intention is to cancel only for specific operations one-by-one, pass in the cancellation token associated with task (operation) returned by
        /// System.Threading.CancellationTokenSource.CancellationToken.
        /// </param>
        /// <returns>
        /// The requested summary values as a dictionary mapped by summary type. If the summary calculation type is a string (e.g. AFSummaryType.All), then no 
        /// numeric summaries will be computed over the time range.
        /// </returns>
        /// <exception cref="System.AggregateException">
        /// All the exceptions will be encapsulated in a System.AggregateException.  This method can throw PIConnectionException, PIPointInvalidAction, PINoDataFoundException, 
        /// PIPointTypeException, PISecurityException and FormatException.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// When the input filterExpression is null or empty.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// SummaryType is AFSummaryTypes.None.
        /// </exception>
        [HandleProcessCorruptedStateExceptions] //to handle System.AccessViolationException
        public async Task<IDictionary<AFSummaryTypes, AFValues>> FilteredSummariesAsync(IList<AFTimeIntervalDefinition> intervalDefinitions, bool reverseTime, string filterExpression,
            AFSummaryTypes summaryType, AFCalculationBasis calculationBasis, AFSampleType sampleType, AFTimeSpan sampleInterval, 
            AFTimestampCalculation timeType, CancellationToken cancellationToken = default(CancellationToken))
        {
			//parameter checking
			if (summaryType == AFSummaryTypes.None)
				throw new ArgumentOutOfRangeException("summaryType");

			if (String.IsNullOrEmpty(filterExpression))
				throw new ArgumentException(Properties.Resources.ERR_EMPTY_FILTER_EXPRESSION, "filterExpression");

            IDictionary<AFSummaryTypes, AFValues> summaries = null;
            try
			{
                cancellationToken.ThrowIfCancellationRequested();

                // The filtered summaries are computed by the synchronous call on a worker thread;
                // it already ties the values to this point and orders them as requested.
                summaries = await Task.Run(() => FilteredSummaries(intervalDefinitions, reverseTime, filterExpression, summaryType,
                    calculationBasis, sampleType, sampleInterval, timeType), cancellationToken).ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();

                return summaries;
			}
			catch (Exception ex)
			{
                if(ex is AggregateException)
                    PIException.ConvertAndThrowException(Server, (ex as AggregateException).InnerException);
                else
                    PIException.ConvertAndThrowException(Server, ex);

                throw;
			}
        }

        [HandleProcessCorruptedStateExceptions] //to handle System.AccessViolationException
        internal async Task<IDictionary<AFSummaryTypes, AFValues>> SummariesDRAsync(IList<AFTimeIntervalDefinition> intervalDefinitions, bool reverseTime, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType, CancellationToken ct)
        {
            IDictionary<AFSummaryTypes, AFValues> summaries;
            ct.ThrowIfCancellationRequested();

            //see how may are actually being requested for
            int NumberOfCalculationToBeRequested = 0;
            // Counts the enum values x for which summaryType equals All | x. The count is nonzero
            // only when summaryType already holds every bit of All, and then it caps how many
            // non-empty results the loop below copies. For any narrower request it stays zero and
            // every result is copied.
            foreach (AFSummaryTypes summaryTypeToSearchFor in Enum.GetValues(typeof(AFSummaryTypes)))
                if (summaryType == (AFSummaryTypes.All | summaryTypeToSearchFor))
                    NumberOfCalculationToBeRequested += 1;

            // The synchronous call runs on a worker thread and already orders the values as
            // requested; they are copied and tied to this point below.
            IDictionary<AFSummaryTypes, AFValues> afSummaryResults = await Task.Run(() => SummariesDR(intervalDefinitions, reverseTime, summaryType, calcBasis, timeType, null), ct).ConfigureAwait(false);
            
            ct.ThrowIfCancellationRequested();

            summaries = new Dictionary<AFSummaryTypes,AFValues>();
            foreach(KeyValuePair<AFSummaryTypes, AFValues> afSummaryResult in afSummaryResults)
            {
                // A null or empty result for a summary type is left out of the dictionary, so
                // callers must use TryGetValue or ContainsKey rather than assume every requested
                // flag is present.
                if (afSummaryResult.Value == null || afSummaryResult.Value.Count == 0) continue;
                
                //create a new instance for return
                AFValues values = new AFValues(afSummaryResult.Value.Count);
                foreach (AFValue value in afSummaryResult.Value)
                    values.Add(value);
                values.SetPIPoint(this, (false));
                summaries.Add(afSummaryResult.Key, values);

                // The early stop applies only when the count above is nonzero. Once that many
                // non-empty results have been added, the remaining entries from the helper are
                // ignored. Results skipped as empty do not reduce the count.
                if (NumberOfCalculationToBeRequested > 0)
                {
                    NumberOfCalculationToBeRequested -= 1;
                    if (NumberOfCalculationToBeRequested == 0) break;
                }
            }
            return summaries;
        }

        #region internal members
        internal void CheckSecurityToWrite(AFBufferOption bufferOption, [CallerMemberName] string operationName = null)
        {
            // The read-only check always runs, even for DoNotBuffer, so writes on a read-only
            // server are refused before any buffering decision.
            Server.VerifyNotInReadOnlyMode(operationName);

            // The probe write runs only when buffering is in play and the pre-check setting is on.
            // Unbuffered writes go straight to the server, which enforces security itself.
            if (AFData.CheckSecurityBeforeBuffering && bufferOption != AFBufferOption.DoNotBuffer)
            {
                try
                {
                    // Double-checked locking: once a probe has succeeded, the flag stays true and
                    // later calls skip the lock. The inner check stops two threads that both saw
                    // false from probing twice.
                    if (!_hasSecurityToWrite)
                    {
                        lock (LockObject)
                        {
                            if (!_hasSecurityToWrite)
                            {
                                UpdateValueForSecurityCheck();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Rethrows unchanged; the flag keeps whatever the probe set, so a failed probe
                    // is retried on the next call.
                    throw;
                }
            }
        }

        private void UpdateValueForSecurityCheck()
        {
            // Probes write access by sending one event with NoReplace at a fixed time, so the
            // probe does not overwrite an existing archive value.
            EventState state = new EventState(Max_DigSets_DigStates, Max_DigSets_DigStates);
            DateTime dt = new DateTime(2038, 1, 18);

            using (Events events = new Events(1))
            {
                AFUpdateOption opt = AFUpdateOption.NoReplace;
                events.Add(this.Stream.ID, dt, state, ConvertAFUpdateOption(opt), false, null);
                try
                {
                    UpdateValueInternalForSecurityCheck(events, opt);
                    _hasSecurityToWrite = true;
                }
                catch (PIException ex)
                {
                    int sc = ex.StatusCode;
                    // These status codes come back from a write that reached the point but was not
                    // stored, so they still count as having write access. Any other PI status
                    // clears the flag and propagates.
                    if (sc == -15031 || sc == -10709 || sc == -11046 || sc == -11414)
                        _hasSecurityToWrite = true; // success for clean use of Skip. 
                    else
                    { _hasSecurityToWrite = false; throw; }
                }
                catch (PIConnectionException) 
                { _hasSecurityToWrite = false; throw; }
            }
        }

		private void UpdateValueInternalForSecurityCheck(Events mdaEvents, AFUpdateOption option)
		{
			AutoConnect();
			try
			{
				OperationStatus<Event> status = PIMDAHelper.EventsWrite(mdaEvents, Server.Channel);

				//check for possible warning
				if (status.Type == PIStatusType.Warning)
					HandlePIExceptionForUpdateValue(Server, status.Warnings.First().Status, option);

			}
			catch (Exception ex)
			{
				// Any failure is converted to a PI exception first. That lets the status-code test
				// in the caller see PIException and its StatusCode.
				PIException.ConvertAndThrowException(Server, ex);
				throw;
			}
		}

        internal static IEnumerable<string> ConfiguredPointAttributesToLoadByDefault
        {
            // The static property delegates to the shared master dictionary, so a set affects
            // every point in the process.
            get { return PIPoint.MasterDictionary.ConfiguredPointAttributesToLoadByDefault; }
            set { PIPoint.MasterDictionary.ConfiguredPointAttributesToLoadByDefault = value; }
        }

        [DebuggerStepThrough]
        internal static string GetName(string paramName, PIPoint item)
        {
            // The cast to object bypasses the overloaded equality operator, which would otherwise
            // call back into Equals.
            if ((object)item == null)
                throw new ArgumentNullException(paramName);

            return item.Name;
        }

        [DebuggerStepThrough]
        internal static string GetPath(string paramName, PIPoint item)
        {
            if ((object)item == null)
                throw new ArgumentNullException(paramName);

            // A point without a server cannot form a path, so this throws here instead of failing
            // inside the formatter.
            if ((object)item.Server == null)
                throw new ArgumentNullException(AFSupport.FormatString("{0}", AFIdentity.PIServer));

            return AFObject.InvariantCultureFormat(Properties.NonTranslatable.FMT_DYN_PIPOINT_PATH, item.Server.Name, item.Name);
        }

		#endregion
        #region IComparable, IEquatable, Overloaded Operators

        /// <summary>
        /// Compares this PIPoint instance to another object.
        /// </summary>
        /// <param name="obj">
        /// The object to compare with.
        /// </param>
        /// <returns>
        /// A value less than zero, zero or greater than zero when this instance is before, the same as or after the other object.
        /// </returns>
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;

            Type thisType = GetType();
            Type otherType = obj.GetType();
            // Any object that is not a PIPoint, or a type related to it, throws. A related type
            // that is not a PIPoint becomes null in the cast below, and null compares as 1.
            if (thisType != otherType && !thisType.IsSubclassOf(otherType) && !otherType.IsSubclassOf(thisType))
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_TYPE_MISMATCH, otherType, thisType), "obj");

            return ((IComparable<PIPoint>)this).CompareTo(obj as PIPoint);
        }

        /// <summary>
        /// Compares this PIPoint instance to another PIPoint by ID, then by Server.
        /// </summary>
        /// <param name="obj">
        /// The PIPoint to compare with.
        /// </param>
        /// <returns>
        /// A value less than zero, zero or greater than zero when this instance is before, the same as or after the other PIPoint.
        /// </returns>
        public int CompareTo(PIPoint obj)
        {
            if ((object)obj == null)
                return 1;

            // Ordering is by ID first, with server as the tie-breaker. Points with the same ID on
            // different servers therefore sort next to each other.
            int result = ID.CompareTo(obj.ID);
            if (result != 0)
                return result;

            // The server is cast to AFObject so the AFObject comparison is used.
            return Server.CompareTo((AFObject)obj.Server);
        }

        /// <summary>
        /// Determines if this PIPoint has the same ID and Server as another PIPoint.
        /// </summary>
        /// <param name="obj">
        /// The PIPoint to compare with.
        /// </param>
        /// <returns>
        /// True when both ID and Server are the same.
        /// </returns>
        public bool Equals(PIPoint obj)
        {
            // Any exception while comparing, such as from a missing server, is reported as not
            // equal rather than thrown.
            try
            {
                if ((object)obj == null)
                    return false;

                if (!ID.Equals(obj.ID))
                    return false;

                return Server.Equals(obj.Server);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Determines if this PIPoint is the same as another object.
        /// </summary>
        /// <param name="obj">
        /// The object to compare with.
        /// </param>
        /// <returns>
        /// True when the object is a PIPoint with the same ID and Server.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Non-PIPoint objects become null and therefore compare unequal.
            return Equals(obj as PIPoint);
        }

        /// <summary>
        /// Gets the hash code for this PIPoint.
        /// </summary>
        /// <returns>
        /// A hash code combined from ID and Server.
        /// </returns>
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            // The hash combines the same two fields Equals uses, so equal points hash alike. It
            // throws if Server is null, unlike Equals.
            return AFSupport.CombineHashCodes(ID.GetHashCode(), Server.GetHashCode());
        }

        /// <summary>
        /// Determines if a PIPoint instance is greater than (or after) another PIPoint instance.
        /// </summary>
        /// <param name="lhs">
        /// An instance of the PIPoint class
        /// </param>
        /// <param name="rhs">
        /// An instance of the PIPoint class
        /// </param>
        /// <returns>
        /// This returns a boolean that is true when lhs is greater than rhs.
        /// </returns>
        #region Documentation
        /// <threadsafety static="true" instance="true"/>
        /// <permission cref="System.Security.PermissionSet">Public. Requires no permission.</permission>
        /// <internalonly/>
        #endregion
        [DebuggerStepThrough]
        public static bool operator >(PIPoint lhs, PIPoint rhs)
		{
			// Null is never greater than anything, including another null.
			if ((object)lhs == null) // because == is overloaded
				return false;

			// A null rhs makes CompareTo return 1, so any non-null point is greater than null.
			return ((IComparable<PIPoint>)lhs).CompareTo(rhs) > 0;
		}

		/// <summary>
		/// Determines if a PIPoint instance is greater than or equal to (or after) another PIPoint instance.
		/// </summary>
		/// <param name="lhs">
		/// An instance of the PIPoint class
		/// </param>
		/// <param name="rhs">
		/// An instance of the PIPoint class
		/// </param>
		/// <returns>
		/// This returns a boolean that is true when lhs is greater than or equal to rhs.
		/// </returns>
		#region Documentation
		/// <threadsafety static="true" instance="true"/>
		/// <permission cref="System.Security.PermissionSet">Public. Requires no permission.</permission>
		#endregion
		[DebuggerStepThrough]
		public static bool operator >=(PIPoint lhs, PIPoint rhs)
		{
			// Null is greater than or equal only to null.
			if ((object)lhs == null) // because == is overloaded
				return (object)rhs == null;

			return ((IComparable<PIPoint>)lhs).CompareTo(rhs) >= 0;
		}

		/// <summary>
		/// Determines if this PIPoint instance is less than (or before) another PIPoint object.
		/// </summary>
		/// <param name="lhs">
		/// An instance of a PIPoint object.
		/// </param>
		/// <param name="rhs">
		/// Another instance of the PIPoint object.
		/// </param>
		/// <returns>
		/// This returns a boolean that is true when this PIPoint is less than the other PIPoint.
		/// </returns>
		#region Documentation
		/// <threadsafety static="true" instance="true"/>
		/// <permission cref="System.Security.PermissionSet">Public. Requires no permission.</permission>
		#endregion
		[DebuggerStepThrough]
		public static bool operator <(PIPoint lhs, PIPoint rhs)
		{
			// Null is less than every non-null point, which matches CompareTo treating null as
			// smallest.
			if ((object)lhs == null) // because == is overloaded
				return (object)rhs != null;

			return ((IComparable<PIPoint>)lhs).CompareTo(rhs) < 0;
		}

		/// <summary>
		/// Determines if a PIPoint instance is less than or equal to (or before) another PIPoint instance.
		/// </summary>
		/// <param name="lhs">
		/// An instance of the PIPoint class
		/// </param>
		/// <param name="rhs">
		/// An instance of the PIPoint class
		/// </param>
		/// <returns>
		/// This returns a boolean that is true when lhs is less than or equal to rhs.
		/// </returns>
		#region Documentation
		/// <threadsafety static="true" instance="true"/>
		/// <permission cref="System.Security.PermissionSet">Public. Requires no permission.</permission>
		#endregion
		[DebuggerStepThrough]
		public static bool operator <=(PIPoint lhs, PIPoint rhs)
		{
			// Null is less than or equal to everything, consistent with the rules above.
			if ((object)lhs == null) // because == is overloaded
				return true;

			return ((IComparable<PIPoint>)lhs).CompareTo(rhs) <= 0;
		}

		/// <summary>
		/// Determines if this PIPoint instance is the same (has the same ID and Server value) as another PIPoint instance.
		/// </summary>
		/// <param name="lhs">
		/// An instance of a PIPoint object.
		/// </param>
		/// <param name="rhs">
		/// Another instance of the PIPoint object.
		/// </param>
		/// <returns>
		/// This returns a boolean that is true when the ID and the server are the same.
		/// </returns>
		#region Documentation
		/// <threadsafety static="true" instance="true"/>
		/// <permission cref="System.Security.PermissionSet">Public. Requires no permission.</permission>
		#endregion
		[DebuggerStepThrough]
		public static bool operator ==(PIPoint lhs, PIPoint rhs)
		{
			// Two nulls are equal; a null and a non-null point are not.
			if ((object)lhs == null) // because == is overloaded
				return (object)rhs == null;

			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Determines if this PIPoint does not have the same ID and Server value as another PIPoint instance.
		/// </summary>
		/// <param name="lhs">
		/// An instance of a PIPoint object.
		/// </param>
		/// <param name="rhs">
		/// Another instance of the PIPoint object.
		/// </param>
		/// <returns>
		/// This returns a boolean that is true when the member does not have the same ID or is not on the same Server.
		/// </returns>
		#region Documentation
		/// <threadsafety static="true" instance="true"/>
		/// <permission cref="System.Security.PermissionSet">Public. Requires no permission.</permission>
		#endregion
		[DebuggerStepThrough]
		public static bool operator !=(PIPoint lhs, PIPoint rhs)
		{
			// This is the exact negation of the equality operator for the null cases.
			if ((object)lhs == null) // because == is overloaded
				return (object)rhs != null;

            return !lhs.Equals(rhs);
		}
        #endregion
    }
}
