using System;
using System.Threading;
using System.Threading.Tasks;

using OSIsoft.AF;

namespace OSIsoft.AN.UI
{
	/// <summary>
	/// A class that gives us the common capability of a background thread doing work, while a foreground thread watches for results.
	/// After checking the cookie against a local variable, the foreground thread can take action with the results that are processed
	/// in the background. Cookie checking should be performed to avoid unwanted updates that are out of date.
	/// </summary>
	/// <typeparam name="T">The type of objects that will be processed in the background</typeparam>
	internal class ANAsyncWorker<T> : IANAsyncWorker<T>
	{
		/// <summary>
		/// Raised on the worker thread before the result is stored, so handlers here must not touch
		/// UI objects.
		/// </summary>
		public event EventHandler<WorkCompleteEventArgs<T>> WorkCompletedBackground;

		/// <summary>
		/// Raised on the scheduler captured when the work was queued, which is the UI thread if one
		/// had a synchronization context.
		/// </summary>
		public event EventHandler<WorkCompleteEventArgs<T>> WorkCompletedForeground;

		/// <summary>
		/// Sets up work to be done on a thread
		/// </summary>
		public int SetNextWorkToProcessAsync(Func<T> nextWorkToProcess)
		{
			// Increment the cookie and begin the new work
			var cookie = ++_lastCookie;
			// Each call gets a fresh cookie; the first call returns 0 because the counter starts
			// at -1.
			var workItem = new WorkItem(cookie);

			// Overwritten by every newer call, so a handler whose event cookie differs from this
			// value is looking at stale work.
			CurrentlyInWorkCookie = workItem.Cookie;

			Task.Factory.StartNew((state) =>
			{
				var wi = (WorkItem)state;
				try
				{
					// First, get the data on a thread other than the UI thread.
					T workResult = nextWorkToProcess();

					// A throw from a background handler skips Complete, so the foreground event is
					// never raised for this cookie.
					RaiseEvent(WorkCompletedBackground, workResult, wi.Cookie);

					wi.Complete(workResult);
				}
				catch (Exception e)
				{
					ANTrace.TraceDetail(e, "ANAsyncWorker error on cookie {0}", wi.Cookie);
				}
			}, workItem).ContinueWith((t) =>
			{
				// The continuation runs even when the work threw; Completed stays false in that
				// case and nothing is raised.
				var wi = (WorkItem)t.AsyncState;
				try
				{
					// If we are still having this thread do work for us...
				if (wi.Completed)
				{
						RaiseEvent(WorkCompletedForeground, wi.Result, wi.Cookie);
					}
				}
				catch (Exception ex)
				{
					ANTrace.TraceDetail(ex, "ANAsyncWorker error on cookie {0}", wi.Cookie);
				}
			}, TaskScheduler);

			return workItem.Cookie;
		}

		public int CurrentlyInWorkCookie { get; private set; }


		private void RaiseEvent(EventHandler<WorkCompleteEventArgs<T>> handler, T result, int cookie)
		{
			if (handler != null)
			{
				handler(this, new WorkCompleteEventArgs<T>(result, cookie));
			}
		}

		private static TaskScheduler TaskScheduler
		{
			get
			{
			// Read when SetNextWorkToProcessAsync runs, so the foreground event lands on the
			// caller's context, or the thread pool when there is none.
			return SynchronizationContext.Current != null
			? TaskScheduler.FromCurrentSynchronizationContext()
			: TaskScheduler.Default;
			}
		}

		/// <summary>
		/// Incremented without locking, so cookies are only unique when SetNextWorkToProcessAsync
		/// is called from one thread.
		/// </summary>
		private int _lastCookie = -1;

		private class WorkItem
		{
			public WorkItem(int cookie)
			{
				Cookie = cookie;
			}

			public int Cookie { get; private set; }

			public T Result { get; private set; }

			public bool Completed { get; private set; }


			public void Complete(T result)
			{
				Result = result;
				Completed = true;
			}
		}
	}

	internal class WorkCompleteEventArgs<T> : EventArgs
	{
		internal WorkCompleteEventArgs(T completedWork, int cookie)
		{
			CompletedWork = completedWork;
			Cookie = cookie;
		}

		public T CompletedWork { get; private set; }

		public int Cookie { get; private set; }
	}
}
