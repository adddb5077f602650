using System;
using System.Collections.Generic;
using System.IO;

using MonoTouch.Foundation;
using SQLite;

using CCube.Core.Common.CoreContext;
using CCube.Core.Logger;

namespace CCube.Core.Database
{
	/// <summary>
	/// The app's SQLite databases: one file per <see cref="DatabaseMode"/> (Data and Console share Default's) in the app's documents folder
	/// (NSBundle.DocumentsPath: $GROCERY_HOME, else the Documents folder next to the app), made by the <see cref="IDBOriginator"/> given to <see cref="Initialise"/>.
	/// Lock <see cref="DBLocker"/>[mode] around the use of a connection.
	/// </summary>
	public static class DBManager
	{
		private static readonly Dictionary<DatabaseMode, SQLiteConnection> connections = new Dictionary<DatabaseMode, SQLiteConnection>();
		private static readonly Dictionary<DatabaseMode, object> dbLocker = CreateLockers();
		private static IDBOriginator originator;

		/// <summary>
		/// One lock object per database (modes that share a file share its lock).
		/// </summary>
		public static Dictionary<DatabaseMode, object> DBLocker
		{
			get { return dbLocker; }
		}

		/// <summary>
		/// The database that holds the grocery user data.
		/// </summary>
		public static DatabaseMode GroceryDatabase
		{
			get { return DatabaseMode.Default; }
		}

		/// <summary>
		/// Sets the originator that makes (or upgrades) each database file as it is opened; connections already open are closed, to be reopened through it.
		/// </summary>
		public static void Initialise(IDBOriginator dbOriginator)
		{
			lock (connections)
			{
				CloseAll();
				originator = dbOriginator;
			}
		}

		/// <summary>
		/// The open connection to a database, made on first use.
		/// </summary>
		public static SQLiteConnection DBConnection(DatabaseMode mode = DatabaseMode.Default)
		{
			mode = FileMode(mode);
			lock (connections)
			{
				SQLiteConnection connection;
				if (!connections.TryGetValue(mode, out connection))
				{
					connection = Open(mode);
					connections[mode] = connection;
				}
				return connection;
			}
		}

		/// <summary>
		/// Closes every open connection (the files stay).
		/// </summary>
		public static void CloseAll()
		{
			lock (connections)
			{
				foreach (SQLiteConnection connection in connections.Values)
				{
					connection.Close();
				}
				connections.Clear();
			}
		}

		private static SQLiteConnection Open(DatabaseMode mode)
		{
			string path = Path.Combine(NSBundle.DocumentsPath, "Grocery" + mode + ".db3");
			bool exists = File.Exists(path);

			SQLiteConnection connection = new SQLiteConnection(path);
			if (originator != null)
			{
				List<Type> entityTypes = new List<Type>();
				bool done = exists ? originator.Upgrade(connection, entityTypes) : originator.Create(connection, entityTypes);
				if (!done)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Error, LogLevels.Error, "DBManager: the originator could not make " + path);
				}
			}
			return connection;
		}

		/// <summary>
		/// The mode whose file a mode opens: Data and Console hold the grocery user data's tables (the search history is written
		/// through the one and read through the other), so they open the Default database.
		/// </summary>
		private static DatabaseMode FileMode(DatabaseMode mode)
		{
			return mode == DatabaseMode.Data || mode == DatabaseMode.Console ? DatabaseMode.Default : mode;
		}

		private static Dictionary<DatabaseMode, object> CreateLockers()
		{
			Dictionary<DatabaseMode, object> lockers = new Dictionary<DatabaseMode, object>();
			foreach (DatabaseMode mode in Enum.GetValues(typeof(DatabaseMode)))
			{
				lockers[mode] = FileMode(mode) == mode ? new object() : lockers[FileMode(mode)];
			}
			return lockers;
		}
	}
}
