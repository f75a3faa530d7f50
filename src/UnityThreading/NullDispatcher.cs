/*
 * Runs each added task at once on the caller's thread through DoInternal, with no queue and no
 * access check; Null is a shared instance.
 */
namespace UnityThreading
{
	using System;

	/// <summary>
	/// A distpatcher which can simply discard Tasks.
	/// </summary>
	public class NullDispatcher : DispatcherBase
	{
		#region Single Null Dispatcher

		public static NullDispatcher Null = new NullDispatcher();

		#endregion

		#region Constructor

		public NullDispatcher()
		{
		}

		#endregion

		#region Methods

		protected override void CheckAccessLimitation()
		{
		}

		internal override void AddTask(Task task)
		{
			task.DoInternal();
		}

		#endregion
	}
}
