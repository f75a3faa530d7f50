namespace UnityThreading
{
	using System;

	/// <summary>
	/// Extension helpers that wrap a delegate as a Task, either dispatched right away or left for
	/// the caller to run.
	/// </summary>
	public static class ActionExtension
	{
		/// <summary>
		/// Executes the delegate on the UnityThreadHelper.TaskDistributor
		/// </summary>
		public static Task RunAsync(this System.Action that)
		{
			// With no target given, the work goes to the shared UnityThreadHelper.TaskDistributor.
			return RunAsync(that, UnityThreadHelper.TaskDistributor);
		}

		/// <summary>
		/// Executes the delegate on the specified TaskDistributor
		/// </summary>
		/// <param name="that">The action you want to execute</param>
		/// <param name="target">The task distributor the delegate should be executed on</param>
		public static Task RunAsync(this System.Action that, TaskDistributor target)
		{
			return target.Dispatch(that);
		}

		/// <summary>
		/// Creates a task but doesn't execute it.
		/// </summary>
		public static Task AsTask(this System.Action that)
		{
			// Nothing is dispatched here; the caller decides where the task runs.
			return Task.Create(that);
		}

		/// <summary>
		/// Executes the delegate on the UnityThreadHelper.TaskDistributor
		/// </summary>
		public static Task<T> RunAsync<T>(this System.Func<T> that)
		{
			return RunAsync<T>(that, UnityThreadHelper.TaskDistributor);
		}

		/// <summary>
		/// Executes the delegate on the specified TaskDistributor
		/// </summary>
		/// <param name="that">The action you want to execute</param>
		/// <param name="target">The task distributor the delegate should be executed on</param>
		public static Task<T> RunAsync<T>(this System.Func<T> that, TaskDistributor target)
		{
			return target.Dispatch<T>(that);
		}

		/// <summary>
		/// Creates a task but doesn't execute it.
		/// </summary>
		public static Task<T> AsTask<T>(this System.Func<T> that)
		{
			return new Task<T>(that);
		}
	}
}
