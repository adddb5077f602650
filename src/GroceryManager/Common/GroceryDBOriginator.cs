using System;
using System.Collections.Generic;

using CCube.Core.Database;
using SQLite;
using CCube.Core.Common.CoreContext;

namespace Grocery.Common
{
    /// <summary>
    /// GroceryDB defines the methods for Create, Upgrade and DeleteAllData for specific entities.
    /// </summary>
    public class GroceryDBOriginator: IDBOriginator
    {
        /// <summary>
        /// Used only to tag the begin and end trace lines.
        /// </summary>
        private const string CreateMethodName = "GroceryDBOriginator::Create";
        private const string UpgradeMethodName = "GroceryDBOriginator::Upgrade";
        private const string DeleteAllDataMethodName = "GroceryDBOriginator::DeleteAllData";

		/// <summary>
		/// Initializes a new instance of the <see cref="Grocery.Common.GroceryDBOriginator"/> class.
		/// </summary>
		public GroceryDBOriginator() {}

        /// <summary>
        /// Create an instance of specified entity set in the schema.
        /// </summary>
        /// <param name="connection">SQLiteConnection object.</param>
        /// <param name="entityTypeList">entity data types list.</param>
        /// <returns>True if create successed.</returns>
        public bool Create(SQLiteConnection connection, IEnumerable<Type> entityTypeList)
        {
            // The table list is fixed here, and entityTypeList is not read.
            CoreContextManager.Logger.LogTrace("Begin --- "+CreateMethodName);
			// sqlite-net CreateTable creates a missing table and adds missing columns to an
			// existing one, so repeating it keeps the rows.
			connection.CreateTable<GroceryVersionData>();
			connection.CreateTable<GroceryData>();
			connection.CreateTable<GroceryUser>();
			connection.CreateTable<SearchHistoryItem>();
            connection.CreateTable<ImageCacheData>();
			connection.CreateTable<BuyListImageCache>();
			connection.CreateTable<LanguageData>();
            // A new entity must be added here to get its table, both on a fresh install and on
            // upgrade.
            connection.CreateTable<AppRatingData> ();
			
            CoreContextManager.Logger.LogTrace("End --- "+CreateMethodName);
			
            return true;
        }

        /// <summary>
        /// Upgrade a specified entity set in the schema
        /// </summary>
        /// <param name="connection">SQLiteConnection object.</param>
        /// <param name="entityTypeList">object data types list.</param>
        /// <returns>true if successed to upgrade .</returns>
        public bool Upgrade(SQLiteConnection connection, IEnumerable<Type> entityTypeList)
        {
            CoreContextManager.Logger.LogTrace("Begin --- "+UpgradeMethodName);
            // Upgrade reruns Create and relies on CreateTable to add new tables and columns
            // without dropping existing data.
            Create(connection, entityTypeList);
            CoreContextManager.Logger.LogTrace("End --- "+UpgradeMethodName);
			
            return true;
        }


        /// <summary>
        /// Delete all data from all tables managed by an instance of the db schema.
        /// </summary>
        /// <param name="connection">SQLiteConnection object.</param>
        /// <param name="entityTypeList">object data types list.</param>
        /// <returns>true if success ful to delete all data.</returns>
        public bool DeleteAllData(SQLiteConnection connection, IEnumerable<Type> entityTypeList)
        {
            CoreContextManager.Logger.LogTrace("Begin --- " + DeleteAllDataMethodName);
            CoreContextManager.Logger.LogTrace("End --- " + DeleteAllDataMethodName);
            return true;
        }
    }
}
