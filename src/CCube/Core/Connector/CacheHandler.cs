using System;
using System.Collections.Generic;

using SQLite;

using CCube.Core.Database;

namespace CCube.Core.Connector
{
	/// <summary>
	/// A typed cache of single entities, one per type. A type that is a table of the grocery database
	/// (made by the app's IDBOriginator, e.g. LanguageData, AppStatusDataEntity) is kept in that table and outlives a restart;
	/// any other type is kept in memory.
	/// </summary>
	public class CacheHandler
	{
		private static readonly Dictionary<DatabaseMode, CacheHandler> instances = new Dictionary<DatabaseMode, CacheHandler>();

		private readonly Dictionary<Type, object> memoryCache = new Dictionary<Type, object>();
		private readonly DatabaseMode mode;

		private CacheHandler(DatabaseMode mode)
		{
			this.mode = mode;
		}

		/// <summary>
		/// The cache kept in the grocery database.
		/// </summary>
		public static CacheHandler Instance()
		{
			return Instance(DBManager.GroceryDatabase);
		}

		/// <summary>
		/// The cache kept in the given database.
		/// </summary>
		public static CacheHandler Instance(DatabaseMode mode)
		{
			lock (instances)
			{
				CacheHandler handler;
				if (!instances.TryGetValue(mode, out handler))
				{
					handler = new CacheHandler(mode);
					instances[mode] = handler;
				}
				return handler;
			}
		}

		/// <summary>
		/// The cached entity of type T; default when there is none.
		/// </summary>
		public T GetCachedData<T>()
		{
			lock (DBManager.DBLocker[mode])
			{
				SQLiteConnection connection = DBManager.DBConnection(mode);
				TableMapping mapping = TableFor(connection, typeof(T));
				if (mapping != null)
				{
					List<object> rows = connection.Query(mapping, "SELECT * FROM \"" + mapping.TableName + "\" LIMIT 1");
					return rows.Count > 0 ? (T)rows[0] : default(T);
				}
			}

			lock (memoryCache)
			{
				object value;
				return memoryCache.TryGetValue(typeof(T), out value) ? (T)value : default(T);
			}
		}

		/// <summary>
		/// Replaces the cached entity of type T (null removes it).
		/// </summary>
		public void SetCachedData<T>(T data)
		{
			lock (DBManager.DBLocker[mode])
			{
				SQLiteConnection connection = DBManager.DBConnection(mode);
				TableMapping mapping = TableFor(connection, typeof(T));
				if (mapping != null)
				{
					connection.RunInTransaction(() =>
					{
						connection.DeleteAll(mapping);
						if (data != null)
						{
							connection.Insert(data, typeof(T));
						}
					});
					return;
				}
			}

			lock (memoryCache)
			{
				if (data == null)
				{
					memoryCache.Remove(typeof(T));
				}
				else
				{
					memoryCache[typeof(T)] = data;
				}
			}
		}

		/// <summary>
		/// Removes the cached entity of type T.
		/// </summary>
		public void ClearCachedData<T>()
		{
			SetCachedData<T>(default(T));
		}

		/// <summary>
		/// The table mapping of a type whose table exists in the database; null otherwise.
		/// </summary>
		private static TableMapping TableFor(SQLiteConnection connection, Type type)
		{
			if (!type.IsClass || type.GetConstructor(Type.EmptyTypes) == null)
			{
				return null;
			}
			try
			{
				TableMapping mapping = connection.GetMapping(type);
				return connection.GetTableInfo(mapping.TableName).Count > 0 ? mapping : null;
			}
			catch (NotSupportedException)
			{
				return null;
			}
		}
	}
}
