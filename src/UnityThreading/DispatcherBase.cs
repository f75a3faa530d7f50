// Dispatchers: where tasks are sent to run, and the shared worker-thread distributor.
namespace UnityThreading
{
    using System;
    using System.Threading;

    /// <summary>
    /// Subclasses decide where a task runs through AddTask. Both Dispatch overloads wrap the work,
    /// hand it over and return the task, so the caller can wait on it or read its Result.
    /// </summary>
    public abstract class DispatcherBase
    {
        protected abstract void CheckAccessLimitation();

        internal abstract void AddTask(Task task);

        public Task Dispatch(Action action)
        {
            var task = Task.Create(action);
            AddTask(task);
            return task;
        }

        public Task<T> Dispatch<T>(Func<T> function)
        {
            var task = new Task<T>(function);
            AddTask(task);
            return task;
        }
    }

    // Runs each dispatched task on a thread-pool worker.
    public class TaskDistributor : DispatcherBase
    {
        /// <summary>
        /// Has no check, so tasks may be dispatched from any thread.
        /// </summary>
        protected override void CheckAccessLimitation()
        {
        }

        internal override void AddTask(Task task)
        {
            CheckAccessLimitation();
            // Each task goes to its own pool work item, so tasks dispatched together may run in
            // any order or at the same time.
            ThreadPool.QueueUserWorkItem(_ => task.DoInternal());
        }
    }

    public static class UnityThreadHelper
    {
        private static readonly TaskDistributor taskDistributor = new TaskDistributor();

        public static TaskDistributor TaskDistributor
        {
            get { return taskDistributor; }
        }
    }
}
