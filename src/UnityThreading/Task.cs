// A unit of work that a dispatcher runs once, and that other threads can wait for.
namespace UnityThreading
{
    using System;
    using System.Threading;

    public class Task
    {
        private readonly Action action;
        private readonly ManualResetEventSlim completed = new ManualResetEventSlim(false);
        private int started;

        protected Task()
        {
        }

        public Task(Action action)
        {
            this.action = action;
        }

        public static Task Create(Action action)
        {
            return new Task(action);
        }

        public bool IsCompleted
        {
            get { return completed.IsSet; }
        }

        // Blocks until the task has run; a task never dispatched is never done.
        public void Wait()
        {
            completed.Wait();
        }

        protected virtual void Do()
        {
            action();
        }

        // Runs the work the first time only; an exception is logged.
        internal void DoInternal()
        {
            if (Interlocked.Exchange(ref started, 1) != 0)
            {
                return;
            }
            try
            {
                Do();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Task failed: " + e);
            }
            finally
            {
                completed.Set();
            }
        }
    }

    public class Task<T> : Task
    {
        private readonly Func<T> function;
        private T result;

        public Task(Func<T> function)
        {
            this.function = function;
        }

        // Waits for the task to finish first.
        public T Result
        {
            get
            {
                Wait();
                return result;
            }
        }

        protected override void Do()
        {
            result = function();
        }
    }
}
