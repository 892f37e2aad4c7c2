/*
 * Groups PI points that belong to one PIServer and runs multi-point reads and attribute edits for
 * all of them together. It keeps a StreamList of the points' streams and a PIPoint list in the
 * same order. Each query method first checks disposal, then picks a path. The bulk path makes a
 * single PIMDAHelper call when the server supports it. The iterative path queries point by point,
 * either in parallel on a task factory or one after another. Range queries wrap the bulk query in
 * a page object together with the point list. Single-value reads post-process each event through a
 * nested factory that collects errors by position. On every path, result i corresponds to the
 * point at position i.
 */
using OSIsoft.PI.Net;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.PI
{
	/// <summary>
	/// Owns its StreamList and disposes it. Points enter through Add, which rejects duplicate point
	/// IDs so that _pointList and _streamList stay index-aligned.
	/// </summary>
	internal class PIServerPointList : IDisposable
	{
		/// <summary>
		/// Streams of the added points, looked up by point ID. Its positions are the indexes
		/// returned by Add and the order of every result list.
		/// </summary>
		internal StreamList _streamList;
		private bool _disposed;
		/// <summary>
		/// Points in the same order as _streamList. A point is appended only when its stream was
		/// new, so position i in both lists names the same point.
		/// </summary>
		private List<PIPoint> _pointList;
		private PIServer.LimitedConcurrencyLevelTaskScheduler _scheduler;
		/// <summary>
		/// Task factory from PIServer.CreateTaskFactoryForPIDataAccess, with its scheduler handed
		/// back through the out parameter. Only the Iterative methods start tasks on it.
		/// </summary>
		private TaskFactory _taskFactory;

		internal PIServerPointList(PIServer server)
		{
			Server = server;

			// The stream list is bound to the server's channel, so every bulk call made through it
			// uses that connection.
			_streamList = new StreamList(Server.Channel);

			_pointList = new List<PIPoint>();

			_taskFactory = PIServer.CreateTaskFactoryForPIDataAccess(out _scheduler);
		}

		/// <summary>
		/// The finalizer passes false, so it only sets the flag. The stream list is disposed only
		/// through Dispose().
		/// </summary>
		~PIServerPointList()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Acts once; later calls do nothing. With disposing true it disposes and clears
		/// _streamList. After that, methods that test _disposed throw ObjectDisposedException.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!this._disposed)
			{
				if (disposing)
				{
					_streamList.Dispose();
					_streamList = null;
				}
				_disposed = true;
			}
		}

		/// <summary>
		/// Adds a point's stream and returns its position. Duplicate detection relies on
		/// _streamList.Add not growing when the ID is already present. With 3 streams, idx starts
		/// at 3. If Count is still 3 afterwards, the point is a duplicate: idx becomes the position
		/// of the existing key, bIsDuplicate is set, and _pointList is left unchanged.
		/// </summary>
		public int Add(PIPoint pt, out bool bIsDuplicate)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			bIsDuplicate = false;

			int idx = _streamList.Count;
			_streamList.Add(pt.Stream);

			if (_streamList.Count != idx + 1)
			{
				idx = _streamList.Keys.IndexOf(pt.ID);
				Debug.Assert(idx >= 0 && idx < _streamList.Count);

				if (idx < 0 || idx >= _streamList.Count)
				{
					// When the existing ID cannot be found among the keys, -3 is returned in place
					// of an index.
					idx = -3; // -3 is a magic number by PI SDK
				}
				bIsDuplicate = true;
			}
			else
			{
				// Appended only for new streams, which keeps _pointList aligned with _streamList.
				_pointList.Add(pt);
			}

			return idx;
		}

		/// <summary>
		/// Removes the point at a stream position from both lists. The stream is fetched by index
		/// first so it can then be removed from _streamList by value. The point at the same index
		/// is dropped from _pointList in between.
		/// </summary>
		public void RemoveAt(int streamIdx)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			Stream stream = _streamList.GetByIndex(streamIdx);
			_pointList.RemoveAt(streamIdx);
			_streamList.Remove(stream);
		}

		/// <summary>
		/// Looks the point up by ID among the stream keys, giving the same index used by results
		/// and by RemoveAt.
		/// </summary>
		public int IndexOf(PIPoint pt)
		{
			return _streamList.Keys.IndexOf(pt.ID);
		}

		public bool Contains(PIPoint pt)
		{
			return _streamList.ContainsKey(pt.ID);
		}

		/// <summary>
		/// Returns the live field rather than a copy. Changing it from outside breaks its alignment
		/// with _streamList.
		/// </summary>
		public IList<PIPoint> PointList
		{
			get { return _pointList; }
		}

		public PIServer Server { get; private set; }

		#region Current value Methods
		public IReadOnlyList<AFValue> GetSnapshot(out IDictionary<int, Exception> ptErrors)
		{
			// Snapshot is now deprecated and we no longer need to support it.
			// It has been turned into an alias for CV.
			return GetCurrentValue(out ptErrors);
		}

		/// <summary>
		/// Reads the current event of every stream in one call. The factory gets AFTime.Now without
		/// a timestamp override, so that time is applied only to bad values that carry a server
		/// error. ptErrors stays null unless one of those values held an exception. Its keys are
		/// result positions.
		/// </summary>
		public IReadOnlyList<AFValue> GetCurrentValue(out IDictionary<int, Exception> ptErrors)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			PIServerPointListEventFactory eventFactory = new PIServerPointListEventFactory(Server, AFTime.Now);
			IReadOnlyList<AFValue> cv = PIMDAHelper.StreamListGetCurrentEvent(_streamList, eventFactory);
			ptErrors = eventFactory.ptErrors;

			return cv;
		}

		/// <summary>
		/// Same flow as GetCurrentValue, but reads the end-of-stream event of each stream.
		/// </summary>
		public IReadOnlyList<AFValue> GetEndOfStream(out IDictionary<int, Exception> ptErrors)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			PIServerPointListEventFactory eventFactory = new PIServerPointListEventFactory(Server, AFTime.Now);
			IReadOnlyList<AFValue> eos = PIMDAHelper.StreamListGetEndOfStreamEvent(_streamList, eventFactory);
			ptErrors = eventFactory.ptErrors;

			return eos;
		}
		#endregion

		#region Recorded value Methods
		/// <summary>
		/// Reads one value per point at requestedTime. Servers older than version 3.4.375 take a
		/// per-point path with one task per point. Newer servers use a single bulk archive call. On
		/// both paths arcMode 0 means an interpolated value. ptErrors is null when no point failed.
		/// </summary>
		public IReadOnlyList<AFValue> GetRecordedValue(AFTime requestedTime, ArchiveMode arcMode, out IDictionary<int, Exception> ptErrors)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			// System.Version compares component by component: 3.4.370 is below 3.4.375, while
			// 3.4.380 and 3.5.0 are not.
			Version serverVersion = new Version(Server.ServerVersion);
			Version serverVersionPI329542Fixed = new Version(3, 4, 375);
			IReadOnlyList<AFValue> recordedValues = null;
			ptErrors = null;

			if (serverVersion < serverVersionPI329542Fixed)
			{
				/* Due to compatibility reasons we will no longer be able to use
				 * RpcIPIStreamList3::GetArchEventsEPD or the newer RpcIPIStreamList3::GetArchEventEPD   
				 * because the responses might leave out the older Shutdown or ArcOff events.
				 * If any operating systems improvements are in fact applied to our PI Servers we will
				 * need to perform a Server Version check and use the new method if possible.
				 * For buildings from 375 onwards, the RPC is working as expected.
				 * As a Result, we will need to iterate thru our point list and query the recorded value one by one.
				 */
				
				ptErrors = new ConcurrentDictionary<int, Exception>();
				// Slots are sized to the stream count and filled by position, so results come back
				// in point order whichever task finishes first. The error dictionary is concurrent
				// because tasks write to it at the same time.
				AFValue[] afValues = new AFValue[_streamList.Count];

				List<Task> todo = new List<Task>();
				int currentIndex = 0;

				foreach (PIPoint pt in _pointList)
				{
					// These tasks go to the default Task.Factory, not _taskFactory. Each receives
					// its point, its slot index and the shared error dictionary packed in a tuple,
					// while arcMode and requestTime are captured by the lambda.
					todo.Add(Task.Factory.StartNew((taskInfo) =>
					{
						Tuple<PIPoint, int, IDictionary<int, Exception>> unpacked = taskInfo as Tuple<PIPoint, int, IDictionary<int, Exception>>;
						if (unpacked != null)
						{
							try
							{
								AFValue val = null;
								// arcMode 0 asks for an interpolated value at requestedTime. Any
								// other mode is converted and used for a recorded-value lookup.
								if (arcMode != 0)
									val = unpacked.Item1.RecordedValue(requestedTime, PIServer.ConvertArchiveMode(arcMode));
								else
									val = unpacked.Item1.InterpolatedValue(requestedTime);
								// A value holding an exception stays in the results and is also
								// recorded in ptErrors under its slot index.
								if (val.IsValueException)
									unpacked.Item3[unpacked.Item2] = (Exception)val.Value;
								afValues[unpacked.Item2] = val;
							}
							catch (Exception ex)
							{
								// we should never get this exception.
								afValues[unpacked.Item2] = new AFValue(ex, requestedTime, null, AFValueStatus.Bad);
								// A thrown exception becomes a Bad value at requestedTime in the
								// same slot, so the result list has no empty positions.
								unpacked.Item3[unpacked.Item2] = ex;
							}
						}
					}, new Tuple<PIPoint, int, IDictionary<int, Exception>>(pt, currentIndex++, ptErrors)));
				}

				// Blocks until every per-point task has finished, so afValues is complete before
				// it is copied.
				Task.WaitAll(todo.ToArray());
				// An empty dictionary is replaced by null, matching the bulk path, whose factory
				// leaves ptErrors null when nothing failed.
				if (ptErrors.Count == 0)
					ptErrors = null;
				recordedValues = afValues.ToList();
			}
			else // server is fixed.
			{
				PIServerPointListEventFactory eventFactory = null;
				if (arcMode == 0)
				{
					// For interpolation (arcMode 0) the factory overwrites every timestamp with
					// requestedTime. For recorded modes, only bad values carrying a server error
					// get it.
					eventFactory = new PIServerPointListEventFactory(Server, requestedTime, true);
				}
				else
				{
					eventFactory = new PIServerPointListEventFactory(Server, requestedTime);
				}

				recordedValues = PIMDAHelper.StreamListGetArchiveEvent(_streamList, requestedTime, arcMode, eventFactory);
				ptErrors = eventFactory.ptErrors;
			}

			return recordedValues;
		}

		/// <summary>
		/// Async form of the bulk single-time read. Servers older than 3.4.375 get
		/// NotSupportedException rather than a per-point path. With useEOS set, end-of-stream
		/// events are read in place of archive events. The factory is still set up from
		/// requestedTime and arcMode, so its timestamp rules apply either way. The token is checked
		/// only before and after the awaited call, and the result pairs the values with the
		/// factory's error map.
		/// </summary>
		public async Task<Tuple<IReadOnlyList<AFValue>, IDictionary<int, Exception>>> GetValueListByServerAsync(AFTime requestedTime, ArchiveMode arcMode, bool useEOS, CancellationToken ct)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			IReadOnlyList<AFValue> eventList = null;

			Version serverVersion = new Version(Server.ServerVersion);
			Version serverVersionPI329542Fixed = new Version(3, 4, 375);
			if (serverVersion < serverVersionPI329542Fixed)
			{
				throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_PISERVER_VERSION_NOT_SUPPORTED_BEFORE, serverVersionPI329542Fixed.ToString(), Server.Name, Server.ServerVersion));
			}

			// arcMode 0 turns on the timestamp override, so every returned value is stamped with
			// requestedTime.
			PIServerPointListEventFactory factoryWrapper = new PIServerPointListEventFactory(Server, requestedTime, (arcMode == 0 ? true : false));

			ct.ThrowIfCancellationRequested();
			if (useEOS)
			{
				eventList = await PIMDAHelper.StreamListGetEndOfStreamEventAsync(_streamList, factoryWrapper).ConfigureAwait(false);
			}
			else
			{
				eventList = await PIMDAHelper.StreamListGetArchiveEventAsync(_streamList, requestedTime, arcMode, factoryWrapper).ConfigureAwait(false);
			}
			ct.ThrowIfCancellationRequested();

			return Tuple.Create(eventList, factoryWrapper.ptErrors);
		}
		#endregion

		#region Interpolated Value Methods
		/// <summary>
		/// Returns numberOfValues interpolated values per point over timeRange. With bulk RPC, one
		/// query is built and wrapped in a PINoPostProcessingPage with _pointList and the paging
		/// settings. Without it, the iterative path returns a complete list. A null or empty
		/// filterExpression selects the unfiltered query.
		/// </summary>
		public IEnumerable<AFValues> InterpolatedValuesByCount(AFTimeRange timeRange, int numberOfValues, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			if (!Server.SupportsBulkRPC())
			{
				return IterativeInterpolatedValuesByCount(timeRange, numberOfValues, filterExpression, includeFilteredValues);
			}

			BulkArchiveQuery<IReadOnlyCollection<AFValue>> query = null;
			try
			{
				if (string.IsNullOrEmpty(filterExpression))
				{
					query = PIMDAHelper.StreamListGetInterpolatedEvents(_streamList, timeRange.StartTime, timeRange.EndTime, numberOfValues, pagingConfig.ToBulkQueryConfig(), Server.EventFactoryWithoutPostProcessing);
				}
				else
				{
					query = PIMDAHelper.StreamListGetFilteredInterpolatedEvents(_streamList, timeRange.StartTime, timeRange.EndTime, numberOfValues, filterExpression, includeFilteredValues, pagingConfig.ToBulkQueryConfig(), Server.EventFactoryWithoutPostProcessing);
				}
			}
			catch (Exception exc)
			{
				// Server exceptions are converted to PI exceptions and thrown. The bare throw
				// rethrows the original exception if the conversion returns without throwing.
				PIException.ConvertAndThrowException(Server, exc);
				throw;
			}

			return new PINoPostProcessingPage(query, _pointList, pagingConfig);
		}

		/// <summary>
		/// Used when bulk RPC is unavailable. With parallel RPC, each point's query runs as a task
		/// on _taskFactory through the retry wrapper and writes into its own array slot. Otherwise
		/// points are queried one after another, and a failing point gets a wrapped error result
		/// instead of stopping the loop. Either way, result i belongs to _pointList[i].
		/// </summary>
		IList<AFValues> IterativeInterpolatedValuesByCount(AFTimeRange timeRange, int numberOfValues, string filterExpression, bool includeFilteredValues)
		{
			if (Server.SupportsParallelRPC())
			{
				AFValues[] resultArray = new AFValues[_pointList.Count];
				List<Task> todo = new List<Task>(_pointList.Count);
				for (int i = 0; i < _pointList.Count; i++)
				{
					// RetryWrapper receives this parameters object and its Action writes the slot
					// for ResultIndex. PointList, ResultIndex and RequestTime are the same fields
					// the sequential path passes to WrapExceptionStatic. AFTime.MinValue is used
					// because this query has no single request time.
					todo.Add(_taskFactory.StartNew(PIServer.RetryWrapperParams<AFValues>.RetryWrapper, new PIServer.RetryWrapperParamsForPointListByPoint<AFValues>
					{
						ResultIndex = i,
						ResultArray = resultArray,
						Action = (int resultIndex) =>
						{
							AFValues result = _pointList[resultIndex].InterpolatedValuesByCount(timeRange, numberOfValues, filterExpression, includeFilteredValues);
							resultArray[resultIndex] = result;
						},
						PointList = _pointList,
						RequestTime = AFTime.MinValue
					}));
				}
				// Blocks until all tasks end; each slot was written only by its own task.
				Task.WaitAll(todo.ToArray());
				return new List<AFValues>(resultArray);
			}
			else
			{
				List<AFValues> result = new List<AFValues>(_pointList.Count);
				for (int i = 0; i < _pointList.Count; i++)
				{
					try
					{
						result.Add(_pointList[i].InterpolatedValuesByCount(timeRange, numberOfValues, filterExpression, includeFilteredValues));
					}
					catch (Exception exc)
					{
						// The exception and the point's position go to WrapExceptionStatic. Its
						// return value takes that point's place, keeping result i aligned with
						// point i.
						result.Add(PIServer.RetryWrapperParamsForPointListByPoint<AFValues>.WrapExceptionStatic(exc, new PIServer.RetryWrapperParamsForPointListByPoint<AFValues>
						{
							PointList = _pointList,
							ResultIndex = i,
							RequestTime = AFTime.MinValue
						}));
					}
				}
				return result;
			}
		}
		#endregion

		#region Plot Values Methods
		/// <summary>
		/// Returns plot values for every point over timeRange with the given number of intervals. A
		/// range whose start is later than its end is accepted.
		/// </summary>
		public IEnumerable<AFValues> PlotValues(AFTimeRange timeRange, int intervals, PIPagingConfiguration pagingConfig)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			if (!Server.SupportsBulkRPC())
			{
				return IterativePlotValues(timeRange, intervals);
			}

			bool isReversed = false;
			BulkArchiveQuery<IReadOnlyCollection<AFValue>> query = null;
			try
			{
				AFTime startTime = timeRange.StartTime;
				AFTime endTime = timeRange.EndTime;
				// The bulk plot query is sent with start before end. A range from 10:00 back to
				// 08:00 is sent as 08:00 to 10:00, and isReversed selects PIReverseValuesPage for
				// the results instead of PINoPostProcessingPage.
				if (startTime > endTime)
				{
					endTime = timeRange.StartTime;
					startTime = timeRange.EndTime;
					isReversed = true;
				}
				query = PIMDAHelper.StreamListGetPlotEvents(_streamList, startTime, endTime, intervals, pagingConfig.ToBulkQueryConfig(), Server.EventFactoryWithoutPostProcessing);
			}
			catch (Exception exc)
			{
				PIException.ConvertAndThrowException(Server, exc);
				throw;
			}

			IEnumerable<AFValues> result = null;
			if (isReversed)
			{
				result = new PIReverseValuesPage(query, _pointList, pagingConfig);
			}
			else
			{
				result = new PINoPostProcessingPage(query, _pointList, pagingConfig);
			}
			return result;
		}

		/// <summary>
		/// Same structure as IterativeInterpolatedValuesByCount, calling PlotValues on each point.
		/// The range is passed unchanged, without the swap done on the bulk path.
		/// </summary>
		IList<AFValues> IterativePlotValues(AFTimeRange timeRange, int intervals)
		{
			if (Server.SupportsParallelRPC())
			{
				AFValues[] resultArray = new AFValues[_pointList.Count];
				List<Task> todo = new List<Task>(_pointList.Count);
				for (int i = 0; i < _pointList.Count; i++)
				{
					todo.Add(_taskFactory.StartNew(PIServer.RetryWrapperParams<AFValues>.RetryWrapper, new PIServer.RetryWrapperParamsForPointListByPoint<AFValues>
					{
						ResultIndex = i,
						ResultArray = resultArray,
						Action = (int resultIndex) => 
						{
							AFValues result = _pointList[resultIndex].PlotValues(timeRange, intervals);
							resultArray[resultIndex] = result;
						},
						PointList = _pointList,
						RequestTime = AFTime.MinValue
					}));
				}
				Task.WaitAll(todo.ToArray());
				return new List<AFValues>(resultArray);
			}
			else
			{
				List<AFValues> result = new List<AFValues>(_pointList.Count);
				for (int i = 0; i < _pointList.Count; i++)
				{
					try
					{
						result.Add(_pointList[i].PlotValues(timeRange, intervals));
					}
					catch (Exception exc)
					{
						result.Add(PIServer.RetryWrapperParamsForPointListByPoint<AFValues>.WrapExceptionStatic(exc, new PIServer.RetryWrapperParamsForPointListByPoint<AFValues>
						{
							PointList = _pointList,
							ResultIndex = i,
							RequestTime = AFTime.MinValue
						}));
					}
				}
				return result;
			}
		}

		#endregion		

		#region Interpolated at times methods
		/// <summary>
		/// Returns interpolated values for every point at each listed time, optionally filtered.
		/// Uses the bulk query when available and the iterative path otherwise.
		/// </summary>
		public IEnumerable<AFValues> InterpolatedValuesAtTimes(IList<AFTime> times, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			if (!Server.SupportsBulkRPC())
			{
				return IterativeInterpolatedValuesAtTimes(times, filterExpression, includeFilteredValues);
			}

			// The bulk call takes DateTime values, so each AFTime is converted in the given order.
			List<DateTime> localTimes = new List<DateTime>();
			foreach (AFTime time in times)
				localTimes.Add(time);
			bool hasFilterExpression = !string.IsNullOrEmpty(filterExpression);
			BulkArchiveQuery<IReadOnlyCollection<AFValue>> query = null;
			try
			{
				if (!hasFilterExpression)
				{
					query = PIMDAHelper.StreamListGetTimedEvents(_streamList, localTimes, pagingConfig.ToBulkQueryConfig(), Server.EventFactoryWithoutPostProcessing);
				}
				else
				{
					query = PIMDAHelper.StreamListGetFilteredTimedEvents(_streamList, localTimes, filterExpression, includeFilteredValues, pagingConfig.ToBulkQueryConfig(), Server.EventFactoryWithoutPostProcessing);
				}
			}
			catch (Exception exc)
			{
				PIException.ConvertAndThrowException(Server, exc);
				throw;
			}

			// The page also receives the original AFTime list and whether a filter was given.
			return new PIInterpolatedValuesAtTimesPage(query, _pointList, times, hasFilterExpression, pagingConfig);
		}

		/// <summary>
		/// Per-point fallback for InterpolatedValuesAtTimes. times[0] is read for each point's
		/// error parameters, so an empty times list throws ArgumentOutOfRangeException as soon as
		/// the point list is non-empty.
		/// </summary>
		IList<AFValues> IterativeInterpolatedValuesAtTimes(IList<AFTime> times, string filterExpression, bool includeFilteredValues)
		{
			if (Server.SupportsParallelRPC())
			{
				AFValues[] resultArray = new AFValues[_pointList.Count];
				List<Task> todo = new List<Task>(_pointList.Count);
				for (int i = 0; i < _pointList.Count; i++)
				{
					todo.Add(_taskFactory.StartNew(PIServer.RetryWrapperParams<AFValues>.RetryWrapper, new PIServer.RetryWrapperParamsForPointListByPoint<AFValues>
					{
						ResultIndex = i,
						ResultArray = resultArray,
						Action = (int resultIndex) =>
						{
							AFValues result = _pointList[resultIndex].InterpolatedValuesAtTimes(times, filterExpression, includeFilteredValues);
							resultArray[resultIndex] = result;
						},
						PointList = _pointList,
						RequestTime = times[0]
					}));
				}
				Task.WaitAll(todo.ToArray());
				return new List<AFValues>(resultArray);
			}
			else
			{
				List<AFValues> result = new List<AFValues>(_pointList.Count);
				for (int i = 0; i < _pointList.Count; i++)
				{
					try
					{

						result.Add(_pointList[i].InterpolatedValuesAtTimes(times, filterExpression, includeFilteredValues));
					}
					catch (Exception exc)
					{
						result.Add(PIServer.RetryWrapperParamsForPointListByPoint<AFValues>.WrapExceptionStatic(exc, new PIServer.RetryWrapperParamsForPointListByPoint<AFValues>
						{
							PointList = _pointList,
							ResultIndex = i,
							RequestTime = times[0]
						}));
					}
				}
				return result;
			}
		}
		#endregion		

		#region Recorded values by count methods
		/// <summary>
		/// Returns count recorded values per point starting at startTime, forward or backward.
		/// Boundary type, filter and paging settings are passed on to the bulk query and to its
		/// page.
		/// </summary>
		public IEnumerable<AFValues> RecordedValuesByCount(AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			if (!Server.SupportsBulkRPC())
			{
				return IterativeRecordedValuesByCount(startTime, count, forward, boundaryType, filterExpression, includeFilteredValues);
			}

			// Every boundary type except Inside asks the server to include boundary values.
			bool includeBoundaryValues = true;
			bool reverseTime = !forward;
			bool hasFilterExpression = !string.IsNullOrEmpty(filterExpression);
			// The query asks for one more event than requested: count 10 is sent as 11. The page
			// receives the original count with the boundary and filter settings.
			int localcount = count + 1;

			if (boundaryType == AFBoundaryType.Inside)
				includeBoundaryValues = false;

			BulkArchiveQuery<IReadOnlyCollection<AFValue>> query = null;
			try
			{
				if (hasFilterExpression)
				{
					query = PIMDAHelper.StreamListGetFilteredCompressedEventsByCount(_streamList, startTime, localcount, reverseTime, includeBoundaryValues, filterExpression, includeFilteredValues, pagingConfig.ToBulkQueryConfig(), Server.EventFactoryWithoutPostProcessing);
				}
				else
				{
					query = PIMDAHelper.StreamListGetCompressedEventsByCount(_streamList, startTime, localcount, reverseTime, includeBoundaryValues, pagingConfig.ToBulkQueryConfig(), Server.EventFactoryWithoutPostProcessing);
				}
			}
			catch (Exception exc)
			{
				PIException.ConvertAndThrowException(Server, exc);
				throw;
			}

			return new PIRecordedValuesByCountPage(query, _pointList, startTime, boundaryType, filterExpression, includeFilteredValues, count, reverseTime, pagingConfig);
		}

		/// <summary>
		/// Per-point fallback, passing forward and the boundary type straight to each point without
		/// the count adjustment.
		/// </summary>
		IList<AFValues> IterativeRecordedValuesByCount(AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues)
		{
			if (Server.SupportsParallelRPC())
			{
				AFValues[] resultArray = new AFValues[_pointList.Count];
				List<Task> todo = new List<Task>(_pointList.Count);
				for (int i = 0; i < _pointList.Count; i++)
				{
					todo.Add(_taskFactory.StartNew(PIServer.RetryWrapperParams<AFValues>.RetryWrapper, new PIServer.RetryWrapperParamsForPointListByPoint<AFValues>
					{
						ResultIndex = i,
						ResultArray = resultArray,
						Action = (int resultIndex) =>
						{
							AFValues result = _pointList[resultIndex].RecordedValuesByCount(startTime, count, forward, boundaryType, filterExpression, includeFilteredValues);
							resultArray[resultIndex] = result;
						},
						PointList = _pointList,
						RequestTime = startTime
					}));
				}
				Task.WaitAll(todo.ToArray());
				return new List<AFValues>(resultArray);
			}
			else
			{
				List<AFValues> result = new List<AFValues>(_pointList.Count);
				for (int i = 0; i < _pointList.Count; i++)
				{
					try
					{
						result.Add(_pointList[i].RecordedValuesByCount(startTime, count, forward, boundaryType, filterExpression, includeFilteredValues));
					}
					catch (Exception exc)
					{
						result.Add(PIServer.RetryWrapperParamsForPointListByPoint<AFValues>.WrapExceptionStatic(exc, new PIServer.RetryWrapperParamsForPointListByPoint<AFValues>
						{
							PointList = _pointList,
							ResultIndex = i,
							RequestTime = startTime
						}));
					}
				}
				return result;
			}
		}
		#endregion

		#region Recorded values methods
		/// <summary>
		/// Returns recorded values per point over timeRange. A maxCount of 0 means no limit.
		/// </summary>
		public IEnumerable<AFValues> RecordedValues(AFTimeRange timeRange, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, PIPagingConfiguration pagingConfig, int maxCount = 0)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			if (!Server.SupportsBulkRPC())
			{
				return IterativeRecordedValues(timeRange, boundaryType, filterExpression, includeFilteredValues, maxCount);
			}

			bool includeBoundaryValues = true;
			bool hasFilterExpression = !string.IsNullOrEmpty(filterExpression);

			if (boundaryType == AFBoundaryType.Inside)
				includeBoundaryValues = false;
			// With boundary values included, a limit of 1 is raised to 2. Other limits, including
			// 0, stay as given.
			if (includeBoundaryValues && maxCount == 1)
				maxCount = maxCount + 1;

			BulkArchiveQuery<IReadOnlyCollection<AFValue>> query = null;
			try
			{
				if (!hasFilterExpression)
				{
					// A maxCount of 0 is sent as int.MaxValue. The page receives the possibly
					// raised maxCount, not int.MaxValue.
					query = PIMDAHelper.StreamListGetCompressedEvents(_streamList, timeRange.StartTime, timeRange.EndTime, (maxCount == 0 ? int.MaxValue : maxCount), includeBoundaryValues, pagingConfig.ToBulkQueryConfig(), Server.EventFactoryWithoutPostProcessing);
				}
				else
				{
					query = PIMDAHelper.StreamListGetFilteredCompressedEvents(_streamList, timeRange.StartTime, timeRange.EndTime, (maxCount == 0 ? int.MaxValue : maxCount), includeBoundaryValues, filterExpression, includeFilteredValues, pagingConfig.ToBulkQueryConfig(), Server.EventFactoryWithoutPostProcessing);
				}
			}
			catch (Exception exc)
			{
				PIException.ConvertAndThrowException(Server, exc);
				throw;
			}

			return new PIRecordedValuesPage(query, _pointList, timeRange, boundaryType, filterExpression, includeFilteredValues, maxCount, pagingConfig);
		}

		/// <summary>
		/// Per-point fallback; each point gets the caller's maxCount without the boundary
		/// adjustment.
		/// </summary>
		IList<AFValues> IterativeRecordedValues(AFTimeRange timeRange, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, int maxCount = 0)
		{
			if (Server.SupportsParallelRPC())
			{
				AFValues[] resultArray = new AFValues[_pointList.Count];
				List<Task> todo = new List<Task>(_pointList.Count);
				for (int i = 0; i < _pointList.Count; i++)
				{
					todo.Add(_taskFactory.StartNew(PIServer.RetryWrapperParams<AFValues>.RetryWrapper, new PIServer.RetryWrapperParamsForPointListByPoint<AFValues>
					{
						ResultIndex = i,
						ResultArray = resultArray,
						Action = (int resultIndex) =>
						{
							AFValues result = _pointList[resultIndex].RecordedValues(timeRange, boundaryType, filterExpression, includeFilteredValues, maxCount);
							resultArray[resultIndex] = result;
						},
						PointList = _pointList,
						RequestTime = AFTime.MinValue
					}));
				}
				Task.WaitAll(todo.ToArray());
				return new List<AFValues>(resultArray);
			}
			else
			{
				List<AFValues> result = new List<AFValues>(_pointList.Count);
				for (int i = 0; i < _pointList.Count; i++)
				{
					try
					{
						result.Add(_pointList[i].RecordedValues(timeRange, boundaryType, filterExpression, includeFilteredValues, maxCount));
					}
					catch (Exception exc)
					{
						result.Add(PIServer.RetryWrapperParamsForPointListByPoint<AFValues>.WrapExceptionStatic(exc, new PIServer.RetryWrapperParamsForPointListByPoint<AFValues>
						{
							PointList = _pointList,
							ResultIndex = i,
							RequestTime = AFTime.MinValue
						}));
					}
				}
				return result;
			}
		}
		#endregion

		#region Recorded Values at Times methods
		/// <summary>
		/// Returns recorded values for every point at each listed time. Bulk use is gated by the
		/// BulkRecordedValuesAtTimes feature rather than general bulk RPC support.
		/// </summary>
		public IEnumerable<AFValues> RecordedValuesAtTimes(IList<AFTime> times, AFRetrievalMode mode, PIPagingConfiguration pagingConfig)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			if (!Server.Supports(PIServerFeature.BulkRecordedValuesAtTimes))
			{
				return IterativeRecordedValuesAtTimes(times, mode);
			}

			List<DateTime> localTimes = new List<DateTime>();
			foreach (AFTime time in times)
				localTimes.Add(time);
			// The AF retrieval mode is converted once to the archive mode used by the bulk call.
			ArchiveMode arcMode = PIServer.ConvertAFRetrievalMode(mode);
			BulkArchiveQuery<IReadOnlyCollection<AFValue>> query = null;
			try
			{
				// The event factory's request time is the first listed time, so an empty times
				// list fails here, inside the try.
				query = PIMDAHelper.StreamListArchiveEvents(_streamList, localTimes, arcMode, pagingConfig.ToBulkQueryConfig(), new PIServerPointListEventFactory(Server, localTimes[0]));
			}
			catch (Exception exc)
			{
				PIException.ConvertAndThrowException(Server, exc);
				throw;
			}

			return new PIRecordedValuesAtTimesPage(query, _pointList, times, mode, pagingConfig);
		}

		/// <summary>
		/// Queries by time, not by point. For each time, a temporary PIPointList reads one recorded
		/// value per point, giving a column. The columns are then regrouped into one AFValues per
		/// point.
		/// </summary>
		IList<AFValues> IterativeRecordedValuesAtTimes(IList<AFTime> times, AFRetrievalMode mode)
		{
			PIPointList tempPointList = new PIPointList(PointList);
			AFValues[] resultArray = null;
			if (Server.SupportsParallelRPC())
			{
				// Indexed by time, so slot i holds the values of all points at times[i].
				resultArray = new AFValues[times.Count];
				List<Task> todo = new List<Task>(times.Count);
				for (int i = 0; i < times.Count; i++)
				{
					todo.Add(_taskFactory.StartNew(PIServer.RetryWrapperParams<AFValues>.RetryWrapper, new PIServer.RetryWrapperParamsForPointListByTime<AFValues>
					{
						ResultIndex = i,
						ResultArray = resultArray,
						Action = (int resultIndex) => 
						{
							AFListResults<PIPoint, AFValue> tempResult = tempPointList.RecordedValue(times[resultIndex], mode);
							AFValues values = new AFValues();
							foreach (AFValue val in tempResult)
							{
								values.Add(val);
							}
							resultArray[resultIndex] = values;
						},
						PointList = tempPointList,
						RequestTimes = times
					}));
				}
				Task.WaitAll(todo.ToArray());
			}
			else
			{
				resultArray = new AFValues[times.Count];
				for (int i = 0; i < times.Count; i++)
				{
					try
					{
						AFListResults<PIPoint, AFValue> tempResult = tempPointList.RecordedValue(times[i], mode);
						AFValues values = new AFValues();
						foreach (AFValue val in tempResult)
						{
							values.Add(val);
						}
						resultArray[i] = values;
					}
					catch (Exception exc)
					{
						resultArray[i] = PIServer.RetryWrapperParamsForPointListByTime<AFValues>.WrapExceptionStatic(exc, new PIServer.RetryWrapperParamsForPointListByTime<AFValues>
						{
							PointList = tempPointList,
							ResultIndex = i,
							RequestTimes = times
						});
					}
				}
			}

			// Regroups columns into per-point series. With 2 times and 3 points, resultArray[0]
			// holds the 3 values at the first time and creates 3 AFValues with their PIPoint set.
			// resultArray[1] then appends its j-th value to result[j]. This requires later columns
			// to list points in the same order and to be no longer than the first.
			IList<AFValues> result = new List<AFValues>();
			for (int i = 0; i < times.Count; i++)
			{
				AFValues tempValues = resultArray[i];
				for (int j = 0; j < tempValues.Count; j++)
				{
					AFValues resultValues;
					AFValue tempVal = tempValues[j];
					if (i == 0)
					{
						resultValues = new AFValues();
						resultValues.SetPIPoint(tempVal.PIPoint, false);
						result.Add(resultValues);
					}
					else
					{
						resultValues = result[j];
						// When a point's first value is bad and holds an exception, its later
						// values are skipped, so that point's series keeps only the error.
						if (resultValues[0] != null && !resultValues[0].IsGood && resultValues[0].ValueTypeCode == TypeCode.Object && resultValues[0].IsValueException)
						{
							continue;
						}
					}

					resultValues.Add(tempVal);
				}
			}
			return result;
		}
		#endregion

		#region Filtered Summaries methods
		/// <summary>
		/// Returns, per point, a dictionary from summary type to values over the given intervals,
		/// where filterExpression decides which data count. The bulk path builds one server query;
		/// otherwise each point computes its own summaries.
		/// </summary>
		public IEnumerable<IDictionary<AFSummaryTypes, AFValues>> FilteredSummaries(IList<AFTimeIntervalDefinition> intervalDefinitions, bool reverseTime, string filterExpression, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFSampleType sampleType, AFTimeSpan sampleInterval, AFTimestampCalculation timeType, PIPagingConfiguration pagingConfig)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			if (!Server.SupportsBulkRPC(isSummariesCall: true))
			{
				return IterativeFilteredSummaries(intervalDefinitions, reverseTime, filterExpression, summaryType, calcBasis, sampleType, sampleInterval, timeType);
			}

			List<DateTime> startTimesForStreams;
			List<int> numberOfIntervalsForStreams;
			List<AFTime> endTimesForStreams;
			// Splits the interval definitions into the arrays the bulk call takes: start times and
			// interval counts per stream. The end times are later handed to PISummariesPage.
			PIServer.IntervalDefinitionsToSummaryArrays(intervalDefinitions, out startTimesForStreams, out numberOfIntervalsForStreams, out endTimesForStreams);

			AFSummaryTypesHelper summaryTypesHelper = new AFSummaryTypesHelper(summaryType);
			// A direct enum cast, so AFCalculationBasis values are read as CalculationBasis values
			// by number.
			OSIsoft.PI.Net.CalculationBasis piBasis = (OSIsoft.PI.Net.CalculationBasis)calcBasis;
			BulkQueryConfiguration bulkPagingConfig = pagingConfig.ToBulkQueryConfig();

			// PI is very picky when calculating inclusive summaries in reverse for event weighted basis.
			// Our work around is to use exclusive basis instead, which will return the same result but skip
			// the end timestamp, allowing us to calculate it ourselves.
			if (reverseTime && calcBasis == AFCalculationBasis.EventWeighted && endTimesForStreams.Count > 2) // only do this if we have multiple intervals
			{
				piBasis = CalculationBasis.ExcludeBoth;
			}

			// Sampling Mode
			if (timeType == AFTimestampCalculation.MostRecentTime)
				endTimesForStreams.RemoveAt(0);
			else
				endTimesForStreams.RemoveAt(endTimesForStreams.Count - 1);

			// endTimesForStreams has lost one entry just above: the first for MostRecentTime, the
			// last otherwise. With end times t0, t1, t2 that leaves t1, t2 or t0, t1.
			BulkArchiveQuery<IEnumerable<PISummaryResultWrapper>> query = null;
			try
			{
				// ExpressionRecordedValues sends only the intervals. Any other sample type also
				// sends sample start times and counts built from sampleInterval.
				if (sampleType == AFSampleType.ExpressionRecordedValues)
				{
					query = PIMDAHelper.StreamListGetFilteredSummaries(_streamList, startTimesForStreams, numberOfIntervalsForStreams, summaryTypesHelper.PISummariesType, piBasis, false, filterExpression, bulkPagingConfig, AFFromPISummaryResultFactory.Instance);
				}
				else
				{
					// The sampling range spans the first to the last start time and is split by
					// sampleInterval. sampledStartTimes starts with the first range's start and
					// then gets each range's end, so it holds one more entry than
					// sampledNumberOfIntervals. Each count is raised by one, so a definition with
					// 6 intervals is sent as 7.
					AFTimeRange timeRange = new AFTimeRange(startTimesForStreams[0], startTimesForStreams[startTimesForStreams.Count - 1]);
					List<DateTime> sampledStartTimes = new List<DateTime>();
					List<int> sampledNumberOfIntervals = new List<int>();
					IList<AFTimeIntervalDefinition> sampledIntervalDefinitions = sampleInterval.GetEvenTimeIntervalDefinitionsInternal(timeRange, true);
					sampledStartTimes.Add(sampledIntervalDefinitions[0].Range.StartTime);
					foreach (AFTimeIntervalDefinition intervalDefinition in sampledIntervalDefinitions)
					{
						sampledStartTimes.Add(intervalDefinition.Range.EndTime);
						sampledNumberOfIntervals.Add(intervalDefinition.NumberOfIntervals + 1); // account for the default starting time as 1 interval.
					}
					query = PIMDAHelper.StreamListGetFilteredSummaries(_streamList, startTimesForStreams, numberOfIntervalsForStreams, summaryTypesHelper.PISummariesType, piBasis, false, filterExpression, sampledStartTimes, sampledNumberOfIntervals, bulkPagingConfig, AFFromPISummaryResultFactory.Instance);
				}
			}
			catch (Exception exc)
			{
				PIException.ConvertAndThrowException(Server, exc);
				throw;
			}

			// bAutoTime is true only for the Auto timestamp calculation. reverseTime and the
			// trimmed end times let the page build its result timestamps.
			return new PISummariesPage(query, _pointList, summaryTypesHelper, endTimesForStreams, bAutoTime: (timeType == AFTimestampCalculation.Auto), reverseTime: reverseTime, config: pagingConfig);
		}

		/// <summary>
		/// Per-point fallback for FilteredSummaries. intervalDefinitions[0] is read for error
		/// parameters, so the definitions list must not be empty once there are points.
		/// </summary>
		IList<IDictionary<AFSummaryTypes, AFValues>> IterativeFilteredSummaries(IList<AFTimeIntervalDefinition> intervalDefinitions, bool reverseTime, string filterExpression, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFSampleType sampleType, AFTimeSpan sampleInterval, AFTimestampCalculation timeType)
		{
			if (Server.SupportsParallelRPC())
			{
				IDictionary<AFSummaryTypes, AFValues>[] resultArray = new IDictionary<AFSummaryTypes, AFValues>[_pointList.Count];
				List<Task> todo = new List<Task>(_pointList.Count);
				for (int i = 0; i < _pointList.Count; i++)
				{
					todo.Add(_taskFactory.StartNew(PIServer.RetryWrapperParams<IDictionary<AFSummaryTypes, AFValues>>.RetryWrapper, new PIServer.RetryWrapperParamsForPointListByPoint<IDictionary<AFSummaryTypes, AFValues>>
					{
						ResultIndex = i,
						ResultArray = resultArray,
						Action = (int resultIndex) =>
						{
							IDictionary<AFSummaryTypes, AFValues> result = _pointList[resultIndex].FilteredSummaries(intervalDefinitions, reverseTime, filterExpression, summaryType, calcBasis, sampleType, sampleInterval, timeType);
							resultArray[resultIndex] = result;
						},
						PointList = _pointList,
						SummaryTypes = summaryType,
						RequestTime = intervalDefinitions[0].Range.StartTime
					}));
				}
				Task.WaitAll(todo.ToArray());
				return new List<IDictionary<AFSummaryTypes, AFValues>>(resultArray);
			}
			else
			{
				List<IDictionary<AFSummaryTypes, AFValues>> result = new List<IDictionary<AFSummaryTypes, AFValues>>(_pointList.Count);
				for (int i = 0; i < _pointList.Count; i++)
				{
					try
					{
						result.Add(_pointList[i].FilteredSummaries(intervalDefinitions, reverseTime, filterExpression, summaryType, calcBasis, sampleType, sampleInterval, timeType));
					}
					catch (Exception exc)
					{
						result.Add(PIServer.RetryWrapperParamsForPointListByPoint<IDictionary<AFSummaryTypes, AFValues>>.WrapExceptionStatic(exc, new PIServer.RetryWrapperParamsForPointListByPoint<IDictionary<AFSummaryTypes, AFValues>>
						{
							PointList = _pointList,
							SummaryTypes = summaryType,
							ResultIndex = i,
							RequestTime = intervalDefinitions[0].Range.StartTime
						}));
					}
				}
				return result;
			}
		}
		#endregion

		#region Summaries methods
		/// <summary>
		/// Same flow as FilteredSummaries without a filter or sampling, using one bulk summaries
		/// query.
		/// </summary>
		public IEnumerable<IDictionary<AFSummaryTypes, AFValues>> Summaries(IList<AFTimeIntervalDefinition> intervalDefinitions, bool reverseTime, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType, PIPagingConfiguration pagingConfig)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			if (!Server.SupportsBulkRPC(isSummariesCall: true))
			{
				return IterativeSummaries(intervalDefinitions, reverseTime, summaryType, calcBasis, timeType);
			}

			List<DateTime> startTimesForStreams;
			List<int> numberOfIntervalsForStreams;
			List<AFTime> endTimesForStreams;
			PIServer.IntervalDefinitionsToSummaryArrays(intervalDefinitions, out startTimesForStreams, out numberOfIntervalsForStreams, out endTimesForStreams);

			AFSummaryTypesHelper summaryTypesHelper = new AFSummaryTypesHelper(summaryType);
			OSIsoft.PI.Net.CalculationBasis piBasis = (OSIsoft.PI.Net.CalculationBasis)calcBasis;
			BulkQueryConfiguration bulkPagingConfig = pagingConfig.ToBulkQueryConfig();

			// PI is very picky when calculating inclusive summaries in reverse for event weighted basis.
			// Our work around is to use exclusive basis instead, which will return the same result but skip
			// the end timestamp, allowing us to calculate it ourselves.
			if (reverseTime && calcBasis == AFCalculationBasis.EventWeighted && endTimesForStreams.Count > 2) // only do this if we have multiple intervals
			{
				piBasis = CalculationBasis.ExcludeBoth;
			}

			// Sampling Mode
			if (timeType == AFTimestampCalculation.MostRecentTime)
				endTimesForStreams.RemoveAt(0);
			else
				endTimesForStreams.RemoveAt(endTimesForStreams.Count - 1);

			BulkArchiveQuery<IEnumerable<PISummaryResultWrapper>> query = null;
			try
			{
				query = PIMDAHelper.StreamListGetSummaries(_streamList, startTimesForStreams, numberOfIntervalsForStreams, summaryTypesHelper.PISummariesType, piBasis, false, bulkPagingConfig, AFFromPISummaryResultFactory.Instance);
			}
			catch (Exception exc)
			{
				PIException.ConvertAndThrowException(Server, exc);
				throw;
			}

			return new PISummariesPage(query, _pointList, summaryTypesHelper, endTimesForStreams, bAutoTime: (timeType == AFTimestampCalculation.Auto), reverseTime: reverseTime, config: pagingConfig);
		}

		/// <summary>
		/// Per-point fallback for Summaries, with the same parallel and sequential structure and
		/// the same need for a non-empty interval list.
		/// </summary>
		IList<IDictionary<AFSummaryTypes, AFValues>> IterativeSummaries(IList<AFTimeIntervalDefinition> intervalDefinitions, bool reverseTime, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
		{
			if (Server.SupportsParallelRPC())
			{
				IDictionary<AFSummaryTypes, AFValues>[] resultArray = new IDictionary<AFSummaryTypes, AFValues>[_pointList.Count];
				List<Task> todo = new List<Task>(_pointList.Count);
				for (int i = 0; i < _pointList.Count; i++)
				{
					todo.Add(_taskFactory.StartNew(PIServer.RetryWrapperParams<IDictionary<AFSummaryTypes, AFValues>>.RetryWrapper, new PIServer.RetryWrapperParamsForPointListByPoint<IDictionary<AFSummaryTypes, AFValues>>
					{
						ResultIndex = i,
						ResultArray = resultArray,
						Action = (int resultIndex) =>
						{
							IDictionary<AFSummaryTypes, AFValues> result = _pointList[resultIndex].Summaries(intervalDefinitions, reverseTime, summaryType, calcBasis, timeType);
							resultArray[resultIndex] = result;
						},
						PointList = _pointList,
						SummaryTypes = summaryType,
						RequestTime = intervalDefinitions[0].Range.StartTime
					}));
				}
				Task.WaitAll(todo.ToArray());
				return new List<IDictionary<AFSummaryTypes, AFValues>>(resultArray);
			}
			else
			{
				List<IDictionary<AFSummaryTypes, AFValues>> result = new List<IDictionary<AFSummaryTypes, AFValues>>(_pointList.Count);
				for (int i = 0; i < _pointList.Count; i++)
				{
					try
					{
						result.Add(_pointList[i].Summaries(intervalDefinitions, reverseTime, summaryType, calcBasis, timeType));
					}
					catch (Exception exc)
					{
						result.Add(PIServer.RetryWrapperParamsForPointListByPoint<IDictionary<AFSummaryTypes, AFValues>>.WrapExceptionStatic(exc, new PIServer.RetryWrapperParamsForPointListByPoint<IDictionary<AFSummaryTypes, AFValues>>
						{
							PointList = _pointList,
							SummaryTypes = summaryType,
							ResultIndex = i,
							RequestTime = intervalDefinitions[0].Range.StartTime
						}));
					}
				}
				return result;
			}
		}
		#endregion

		#region Conversion Helper
		/// <summary>
		/// Builds one Bad value per stream, all sharing the converted exception and badValueTime.
		/// The result has the same length and order as a normal single-value result.
		/// </summary>
		public IReadOnlyList<AFValue> ConvertServerException(AFTime badValueTime, Exception ex)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			Exception convertedException = PIException.ConvertToException(Server, ex);
			AFValues badValues = new AFValues(_streamList.Count);
			for (int i = 0; i < _streamList.Count; i++)
			{
				badValues.Add(new AFValue(convertedException, badValueTime, null, AFValueStatus.Bad));
			}

			return badValues.AsReadOnly();
		}
		#endregion

		#region "SingleToBulk": These are single pi item methods converted to bulk methods thanks to RpcIPIStreamList3.*

		#region Attribute Methods
		/// <summary>
		/// Reads the listed attributes of all streams in one call. The private GetAttributes then
		/// places each returned set at its stream's position.
		/// </summary>
		public IDictionary<string, object>[] GetAttributes(IList<StreamAttributeIdentifier> attrList)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			IEnumerable<IDictionary<string, object>> @event = PIMDAHelper.GetAttributesStreams(_streamList, attrList, PIPoint.PIPointStreamAttributeFactory);

			return GetAttributes(@event);
		}

		/// <summary>
		/// Async form. The token is checked before and after the call and is also passed into it.
		/// </summary>
		public async Task<IDictionary<string, object>[]> GetAttributesAsync(IList<StreamAttributeIdentifier> attrList, CancellationToken ct)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			ct.ThrowIfCancellationRequested();
			IEnumerable<IDictionary<string, object>> @event = await PIMDAHelper.GetAttributesStreamsAsync(_streamList, attrList, PIPoint.PIPointStreamAttributeFactory, ct).ConfigureAwait(false);
			ct.ThrowIfCancellationRequested();

			return GetAttributes(@event);
		}

		/// <summary>
		/// Reads all point attributes of every stream in one call, placed by stream position as in
		/// the listed overload.
		/// </summary>
		public IDictionary<string, object>[] GetAttributes()
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			IEnumerable<IDictionary<string, object>> @event = PIMDAHelper.GetAttributesStreams(_streamList, PIPoint.PIPointStreamAttributeFactory);

			return GetAttributes(@event);
		}

		/// <summary>
		/// Async form of the all-attributes read, with the same token checks as the listed
		/// overload.
		/// </summary>
		public async Task<IDictionary<string, object>[]> GetAttributesAsync(CancellationToken ct)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			ct.ThrowIfCancellationRequested();
			IEnumerable<IDictionary<string, object>> @event = await PIMDAHelper.GetAttributesStreamsAsync(_streamList, PIPoint.PIPointStreamAttributeFactory, ct).ConfigureAwait(false);
			ct.ThrowIfCancellationRequested();

			return GetAttributes(@event);
		}

		/// <summary>
		/// Maps returned attribute sets to stream positions using their pointid entry. The stream
		/// enumerator only moves forward. For each set it skips streams until the key matches,
		/// leaving skipped slots null, stores the set, and steps past that stream. A set without
		/// pointid is ignored. Once the enumerator passes the last stream the loop stops. Streams
		/// with IDs 5, 7, 9 and sets for 5 and 9 give [set5, null, set9].
		/// </summary>
		private IDictionary<string, object>[] GetAttributes(IEnumerable<IDictionary<string, object>> streamListValues)
		{
			IDictionary<string, object>[] result = new Dictionary<string, object>[_streamList.Count];

			using (IEnumerator<KeyValuePair<int, Stream>> streamEnumerator = _streamList.GetEnumerator())
			{
				bool hasStream = streamEnumerator.MoveNext();
				int iStream = 0;

				// streamListValues is null if the function PIMDAHelper.GetAttributesStreamsAsync was interrupted because of cancellation
				if (streamListValues != null)
				{
					foreach (var streamAttr in streamListValues)
					{
						int ptId = -1;
						foreach (var attr in streamAttr)
						{
							// The key is compared ignoring case and the value is converted with
							// the invariant culture. If several keys match, the last one wins.
							if (attr.Key.Equals("pointid", StringComparison.OrdinalIgnoreCase))
							{
								ptId = Convert.ToInt32(attr.Value, CultureInfo.InvariantCulture);
							}
						}

						// Have to assure that this indeed belongs to the correct point since EDS PIMDAHelper.GetAttributesStreamsAsync
						// does not guarantee the correct order of streams.
						if (ptId != -1)
						{
							while (hasStream && ptId != streamEnumerator.Current.Key)
							{
								hasStream = streamEnumerator.MoveNext();
								iStream++;
							}

							if (hasStream && iStream < _streamList.Count)
							{
								result[iStream] = streamAttr;
								hasStream = streamEnumerator.MoveNext();
								iStream++;
							}
							else if (!hasStream)
							{
								break;
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Applies one set of attribute values to every point. PointList[0] validates the values
		/// and selects what to save, so the list must not be empty. Validation and conversion
		/// errors are recorded against every point name. The remaining attributes are written in
		/// bulk, write errors are merged, and each point's dirty attributes are reset even when
		/// errors were recorded.
		/// </summary>
		public AFErrors<string> SetAttributes(IDictionary<string, object> attributeValues)
		{
			AFErrors<string> errors = null;
			AFErrors<string> validationExceptions = null;
			// A null key collection counts as 0 keys.
			IDictionary<string, object> otherAttributes = PointList[0].SaveAttributesInternalGetAttributesToSave(attributeValues.Keys, attributeValues.Keys?.Count ?? 0, ref validationExceptions, true);
			if (validationExceptions != null && validationExceptions.HasErrors)
			{
				if (errors == null)
					errors = new AFErrors<string>();

				// Several errors are combined into one AggregateException. A single error is used
				// directly, and the same exception is then merged under each point name.
				Exception convertedEx = validationExceptions.Errors.Count > 1 ? new AggregateException(validationExceptions.Errors.Values) : validationExceptions.Errors.First().Value;
				foreach (PIPoint pt in PointList)
				{
					errors.MergeError(pt.Name, convertedEx);
				}
			}

			if (otherAttributes != null)
			{
				AFErrors<string> attrsConvErr = null;
				// Converts attribute names and values to stream attribute identifiers. Conversion
				// errors come back through attrsConvErr rather than being thrown.
				IDictionary<OSIsoft.PI.Net.StreamAttributeIdentifier, object> propertiesInStreamAttr = PICommonPointAttributes.ConvertToStreamAttributes(Server, otherAttributes, out attrsConvErr);
				if (attrsConvErr != null && attrsConvErr.HasErrors)
				{
					if (errors == null)
						errors = new AFErrors<string>();

					Exception convertedEx = attrsConvErr.Errors.Count > 1 ? new AggregateException(attrsConvErr.Errors.Values) : attrsConvErr.Errors.First().Value;
					foreach (PIPoint pt in PointList)
					{
						errors.MergeError(pt.Name, convertedEx);
					}
				}

				// The bulk write runs even when conversion reported errors.
				AFErrors<string> saveAttrErrors = SetAttributes(propertiesInStreamAttr);

				if (saveAttrErrors != null && saveAttrErrors.HasErrors)
				{
					// If nothing failed earlier, the write errors object is used as-is. Otherwise
					// its entries are merged into errors one by one.
					if (errors == null)
						errors = saveAttrErrors;
					else
					{
						foreach (KeyValuePair<string, Exception> err in saveAttrErrors.Errors)
						{
							errors.MergeError(err.Key, err.Value);
						}
					}
				}

				// Dirty attribute state is cleared on every point after the write, whatever the
				// write's outcome.
				foreach (PIPoint pt in PointList)
				{
					pt.ResetDirtyAttributes(otherAttributes);
				}
			}

			return errors;
		}

		/// <summary>
		/// Writes the same attribute dictionary to every stream in one EditStreams call keyed by
		/// stream name. An empty attrList returns null without contacting the server. Returns null
		/// when the server reports no warnings.
		/// </summary>
		internal AFErrors<string> SetAttributes(IDictionary<OSIsoft.PI.Net.StreamAttributeIdentifier, object> attrList)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			if (attrList.Count == 0)
				return null;

			AFErrors<string> errors = null;
			try
			{
				IDictionary<string, IDictionary<OSIsoft.PI.Net.StreamAttributeIdentifier, object>> values = new Dictionary<string, IDictionary<OSIsoft.PI.Net.StreamAttributeIdentifier, object>>();
				foreach (KeyValuePair<int, OSIsoft.PI.Net.Stream> stream in _streamList)
				{
					// Every stream name maps to the same attrList instance.
					values[stream.Value.Name] = attrList;
				}
				OSIsoft.PI.Net.StreamOperationStatus editStatus = PIMDAHelper.EditStreams(Server.Channel, values);

				// Only a Warning status with at least one warning produces errors. Other status
				// types leave errors null.
				if (editStatus.Type == OSIsoft.PI.Net.PIStatusType.Warning && editStatus.Warnings.Count > 0)
				{
					if (errors == null)
						errors = new AFErrors<string>();

					AFErrors<string>.AddStreamOperationStatusErrors(Server, errors, editStatus);
				}
			}
			catch (Exception exc)
			{
				// Converted first, so the type test below can recognise PIConnectionException.
				exc = PIException.ConvertToException(Server, exc);
				if (errors == null)
					errors = new AFErrors<string>();

				// A connection failure is recorded against every point name as a server error. Any
				// other exception is also recorded against every point name, and is traced.
				if (exc is PIConnectionException)
				{
					// Point names are collected case-insensitively for AddPIServerError.
					HashSet<string> existingNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
					foreach (PIPoint pt in PointList)
					{
						existingNames.Add(pt.Name);
					}
					errors.AddPIServerError(Server, exc, existingNames);
				}
				else
				{
					foreach (PIPoint pt in PointList)
					{
						errors.MergeError(pt.Name, exc);
					}
					if (AFETWTrace.IsErrorEnabled)
						AFETWTrace.WriteError(exc);
				}
			}

			return errors;
		}
		#endregion

		#endregion

		/// <summary>
		/// Event factory for single-value bulk reads. It counts values as it post-processes them so
		/// errors are keyed by result position, and it can force every timestamp to the request
		/// time. A new instance is created per call because the counter and error map are not
		/// reset.
		/// </summary>
		private sealed class PIServerPointListEventFactory : AFFromPIEventFactory
		{
			private PIServer _server;
			private IDictionary<int, Exception> _ptErrors;
			private bool _overrideTime;
			private AFTime _requestTime;
			/// <summary>
			/// Number of values processed so far. It increases for every value, error or not, so an
			/// error's key is the position of its value in processing order.
			/// </summary>
			private int _idx = 0;
			/// <summary>
			/// True until the first error. The error map is created only then, so ptErrors stays
			/// null when nothing failed.
			/// </summary>
			private bool _bNoError = true;

			internal PIServerPointListEventFactory(PIServer server, AFTime requestTime, bool overrideTime = false)
			{
				_server = server;
				_requestTime = requestTime;
				_overrideTime = overrideTime;
			}

			public IDictionary<int, Exception> ptErrors
			{
				get { return _ptErrors; }
			}

			protected override PIServer Server
			{
				get { return _server; }
			}

			/// <summary>
			/// Applies the timestamp override first. A value that is not good and whose event state
			/// is a server error has its exception recorded, if it holds one, and gets the request
			/// time even without the override. If the third value processed is such an error, it is
			/// stored under key 2.
			/// </summary>
			protected override AFValue PostProcessValue(int streamID, AFValue afval, bool isEventStateServerError)
			{
				if (_overrideTime)
				{
					afval.Timestamp = _requestTime;
				}

				if (!afval.IsGood & isEventStateServerError)
				{
					if (afval.IsValueException)
					{
						if (_bNoError)
						{
							_ptErrors = new Dictionary<int, Exception>();
							_bNoError = false;
						}
						_ptErrors.Add(_idx, (Exception)afval.Value);
					}
					afval.Timestamp = _requestTime;
				}
				_idx++;
				return afval;
			}
		}
	}
}
