using System;
using System.Collections.Generic;
using CCube.Core.Database;
using SQLite;
using Grocery.Common;
using CCube.Core.Common.CoreContext;
using CCube.Core.Connector.Commands.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// CALNOTOR database originator.
	/// </summary>
	public class IGHSDBOriginator : IDBOriginator
	{
		private const string CreateMethodName = "IGHSDBOriginator::Create";
		private const string UpgradeMethodName = "IGHSDBOriginator::Upgrade";
		private const string DeleteAllDataMethodName = "IGHSDBOriginator::DeleteAllData";

		/// <summary>
		/// Initializes a new instance of the <see cref="Grocery.Common.IGHSDBOriginator"/> class.
		/// </summary>
		public IGHSDBOriginator()
		{
		}
		
		/// <summary>
		/// Create the specified connection and entityTypeList.
		/// </summary>
		/// <param name="connection">Connection.</param>
		/// <param name="entityTypeList">Entity type list.</param>
		public bool Create(SQLiteConnection connection, IEnumerable<Type> entityTypeList)
		{
			// Every table is created through CreateTable, which sqlite-net skips when the table
			// exists and extends with newly added columns. That makes this method safe to run
			// again from Upgrade. The entity type list is not read here.
			CoreContextManager.Logger.LogTrace("Begin --- " + CreateMethodName);

			// create the version data table
			connection.CreateTable<GroceryVersionData>();

			// table to store grocery data like recipes, lists of recipes
			connection.CreateTable<GroceryData>();
			
			// table to store grocery user parameters
			connection.CreateTable<GroceryUser>();

			// table to store the history of the user searches
			connection.CreateTable<SearchHistoryItem>();
			
			// table to store the image cache
			connection.CreateTable<ImageCacheData>();

			// table to store the Buy list image cache
			connection.CreateTable<BuyListImageCache>();

			// table to store the langauge cache
			connection.CreateTable<LanguageData>();

			// table to store app rating data
			connection.CreateTable<AppRatingData>();

			// table to store app status data
			connection.CreateTable<AppStatusDataEntity>();

			// table to store the signed in customer's session tokens
			connection.CreateTable<TokenEntity>();

			CoreContextManager.Logger.LogTrace("End --- " + CreateMethodName);

			return true;
		}
		
		/// <summary>
		/// Upgrade the specified connection and entityTypeList.
		/// </summary>
		/// <param name="connection">Connection.</param>
		/// <param name="entityTypeList">Entity type list.</param>
		public bool Upgrade(SQLiteConnection connection, IEnumerable<Type> entityTypeList)
		{
			CoreContextManager.Logger.LogTrace("Begin --- " + UpgradeMethodName);

			// Upgrading relies on Create being repeatable: new tables and columns are added and
			// existing rows are kept.
			Create(connection, entityTypeList);
		
			CoreContextManager.Logger.LogTrace("End --- " + UpgradeMethodName);
			return true;
		}

		/// <summary>
		/// Delete all data.
		/// </summary>
		/// <param name="connection">Connection.</param>
		/// <param name="entityTypeList">Entity type list.</param>
		public bool DeleteAllData(SQLiteConnection connection, IEnumerable<Type> entityTypeList)
		{
			CoreContextManager.Logger.LogTrace("Begin --- " + DeleteAllDataMethodName);

			CoreContextManager.Logger.LogTrace("End --- " + DeleteAllDataMethodName);
			return true;
		}
	}
}
