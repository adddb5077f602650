using System;

namespace CCube.Core.Database
{
	/// <summary>
	/// Which of the app's databases to use; each is its own SQLite file.
	/// </summary>
	public enum DatabaseMode
	{
		Default,
		MAIN,
		COMMON,
		Data,
		SQLite,
		Console
	}
}
