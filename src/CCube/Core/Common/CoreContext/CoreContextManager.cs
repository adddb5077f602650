using System;

using CCube.Core.Logger;

namespace CCube.Core.Common.CoreContext
{
	/// <summary>
	/// The framework's shared services: the log and the app bundle's files.
	/// </summary>
	public static class CoreContextManager
	{
		private static readonly CoreLogger logger = new CoreLogger();
		private static readonly FileManager fileManager = new FileManager();

		public static CoreLogger Logger
		{
			get { return logger; }
		}

		public static FileManager FileManager
		{
			get { return fileManager; }
		}
	}
}
