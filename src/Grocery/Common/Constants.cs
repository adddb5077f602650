using System;
using System.Threading;

namespace Grocery.Common
{
	/// <summary>
	/// What the grocery controllers need to know of the program they run in.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// Whether the program has no main loop to run continuations on (a console or test run):
		/// background work then continues on the thread pool instead of the current synchronization context.
		/// </summary>
		public static bool IsConsoleApp
		{
			get
			{
				return SynchronizationContext.Current == null;
			}
		}
	}
}
