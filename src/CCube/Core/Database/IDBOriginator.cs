using System;
using System.Collections.Generic;

using SQLite;

namespace CCube.Core.Database
{
	/// <summary>
	/// Creates the app's tables in a new database file, and brings an existing file up to date.
	/// </summary>
	public interface IDBOriginator
	{
		bool Create(SQLiteConnection connection, IEnumerable<Type> entityTypeList);

		bool Upgrade(SQLiteConnection connection, IEnumerable<Type> entityTypeList);

		bool DeleteAllData(SQLiteConnection connection, IEnumerable<Type> entityTypeList);
	}
}
