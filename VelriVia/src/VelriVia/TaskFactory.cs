using System.Security.Permissions;
using System.Web;
using Utilities;

namespace VelriVia
{
    /// <summary>
    /// Provides methods for creating a task manager.
    /// </summary>
    public static class TaskFactory
    {
        /// <summary>
        /// Creates a instance of ITaskManager for underlying platform.
        /// </summary>
        /// <returns>An ITaskManager.</returns>
        public static ITaskManager CreateTaskManager()
        {
            // Always returns a new TaskManager; callers get no shared instance, and each call
            // creates a separate manager.
            return new TaskManager();
        }
    }
}
