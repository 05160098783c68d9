using System.Threading.Tasks;

namespace Views
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Marks a task as deliberately not awaited: the caller goes on at once and the task runs
        /// to its end on its own.
        /// </summary>
        public static void Forget(this Task task)
        {
        }
    }
}
