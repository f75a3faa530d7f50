namespace UnityThreading
{
	/// <summary>
	/// A thread safe channel which object-types can be sent over. Channels can be used for
	/// communication two-way communication, if both participants know the channel and have reference to it.
	/// </summary>
	public class Channel : Channel<object>
	{
		#region Constructor

		/// <summary>
		/// Lets callers use an object channel without naming the type argument.
		/// </summary>
		public Channel()
		{
		}

		#endregion
	}
}
