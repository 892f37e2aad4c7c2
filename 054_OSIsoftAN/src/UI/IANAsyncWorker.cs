/*
 * Runs work of type T identified by int cookies and reports completion through separate background
 * and foreground events.
 */
using System;

namespace OSIsoft.AN.UI
{
    internal interface IANAsyncWorker<T>
    {
        event EventHandler<WorkCompleteEventArgs<T>> WorkCompletedBackground;

        event EventHandler<WorkCompleteEventArgs<T>> WorkCompletedForeground;

        int CurrentlyInWorkCookie { get; }

        int SetNextWorkToProcessAsync(Func<T> nextWorkToProcess);
    }
}
