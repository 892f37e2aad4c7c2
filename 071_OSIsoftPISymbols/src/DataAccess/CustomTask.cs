/*
 * Holds the work and UI-thread completion callbacks for a task on a T argument; WaitForUI starts
 * true.
 */
namespace OSIsoft.PISymbols.DataAccess
{
    public abstract class CustomTask<T> where T : class
	{
        internal bool WaitForUI { get; set; }

        internal System.Action<T> ExecuteDoWork;
        internal System.Action<T> ExecuteRunWorkerCompletedUIThread;

        protected CustomTask()
		{
            this.WaitForUI = true;
		}
	}
}
