/*
 * Wraps UI-thread dispatch: a synchronous Invoke and a Task-returning BeginInvoke at a given
 * DispatcherPriority, plus aborting queued operations.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace OSIsoft.AN.UI
{
    internal interface IANDispatcher
    {
        void Invoke(Action method, DispatcherPriority priority);

        Task BeginInvoke(Action method, DispatcherPriority priority);

        void AbortQueuedOperations();
    }
}
