/*
 * Keeps one shared, already completed task for callers that need one.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace OSIsoft.PINotifications.UI
{
    internal static class TaskDone
    {
        /// <summary>
        /// FromResult makes a task that is complete from the start, with a null result.
        /// </summary>
        public static readonly Task Task = Task.FromResult<object>(null);
    }

}
