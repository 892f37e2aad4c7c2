using NLog.Fluent;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Collections.Concurrent;

namespace OSIsoft.AN.Library
{
	/// <summary>
	/// Represents handler-provided code that processes a specific task  
	/// </summary>
	/// <typeparam name="T">Type of work item</typeparam>
	internal class ANDynamicThreadPool<T> : IANThreadPool<T>, IDisposable
	{
		/// <summary>
		/// Setting associated with ThreadPool
		/// </summary>
		private readonly ANThreadPoolSetting _setting;

		/// <summary>
		/// Represents cross thread enabled queue 
		/// Defaults to concurrent queue, but consumer can supply any implementation
		/// <see cref="BlockingQueue{TWork}"/>
		/// </summary>
		private readonly IANProducerConsumer<T> _workQueue;

		/// <summary>
		/// Denotes whether default queue (internally used) is being used or has 
		/// an external queue been passed.
		/// </summary>
		private readonly bool _usingDefaultQueue;

		/// <summary>
		/// A lock used so that clients can be prevent clients from starting or 
		/// stopping threads while the is accessing the worker threads collection
		/// </summary>
		private readonly object _workerThreadsLock = new object();

		/// <summary>
		/// Collection of worker threads on which the ThreadMethod will run
		/// </summary>
		private readonly IList<Thread> _workerThreads;

		/// <summary>
		/// In charge of scale mechanics. 
		/// </summary>
		private readonly IScaleMonitor _scaleMonitor;

		/// <summary>
		/// Global cancellation token source per thread pool to cancel wait or sleep to responsily 
		/// abort ThreadMethod.
		/// </summary>
		private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

		private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

		private static readonly TimeSpan WaitTime = TimeSpan.FromSeconds(1);

		/// <summary>
		/// Tracks if an internal thread count for multiple starts/stops
		/// </summary>
		private int _threadCounter;

		/// <summary>
		/// If Dispose has been already called. 
		/// </summary>
		private bool _isDisposed;

		/// <summary>
		/// Constructor for Thread Pool
		/// </summary>
		/// <param name="setting">keep track of concurrency and so on</param>
		/// <param name="queue">Provide an instance for IProducerConsumerCollection</param>
		public ANDynamicThreadPool(ANThreadPoolSetting setting, IANProducerConsumer<T> queue = null)
		{
			Validate.NotNull(setting, nameof(setting));
			_setting = setting;
            // Auto-scaling uses a semaphore gate driven by a timer; the fixed monitor's Enter/Exit
            // do nothing, so only the number of threads limits concurrency.
            _scaleMonitor = setting.IsAutoScaleAllowed ? (IScaleMonitor)new DynamicScaleMonitor(setting) : new FixedScaleMonitor(setting);
			_usingDefaultQueue = (queue == null);
			// Only a queue created here is disposed by Dispose(); a queue passed in by the caller
			// stays owned by the caller.
			_workQueue = _usingDefaultQueue ? new BlockingQueue<T>() : queue;
			_Logger.Debug($"{Name} initialized with {_setting.MaxConcurrency} thread(s).");

			_workerThreads = new List<Thread>();

			//  spawn threads
			for (var i = 0; i < _setting.MaxConcurrency; i++)
			{
				// Threads are created here but not started; Start() starts them all, so work
				// queued before Start() waits in the queue.
				var t = new Thread(ThreadMethod) {IsBackground = true};
				++_threadCounter;
				// _threadCounter only ever grows, so thread names stay unique even after threads
				// are released and new ones are added.
				t.Name = $"{Name} thread #{_threadCounter}";
				_workerThreads.Add(t);
			}
		}

		/// <inheritdoc />
		public string Name => _setting.Name;

		/// <inheritdoc />
		public bool IsRunning { get; private set; }

		/// <inheritdoc />
		public int Size => _workerThreads.Count;

		/// <inheritdoc />
		public int WorkItemCount => _workQueue.Count;

		/// <summary>
		///	Max Thread Concurrency allowed to be used by the ThreadPool
		/// </summary>
		internal int MaxAllowedConcurrency => _setting.MaxConcurrency;

		/// <summary>
		/// Current Threads in use, this could be the same as MaxConcurrency 
		/// or could be autoscaled up/down.
		/// </summary>
		internal int CurrentConcurrency => _scaleMonitor.CurrentConcurrency;

		/// <summary>
		///  Indicates if the ThreadMethod should continue processing events off the Work Queue
		/// </summary>
		private bool ContinueProcessing
		{
			get
			{
				try
				{
					// IsCompleted turns true only after CompleteAdding and once the queue is
					// empty, so workers drain the remaining items before they exit.
					return !_isDisposed && IsRunning && !_workQueue.IsCompleted;
				}
				catch (ObjectDisposedException e)
				{
					if (_Logger.IsTraceEnabled)
					{
						_Logger.Trace().Exception(e).Write();
					}
				}
				return false;
			}
		}

		/// <inheritdoc />
		public void UpdateConcurrency(int newMaxConcurrency)
		{
			lock (_workerThreadsLock)
			{
				if (_setting.MaxConcurrency != newMaxConcurrency)
				{
					_Logger.Info($"Updating worker count for {Name} [old:{_setting.MaxConcurrency} new: {newMaxConcurrency}].");
					var currentThreads = _workerThreads.Count;
					// New threads are only started while the pool is running. Lowering the count
					// starts nothing; extra threads leave on their own in ThreadMethod once the
					// pool size exceeds MaxConcurrency.
					if (IsRunning && currentThreads < newMaxConcurrency)
					{
						// Starting extra threads if needed
						_Logger.Debug($"Spawning {(newMaxConcurrency - currentThreads)} more {Name} worker thread(s). Total of {newMaxConcurrency} worker threads.");
						for (var ctr = currentThreads; ctr < newMaxConcurrency; ctr++)
						{
							// We are not doing anything to release excess threads (because they are blocked waiting for
							// tasks to get off the queue). But that is ok because the thread will just end once it
							// notices it's waiting for too long (see `GetWaitTime`).
							_threadCounter++;
							var t = new Thread(ThreadMethod) {IsBackground = true};
							t.Name = $"{Name} thread #{_threadCounter}";
							_workerThreads.Add(t);
							t.Start();
						}
					}
					else
					{
						_Logger.Debug($"{Name} would release {(currentThreads - newMaxConcurrency)} worker thread(s).");
					}

					// This runs after any new threads have started. If the new value is above
					// ConcurrencyLimit it is rejected, but the threads already started stay; they
					// are later removed by the size check in ThreadMethod.
					if (!_setting.TrySetMaxConcurrency(newMaxConcurrency))
					{
						_Logger.Warn(
							$"Cannot update MaxConcurrency to {newMaxConcurrency} since it is more than the limit {_setting.ConcurrencyLimit}");
						return;
					}
					_scaleMonitor?.UpdateConcurrency(_setting.MaxConcurrency);
				}
			}
		}

		/// <inheritdoc />
		public void Start()
		{
			if (IsRunning)
			{
				throw new InvalidOperationException($"Attempted to start {Name} that was already started.");
			}

			_Logger.Debug($"Starting {Name} with {_workerThreads.Count} threads.");
			// IsRunning is set before the threads start, because ContinueProcessing reads it on
			// each loop and a thread seeing false would exit at once.
			IsRunning = true;

			lock (_workerThreadsLock)
			{
				// Thread.Start throws ThreadStateException on a thread that was already started,
				// so a pool that was stopped cannot be started again.
				foreach (var t in _workerThreads)
					t.Start();
			}
		}

		/// <inheritdoc />
		public void Stop()
		{
			if (!IsRunning)
			{
				throw new InvalidOperationException($"Attempted to stop {Name} that was not running.");
			}

			_Logger.Debug($"Stopping {Name} with {_workerThreads.Count} threads.");

			// Workers check IsRunning at the top of each loop, so a worker busy in OnNext finishes
			// its current item before it exits.
			IsRunning = false;

            // Stop the threads from blocking on queue access
            // Complete adding will force exit from the while loop
			try
			{
				// CompleteAdding wakes blocked TryTake calls and makes later Adds throw
				// InvalidOperationException, which QueueWork swallows.
				_workQueue.CompleteAdding();
			}
			catch (ObjectDisposedException e)
			{
				if (_Logger.IsTraceEnabled)
				{
					_Logger.Trace().Exception(e).Write();
				}
			}

			try
			{
			   // Cancelling the token wakes any TryTake still waiting its timeout; the
			   // OperationCanceledException then makes the worker break out of its loop.
			   _cancellationTokenSource?.Cancel();
			}
			catch (Exception e)
			when (e is ObjectDisposedException || e is AggregateException)
			{
				if (_Logger.IsTraceEnabled)
				{
					_Logger.Trace().Exception(e).Write();
				}
			}
			OnStop();
		}

		/// <inheritdoc />
		public virtual void QueueWork(IEnumerable<T> workItems)
		{
			try
			{
                // With the default queue, items added before a failure stay queued; only the rest
                // of the enumeration is dropped.
                _workQueue.Add(workItems);
            }
			catch (Exception e)
			when(e is ObjectDisposedException || e is InvalidOperationException)
			{
				if (_Logger.IsTraceEnabled)
				{
					_Logger.Trace().Exception(e).Write();
				}
			}
		}

		/// <inheritdoc />
		public void Dispose()
		{
			if (!_isDisposed)
			{
				_isDisposed = true;
				Thread[] workerThreads = null;
				lock (_workerThreadsLock)
				{
					// The threads are copied while the lock is held because workers remove
					// themselves from the list as they exit.
					workerThreads = _workerThreads.ToArray();
				}

				if (workerThreads != null)
				{
					for (var i = 0; i < workerThreads.Length; i++)
					{
						try
						{
							// Abort raises ThreadAbortException inside each worker; ThreadMethod
							// treats it as a stop signal.
							workerThreads[i]?.Abort();
						}
						catch (ThreadStateException)
						{
							// Ignore exception since at this point we don't really care
							// if it was aborted in this thread or if it finished.
						}
					}
				}

				if (_usingDefaultQueue)
				{
					_workQueue.Dispose();
				}
				_scaleMonitor?.Dispose();

				if (_cancellationTokenSource != null)
				{
					_cancellationTokenSource.Dispose();
					_cancellationTokenSource = null;
				}
			}
		}

		/// <summary>
		/// Called each time the thread method loops around and is ready to wait for an item to be taken from the queue
		/// </summary>
		/// <returns>The time interval to wait before raising a timeout warning</returns>
		protected virtual TimeSpan GetWaitTime()
		{
			return WaitTime;
		}

		/// <summary>
		/// Callback per <see cref="IANProducerConsumer{TWork}"/> for each work item
		/// </summary>
		/// <param name="item">item can be either null or default value</param>
		protected virtual void OnNext(T item)
		{
		}

		/// <summary>
		/// Called just after the thread pool IsRunning property has been set to false
		/// </summary>
		protected virtual void OnStop()
		{

		}

		/// <summary>
		/// Called when a thread is started. Responsible for getting work items off the blocking queue
		/// </summary>
		private void ThreadMethod()
		{
            var continueProcessing = true;
			while (ContinueProcessing && continueProcessing)
			{
				try
				{
					// With auto-scaling, Enter may block on the semaphore until the scale monitor
					// lets another thread run.
					_scaleMonitor.Enter();

				    // The short timeout makes the loop come back regularly, so a thread can notice
				    // the pool shrinking or stopping without needing a new item.
				    if (_workQueue.TryTake(out var item, GetWaitTime(), _cancellationTokenSource.Token)){
						try
						{
							OnNext(item);
						}
						catch (Exception hex) when (!(hex is ThreadAbortException))
						{
							_Logger.Error().Exception(hex).Message($"{Name}: Unexpected error when processing item from queue.").Write();
						}
					}
				}
				catch (ArgumentOutOfRangeException ae)
				{
					if (_Logger.IsTraceEnabled)
					{
						_Logger.Trace().Exception(ae).Message($"{Name}: Invalid value specified for the timeout.").Write();
					}
				}
				catch (Exception ex)
				{
					// These exceptions signal cancellation, completion or disposal, so the worker
					// stops. Any other error is logged and the loop carries on with the next item.
					if (_isDisposed || 
                        ex is OperationCanceledException ||
                        ex is ObjectDisposedException ||
                        ex is InvalidOperationException ||
                        ex is ThreadAbortException)
					{
						break;
					}

					_Logger.Error().Exception(ex).Message($"{Name}: Unexpected error when processing item from queue.").Write();
				}
				finally 
				{
					// Exit runs even when the thread breaks out of the loop. If Enter threw before
					// taking a slot, it releases a slot it never took, and the monitor catches and
					// logs the resulting SemaphoreFullException.
					_scaleMonitor.Exit();
					try
					{
						lock (_workerThreadsLock)
						{
							// Each thread checks this on its own, so threads leave one at a time
							// until the pool size equals MaxConcurrency. For example, going from 5
							// to 3 releases two threads over later loops.
							if (_workerThreads.Count > _setting.MaxConcurrency)
							{
								_workerThreads.Remove(Thread.CurrentThread);
								_Logger.Debug(
									$"{Name} released '{Thread.CurrentThread.Name}' [current poolsize:{_workerThreads.Count} configured:{_setting.MaxConcurrency}].");
								continueProcessing = false;
							}
						}
					}
					catch (ObjectDisposedException e)
					{
						if (_Logger.IsTraceEnabled)
						{
							_Logger.Trace().Exception(e).Write();
						}
					}
				}
			}
		}

		/// <summary>
		/// A thread safe producer consumer queue. 
		/// In memory implementation, can supply a distributed implementation as well 
        /// using the IProducerConsumerCollection interface.
		/// </summary>
		/// <typeparam name="TWork"></typeparam>
		private class BlockingQueue<TWork> : IANProducerConsumer<TWork>, IDisposable
		{
			/// <inheritdoc />
			public int Count => _queue.Count;

			/// <inheritdoc />
			public bool IsCompleted => _queue.IsCompleted;

			/// <inheritdoc />
			public bool IsAddingCompleted => _queue.IsAddingCompleted;

			private readonly BlockingCollection<TWork> _queue = new BlockingCollection<TWork>();

            /// <inheritdoc />
            public void Add(IEnumerable<TWork> items) 
			{ 
				if (items != null)
				{
					foreach (var item in items) 
						_queue.Add(item);
				}
			}

			/// <inheritdoc />
			public void CompleteAdding() => _queue.CompleteAdding();

			/// <inheritdoc />
			public bool TryTake(out TWork item, TimeSpan waitTime, CancellationToken token)
			{
				ValidateTimeout(waitTime);
				// A wait of -1 ms (infinite) is allowed; otherwise the value must fit in an int,
				// or the cast would overflow.
				return _queue.TryTake(out item, (int)waitTime.TotalMilliseconds, token);
			 }

			/// <inheritdoc />
			public void Dispose() => _queue.Dispose();

			/// <summary>
			/// Ensures that the timeout is a valid value for the concurrent queue to work on.
			/// </summary>
			/// <param name="timeout">A timeout value.</param>
			private static void ValidateTimeout(TimeSpan timeout)
			{
				long totalMilliSeconds = (long)timeout.TotalMilliseconds;
				if (totalMilliSeconds < 0 || totalMilliSeconds > int.MaxValue)
				{
					// Negative values other than -1, and values above int.MaxValue, are rejected.
					// The exception is caught and logged in ThreadMethod.
					if (totalMilliSeconds != -1)
						throw new ArgumentOutOfRangeException(nameof(timeout), timeout, "Invalid value for timeout");
				}
			}
		}

		/// <summary>
		/// Tracks CPU, Memory usage for the given server at a specified interval.
		/// Once we hit a high watermark (80%) await thread leave if CPU/Memory is above the higher caution mark,
		/// if CPU/Memory drops below lower caution mark, we scale up
		/// </summary>
		private class DynamicScaleMonitor : IScaleMonitor
		{
			/// <summary>
			/// Max Server memory % of use, ignored by scale monitor when we hit this value
			/// </summary>
			private const double MaxMemoryInPercent = 80;

			/// <summary>
			/// Max Server CPU % of use, ignored by scale monitor when we hit this value
			/// </summary>
			private const double MaxCPUInPercent = 80;

			/// <summary>
			/// How much below the server starts to allow more throughput.
			/// </summary>
			private const double Deadband = 3;

			/// <summary>
			/// Implementation for monitoring server statistics
			/// </summary>
			private readonly IANComputerInfo _computerInfo;

            /// <summary>
			/// Used to prevent more thread until CPU/memory usage is ok to proceed in ScaleUp mode
			/// </summary>
			private readonly SemaphoreSlim _semaphore;

			/// <summary>
			/// Triggers callbacks that let scale monitor monitor scale up/down automatically 
			/// </summary>
			private readonly Timer _timer;

			/// <summary>
			/// Set when we need to restrict the no. of threads that can be run.
			/// We have a threshold of 80 for MaxMemoryInPercent and MaxCPUInPercent
			/// If either of them even goes one point over, too many @Threads are spawned
			/// and our usage spikes, affecting the system performance.
			/// We hence will have to reduce slowly by 1 thread at a time, based on our need to do so.
			/// </summary>
			private volatile bool _needToScaleDown;

			private readonly string _name;

			/// <summary>
			/// Indicates that this thread pool cleanup reference is no longer valid
			/// </summary>
			private bool _isDisposed;

			/// <summary>
			/// lock for synchronization of scale up/down
			/// </summary>
			private readonly object _concurrencyLock = new object();

			/// <summary>
			/// Constructor for DynamicScaleMonitor
			/// </summary>
			/// <param name="setting"></param>
			public DynamicScaleMonitor(ANThreadPoolSetting setting)
			{
				if (setting.MaxConcurrency > setting.ConcurrencyLimit)
				{
					throw new ArgumentException("Invalid threadpool setting.");
				}

				_computerInfo = setting.ComputerInfo ?? new ANComputerInfo();
				_name = setting.Name;
				// The semaphore starts with MaxConcurrency slots and can grow up to
				// ConcurrencyLimit through ScaleUp releases, so its maximum count is the hard
				// ceiling.
				_semaphore = new SemaphoreSlim(setting.MaxConcurrency, setting.ConcurrencyLimit);
				// A due time of zero makes the first scale check run immediately. Checks run on
				// timer threads, while Enter runs on worker threads.
				_timer = new Timer(CheckAndScale, null, TimeSpan.Zero, setting.AutoScaleWaitTime);
				MinConcurrency = 1;
				MaxConcurrency = setting.MaxConcurrency;
				CurrentConcurrency = setting.MaxConcurrency;
			}

			/// <inheritdoc/>
			public int MinConcurrency { get; private set; }

			/// <inheritdoc/>
			public int MaxConcurrency { get; private set; }

			/// <inheritdoc/>
			public int CurrentConcurrency { get; private set; }

			/// <inheritdoc/>
			public void Enter()
			{
				// A scale-down takes one semaphore slot and keeps it; this permanently lowers the
				// number of threads that can pass Enter until ScaleUp releases the slot.
				CheckForScaleDown();
				_semaphore.Wait();
			}

			/// <inheritdoc/>
			public void Exit()
			{
				try
				{
					_semaphore.Release();
				}
				catch (Exception e)
					when (_isDisposed || e is ObjectDisposedException || e is SemaphoreFullException)
				{
					if (!_isDisposed)
					{
						_Logger.Error().Exception(e).Message("Error when releasing semaphore").Write();
					}
				}
			}

			/// <inheritdoc/>
			public void UpdateConcurrency(int updatedConcurrency)
			{
				_Logger.Debug($"Maximum allowed concurrency for {_name} has been updated [old:{MaxConcurrency} new:{updatedConcurrency}].");
				MaxConcurrency = updatedConcurrency;
				// note: ScaleUp and ScaleDown do care about this new updated Concurrency. They are also invoked on
				// a different thread though...
			}

			/// <inheritdoc/>
			public void Dispose()
			{
				if (!_isDisposed)
				{
					_isDisposed = true;
					_semaphore?.Dispose();
					_timer?.Dispose();
				}
			}

			/// <summary>
			///  We allow a deadband just below our high water marks for thread activation
			///  This eliminates oscillation below these marks
			/// </summary>
			/// <param name="memoryUsage">Percentage value of memory usage</param>
			/// <param name="cpuUsage">Ppercentage value of CPUusage</param>
			/// <returns></returns>
			private static bool IsInDeadband(double memoryUsage, double cpuUsage)
			{
				// Example: memory at 79% gives a delta of 1, inside the 3-point deadband. If CPU
				// is at 77% as well, no scale change is made.
				var memoryUsageDelta = MaxMemoryInPercent - memoryUsage;
				var cpuUsageDelta = MaxCPUInPercent - cpuUsage;

				// EG: CPU 78%, memory 79%
				if ((memoryUsageDelta > 0 && cpuUsageDelta > 0) &&
				memoryUsageDelta <= Deadband &&
				cpuUsageDelta <= Deadband)
				{
					return true;
				}
				return false;
			}

			/// <summary>
			/// Check the system statistics, then scale up or down as required
			/// </summary>
			/// <param name="stateInfo"></param>
			private void CheckAndScale(object stateInfo)
			{
				var currentMemoryUsage = _computerInfo.GetCurrentMemoryUsage();
				var currentCPUUsage = _computerInfo.GetCurrentCPUUsage();

				// -1 is the error value returned by ANComputerInfo, so a failed reading skips this
				// cycle instead of causing a scale-down.
				if (currentMemoryUsage < 0 || currentCPUUsage < 0)
				{
					_Logger.Trace($"Ignored scale check for {_name}. Unexpected machine statistics [CPU:{currentCPUUsage}% Memory:{currentMemoryUsage}].");
					return;
				}

				if (IsInDeadband(currentMemoryUsage, currentCPUUsage))
				{
					_Logger.Trace($"No scale change required for {_name}. [IsInDeadBand:{true} CPU:{currentCPUUsage}% Memory:{currentMemoryUsage}]");
				}
				else if (currentMemoryUsage < MaxMemoryInPercent && currentCPUUsage < MaxCPUInPercent)
				{
					_Logger.Trace($"{_name} eligible for scaling up. [IsInDeadBand:{false} CPU:{currentCPUUsage}% Memory:{currentMemoryUsage}]");
					ScaleUp();
				}
				else
				{
					_Logger.Trace($"{_name} eligible for scaling down. [IsInDeadBand:{false} CPU:{currentCPUUsage}% Memory:{currentMemoryUsage}]");
					// This only sets a flag; the actual reduction happens on the next worker's
					// Enter, one slot per call.
					_needToScaleDown = true;
				}
			}

			/// <summary>
			/// Scale up, if below the max current concurrency.
			/// </summary>
			private void ScaleUp()
			{
				lock (_concurrencyLock)
				{
					try
					{
						// Reset Flag, since we will not be able scale up based on the below condition
						_needToScaleDown = false;

						if (CurrentConcurrency < MaxConcurrency)
						{
							_Logger.Trace($"{_name} starting to scale up [CurrentConcurrency:{CurrentConcurrency} Max:{MaxConcurrency}].");
							++CurrentConcurrency;
							// Each scale-up adds exactly one slot, paired with the increment
							// above. The semaphore limit (ConcurrencyLimit) prevents it from
							// growing without bound.
							_semaphore.Release();
							_Logger.Debug($"{_name} has Scaled up [CurrentConcurrency:{CurrentConcurrency} Max:{MaxConcurrency}].");
						}
						else
						{
							_Logger.Trace($"Ignored scale up for {_name}. [CurrentConcurrency:{CurrentConcurrency} Max:{MaxConcurrency}]");
						}
					}
					catch (Exception e)
						when (_isDisposed || e is ObjectDisposedException || e is SemaphoreFullException)
					{
						if (!_isDisposed)
						{
							_Logger.Error().Exception(e).Message("Error while Scaling up").Write();
						}
					}
				}
			}

			/// <summary>
			/// Scale pool lower by a consumer if :
			///     1) Client has invoked scale down when we are above a certain server resource limit
			///     2) We have exceeded the maximum concurrency, when user specified new lower max concurrency due to constraints
			/// </summary>
			private void CheckForScaleDown()
			{
				lock (_concurrencyLock)
				{
					// The decrement and the slot-taking Wait happen while the lock is held, so
					// CurrentConcurrency matches the slots held back. The Wait can block the
					// calling worker while holding the lock.
					if ((_needToScaleDown && CurrentConcurrency > MinConcurrency)
						|| CurrentConcurrency > MaxConcurrency)
					{
						_Logger.Trace($"{_name} starting to scale down [NeedToScaleDown:{_needToScaleDown} CurrentConcurrency:{CurrentConcurrency} Max:{MaxConcurrency} Min:{MinConcurrency}].");
						--CurrentConcurrency;
						_needToScaleDown = false;
						_semaphore.Wait();
						_Logger.Debug($"{_name} has Scaled down [NeedToScaleDown:{_needToScaleDown} CurrentConcurrency:{CurrentConcurrency} Max:{MaxConcurrency} Min:{MinConcurrency}].");
					}
				}
			}
		}

		/// <summary>
		/// This just wraps the Semaphore allowing us to define the no. of threads that can be run at
		/// an instance
		/// </summary>
		private class FixedScaleMonitor : IScaleMonitor
		{
			public FixedScaleMonitor(ANThreadPoolSetting setting)
			{
				CurrentConcurrency = setting.MaxConcurrency;
			}

			/// <inheritdoc/>
			public int CurrentConcurrency { get; private set; }

			/// <inheritdoc/>
			public void Dispose()
			{
			}

			/// <inheritdoc/>
			public void Enter()
			{
			}

			/// <inheritdoc/>
			public void Exit()
			{
			}

			/// <inheritdoc/>
			public void UpdateConcurrency(int newConcurrency)
			{
				// No gate is applied here; this number only reports the value.
				CurrentConcurrency = newConcurrency;
			}
		}

		/// <summary>
		/// Used to limit the number of concurrent operations within a thread pool
		/// </summary>
		private interface IScaleMonitor : IDisposable
		{
			int CurrentConcurrency { get; }

			void Enter();

			void Exit();

			void UpdateConcurrency(int concurrency);
		}
	}
}
