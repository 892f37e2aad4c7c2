/*
 * Wraps a native I/O block so a server call can finish through a native callback and be awaited.
 * GetIOB builds the block, creates a not-yet-started completion task, keeps this object alive with
 * a GCHandle and registers AsyncCallback. The native side then calls AsyncCallback, which runs the
 * task, and the task calls the base Complete. Retries, and handles that never built a task,
 * complete on the caller thread instead. Dispose waits for the task before the handle is freed.
 */
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Net.UnsafeNativeMethods;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace OSIsoft.PI.Net
{
    internal class AsyncOperationHandle : OperationHandle
    {
        public AsyncOperationHandle(ClientChannel channel)
           : base(channel, PIObjectType.User, true)
        {
            // The delegate is held in a field so the collector keeps it while native code holds
            // its function pointer.
            _callback = AsyncCallback;
        }

        public AsyncOperationHandle(OperationStatistics statistics, TimeSpan timeout, Func<OperationHandle, PIException> errorHandler)
            : base(statistics, timeout, errorHandler)
        {
            _callback = AsyncCallback;
        }

        public AsyncOperationHandle(ClientChannel channel, TimeSpan timeout)
            : base(channel, timeout)
        {
            _callback = AsyncCallback;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void PIiobCallback(bool bypassed, int statusCode);

        public override IntPtr GetIOB()
        {
            // On a retry no new task, block or handle is created.
            if (IsRetry)
                return base.GetIOB();

            _completeTask = new Task(CompleteAsync);
            // The timeout is rounded to whole seconds, so 30.4 seconds becomes 30.
            _iob = PIiob.ConstructAsync(Convert.ToInt32(Timeout.TotalSeconds));
            _gcHandle = GCHandle.Alloc(this);
            PIiob.SetCallback(_iob, Marshal.GetFunctionPointerForDelegate(_callback));
            return _iob;
        }

        public override int Complete(int statusCode)
        {
            if (IsRetry)
            {
                ExecutionTrace.TraceAsyncOperationHandleCompleteRetriedRPC(ID);
                return base.Complete(statusCode);
            }

            // With a task present, the status is returned unchanged and base completion is left to
            // the task.
            if (_completeTask == null)
            {
                ExecutionTrace.TraceAsyncOperationHandleCompleteOnCallerThread(ID);
                return base.Complete(statusCode);
            }
            else
                return statusCode;
        }

        public bool IsAwaitable => _completeTask != null;

        public ConfiguredTaskAwaitable.ConfiguredTaskAwaiter GetAwaiter()
        {
            // This requires IsAwaitable, since the task is used directly; ConfigureAwait(false)
            // lets the continuation run without the captured context.
            var awaitable = _completeTask.ConfigureAwait(false).GetAwaiter();
            return awaitable;
        }

        private void CompleteAsync()
        {
            base.Complete(Status.Code);
        }

        private void AsyncCallback(bool bypassed, int statusCode)
        {
            if (bypassed)
            {
                // A bypassed call runs completion inline on the callback thread and keeps the
                // existing status.
                _completeTask.RunSynchronously();
                return;
            }
            // The status is stored before Start so CompleteAsync reads it.
            Status.Code = statusCode;
            _completeTask.Start();
        }

        private readonly PIiobCallback _callback;
        private GCHandle _gcHandle;
        private Task _completeTask;

        protected override void Dispose(bool disposing)
        {
            if (disposing && _completeTask != null)
            {
                // Waits up to twice the operation timeout for the callback to finish before
                // disposing the task; a 30 second timeout allows 60 seconds. A task still not
                // finished cannot be disposed and is left to the collector.
                var timeout = Timeout + Timeout;
                if (!_completeTask.Wait(timeout))
                    ExecutionTrace.TraceAssert("AsyncOperationHandle.Dispose", "AsyncOperationHandle is not completed in {0} seconds", timeout.TotalSeconds);
                else
                    _completeTask.Dispose();
                _completeTask = null;
            }
            base.Dispose(disposing);
            // Freed only after the wait for the task and after base.Dispose has destroyed the I/O
            // block, so a callback in time still finds this object.
            if (_gcHandle.IsAllocated)
                _gcHandle.Free();
        }
    }
}
