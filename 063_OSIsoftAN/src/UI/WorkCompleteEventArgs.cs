using System;
using System.Linq;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Provides data for the WorkComplete event of the WorkManager class.
    /// </summary>
    /// <typeparam name="T">Completed work type.</typeparam>
    internal class WorkCompleteEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the WorkCompleteEventArgs class.
        /// </summary>
        /// <param name="completedWork">Completed work.</param>
        /// <param name="cookie">Cookie from StartWork() to identify completing work.</param>
        internal WorkCompleteEventArgs(T completedWork, int cookie)
        {
            // The cookie is the value returned by StartWork(). Handlers compare it to tell which
            // of several pending work items finished.
            this.CompletedWork = completedWork;
            // Both properties have private setters, so the values stay fixed after construction.
            this.Cookie = cookie;
        }

        /// <summary>
        /// Completed work reference.
        /// </summary>
        public T CompletedWork { get; private set; }

        /// <summary>
        /// Cookie to identify completing work.
        /// </summary>
        public int Cookie { get; private set; }
    }
}
