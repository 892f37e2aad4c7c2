using System.Threading.Tasks;
using System.Windows.Threading;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Waiting on the UI thread without blocking its dispatcher.
    /// </summary>
    internal static class DispatcherHelper
    {
        /// <summary>
        /// Keeps the dispatcher running (so continuations posted to it can run) until the task has finished.
        /// </summary>
        public static void Wait(Task task)
        {
            var frame = new DispatcherFrame();
            task.ContinueWith(_ => frame.Continue = false, TaskScheduler.Default);
            Dispatcher.PushFrame(frame);
        }
    }
}
