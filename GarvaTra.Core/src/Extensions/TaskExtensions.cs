using System.Threading.Tasks;

namespace GarvaTra.Core.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Marks a task as started on purpose without awaiting it; its exceptions are not observed.
        /// </summary>
        public static void Forget(this Task task)
        {
            // no-op, just to prevent warnings
        }
    }
}
