/*
 * Stores one row per buy list in the common SQLite database, holding its image URL, name,
 * description and update-check timestamps. BuyListCacheManager reads and writes these rows under
 * the common database lock. It maps a null or empty buy list id to "1", so all such lists share a
 * single row. An update first looks up the existing row, then updates it or inserts a new one.
 */
using System;
using CCube.Core;
using CCube.Core.Database;
using System.Linq.Expressions;
using System.Linq;
using SQLite;

namespace Grocery.Common
{
	public class BuyListImageCache
	{
		public BuyListImageCache ()
		{
		}

		/// <summary>
		/// SQLite assigns Id on insert. Update matches rows by this key, so an object saved for an
		/// existing BuyListId must carry that row's Id.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }

		public string BuyListId { get; set; }

		public string ImageUrl { get; set; }

		public DateTime ImageLastModifiedDate { get; set;}

		public DateTime LastUpdateCheckDate { get; set; }

		public DateTime LastBuyListUpdateCheckDate {get; set;}

		public string BuylistName {get;set;}

		public string BuylistDescription {get;set;}

		public bool NewImageDownloaded { get; set; }
	}

	public class BuyListCacheManager
	{
		public BuyListCacheManager ()
		{
		}

		public static BuyListImageCache BuyListCacheForBuyListId(string buyListId)
		{
			lock (DBManager.DBLocker [DatabaseMode.COMMON])
			{
				if (string.IsNullOrEmpty(buyListId))
				{
					buyListId = "1";
				}
				return DBManager.DBConnection (DatabaseMode.COMMON).
					Table<BuyListImageCache>().Where (i => i.BuyListId == buyListId).FirstOrDefault();
			}
		}

		public static void UpdateBuyListCache (BuyListImageCache buyListImagecache)
		{
			lock (DBManager.DBLocker [DatabaseMode.COMMON])
			{
				if (string.IsNullOrEmpty(buyListImagecache.BuyListId))
				{
					buyListImagecache.BuyListId = "1";
				}
				// The lookup takes the same lock again. A C# lock can be re-entered on the same
				// thread, so this nested call does not deadlock.
				BuyListImageCache existingBuyListCache = BuyListCacheForBuyListId(buyListImagecache.BuyListId);
				if(existingBuyListCache != null)
				{
					DBManager.DBConnection (DatabaseMode.COMMON).Update (buyListImagecache);
				}
				else
				{
					DBManager.DBConnection (DatabaseMode.COMMON).Insert (buyListImagecache);
				}
			}
		}
	}
}
