/*
 * Sets the assembly metadata and adds an extension that schedules a task continuation on the
 * caller's synchronization context, so UI code can run after background work finishes.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

[assembly: AssemblyTitle ("OSIsoft.PINotifications.UI")]

[assembly: AssemblyDescription ("")]

[assembly: AssemblyCompany ("Example Company")]

[assembly: AssemblyProduct ("PI Notifications Service")]

[assembly: AssemblyCopyright ("Copyright ©  2024 Example Company")]

[assembly: AssemblyTrademark ("")]

[assembly: CLSCompliant (true)]

[assembly: ComVisible(false)]
// ComVisible(false) makes the component not visible to COM components unless explicitly specified in the code.


//The assembly version has the format "{Major}.{Minor}.{Build}.{Revision}".

[assembly: AssemblyVersion("1.0.0.0")]

namespace OSIsoft.PINotifications.UI
{
    static class TaskExtensions
    {
        public static System.Threading.Tasks.Task ContinueWithOnUI(this System.Threading.Tasks.Task task, Action<System.Threading.Tasks.Task> continuation)
        {
            // FromCurrentSynchronizationContext throws when there is no context, so in that case
            // the continuation falls back to the current scheduler. The context is captured when
            // this method is called, so it must be called from the UI thread for the continuation
            // to run there.
            var taskScheduler = SynchronizationContext.Current == null ? System.Threading.Tasks.TaskScheduler.Current : System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
            return task.ContinueWith(continuation, taskScheduler);
        }
    }
}
