/*
 * Takes work to run asynchronously and reports completion through background and foreground
 * events, tracking the work in progress by an integer cookie.
 */
using System;
using System.Windows;
using System.Windows.Automation.Provider;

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
