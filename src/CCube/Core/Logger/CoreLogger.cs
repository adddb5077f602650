using System;

namespace CCube.Core.Logger
{
	/// <summary>
	/// Writes log messages to the console (standard error), only those of the types and at or above the level set by <see cref="Initialise"/>.
	/// Until then it is quiet.
	/// </summary>
	public class CoreLogger
	{
		private readonly object writeLock = new object();
		private LogTypes logTypes;
		private LogLevels? minimumLevel;

		/// <summary>
		/// Sets which messages are written: those of <paramref name="types"/> at or above <paramref name="level"/>.
		/// </summary>
		public void Initialise(LogTypes types, LogLevels level)
		{
			logTypes = types;
			minimumLevel = level;
		}

		public void LogMessage(LogTypes type, LogLevels level, string message)
		{
			if (minimumLevel.HasValue && level >= minimumLevel.Value && (type & logTypes) != 0)
			{
				Write(string.Format("{0} [{1}] {2}", level, type, message));
			}
		}

		/// <summary>
		/// Traces a step of the code (the lowest level).
		/// </summary>
		public void LogTrace(string message, string method = null, string file = null, int line = 0)
		{
			if (minimumLevel.HasValue && LogLevels.Trace >= minimumLevel.Value)
			{
				Write(method == null ? "Trace " + message
					: string.Format("Trace {0} ({1}{2})", message, method, file == null ? string.Empty : ", " + file + ":" + line));
			}
		}

		private void Write(string text)
		{
			lock (writeLock)
			{
				Console.Error.WriteLine(text);
			}
		}
	}
}
