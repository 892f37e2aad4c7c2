using System;
using System.Threading;

namespace OSIsoft.AN
{
    internal static class SynchronizationContextExtensions
    {
        /// <summary>
        /// <see cref="SynchronizationContext.Post(SendOrPostCallback, object)"/>s a delegate to the synchronization context,
        /// but swallows any exceptions if the synchronization context is no longer available.
        /// </summary>
        /// <param name="syncContext">Synchronization context to post to.</param>
        /// <param name="action">Delegate to invoke on the synchronization context.</param>
        public static bool SafePost(this SynchronizationContext syncContext, Action action)
        {
            try
            {
                // Exceptions thrown by the action itself are not caught here; they surface on the
                // context's thread.
                syncContext.Post(state =>
                {
                    action();
                }, null);

                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
    }
}
