using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace OSIsoft.AN.UI
{
/// <summary>
/// Provides several different dispatch methods which wrap the System.Windows.Threading.Dispatcher methods.
/// The availability of this wrapping class allows us to test for scenarios when the main dispatcher is not
/// available for us to run unit tests in.
/// </summary>
internal class ANDispatcher : IANDispatcher
{
	private Dispatcher _dispatcher;
	/// <summary>
	/// Queued operations are tracked so AbortQueuedOperations can cancel them; the list is locked
	/// because BeginInvoke may be called from several threads.
	/// </summary>
	private List<DispatcherOperation> _dispatcherOperations = new List<DispatcherOperation>();

	public ANDispatcher(Dispatcher dispatcher)
	{
		_dispatcher = dispatcher;
	}

	/// <summary>
	/// Executes the specified delegate synchronously on the thread the Dispatcher is associated with.
	/// </summary>
	/// <param name="method">The method.</param>
	/// <param name="priority">The priority.</param>
	public void Invoke(Action method, DispatcherPriority priority = DispatcherPriority.Background)
	{
		_dispatcher.Invoke(method, priority);
	}

	/// <summary>
	/// Executes the specified delegate asynchronously with the 
	/// specified priority on the thread the Dispatcher is associated with.
	/// </summary>
	/// <param name="method">The method.</param>
	/// <param name="priority">The priority.</param>
	/// <returns></returns>
	public Task BeginInvoke(Action method, DispatcherPriority priority = DispatcherPriority.Background)
	{
		DispatcherOperation operation = _dispatcher.BeginInvoke(method, priority);
		if (operation != null)
		{
			lock (_dispatcherOperations)
			{
				_dispatcherOperations.Add(operation);
			}
			return operation.Task;
		}
		// When the dispatcher returns no operation, an already completed task is returned so
		// callers can still await it.
		return Task.FromResult(0);
	}

	/// <summary>
	/// Aborts queued operations
	/// </summary>
	public void AbortQueuedOperations()
	{
		DispatcherOperation[] localCopy;

		lock (_dispatcherOperations)
		{
			// The list is copied and cleared under the lock so the aborts run outside it and new
			// operations queued meanwhile are kept.
			localCopy = _dispatcherOperations.ToArray();
			_dispatcherOperations.Clear();
		}

		foreach (var dispatcherOperation in localCopy)
		{
			// Only pending or executing operations are aborted; completed or already aborted ones
			// are left alone.
			if (dispatcherOperation.Status == DispatcherOperationStatus.Executing ||
				dispatcherOperation.Status == DispatcherOperationStatus.Pending)
			{
				dispatcherOperation.Abort();
			}
		}
	}
}
}
