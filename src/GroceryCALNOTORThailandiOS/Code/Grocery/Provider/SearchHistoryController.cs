/*
 * Keeps a per-user search history in a SQLite table and caches the current user's most frequent
 * terms in memory for display. Adding a term updates or inserts a row under the shared console
 * database lock, then triggers a background reload. Each reload or clear swaps in a new cached
 * list and raises SearchHistoryItemsUpdated on the UI context, or on the default scheduler in a
 * console app. Initialise must run first so that sign-in and sign-out also reload the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CCube.Core.Common;
using CCube.Core.Database;
using CCube.Core.Logger;
using SQLite;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CCube.Core.Common.CoreContext;

namespace Grocery.Common
{
	/// <summary>
	/// SearchHistoryItem encapsulates the fields required for a User's search history.
	/// </summary>
	public class SearchHistoryItem
	{
		/// <summary>
		/// Assigned by SQLite on insert.
		/// </summary>
		[PrimaryKeyAttribute, AutoIncrementAttribute]
		public int Id { get; set; }
		public string UserId { get; set; }
		public string SearchTerm { get; set; }
		/// <summary>
		/// Counts the searches for this term by this user and ranks the cached results.
		/// </summary>
		public int Frequency { get; set; }
		public DateTime LastSearch { get; set; }
	}

	public class SearchHistoryController : ISearchHistoryController
	{
		/// <summary>
		/// Caps how many items a reload keeps, five by default.
		/// </summary>
		private int resultMaximum;
		/// <summary>
		/// Caps the row count across all users, 1000 by default.
		/// </summary>
		private int databaseMaximum;

		/// <summary>
		/// Replaced, not mutated, on each reload, so a sequence already returned keeps its old
		/// contents.
		/// </summary>
		private List<SearchHistoryItem> searchHistoryItems = new List<SearchHistoryItem>();

		public SearchHistoryController (int searchHistoryResultMaximum = 5, int searchHistoryDatabaseMaximum = 1000)
		{
			this.resultMaximum = searchHistoryResultMaximum;
			this.databaseMaximum = searchHistoryDatabaseMaximum;
		}
			
		public event SearchHistoryUpdated SearchHistoryItemsUpdated;

		/// <summary>
		/// Picks one row from all users' rows, by the orderings below, and deletes it. It takes no
		/// lock of its own and relies on the caller's lock.
		/// </summary>
		private static void RemoveLowestSearchHistoryItem()
		{
			var item = DBManager.DBConnection().Table<SearchHistoryItem>().Select((i) => i)
						.OrderBy((t) => t.Frequency)
						.OrderBy((t) => t.LastSearch)
						.FirstOrDefault();

			if(item != null)
			{
				DBManager.DBConnection().Delete(item);
			}
		}

		private void OnSearchHistoryItemsUpdated()
		{
			// An exception from a handler is logged, not rethrown, and any handlers after it in
			// the delegate list do not run.
			if (SearchHistoryItemsUpdated != null)
			{
				try
				{
					SearchHistoryItemsUpdated();
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Console, LogLevels.Error, 
						string.Format("*** Exception in SearchManager SearchHistoryItemsUpdated event :{0}", ex.Message));
				}
			}
		}

		private void HandleUserSignedIn()
		{
			// Update the search history as per the new use.
			this.UpdateSearchHistory();
		}

		private void HandleUserSignedOut()
		{
			// Update the search history as per the new use.
			this.UpdateSearchHistory();
		}

		/// <summary>
		/// Initialise the search history.
		/// </summary>
		public void Initialise()
		{
			// Subscribes before the first load, so a sign-in during that load still triggers a
			// reload.
			var groceryController = GroceryIOC.Resolve<IGroceryController>();
			groceryController.UserSignedIn += this.HandleUserSignedIn;
			groceryController.UserSignedOut += this.HandleUserSignedOut;
			
			this.UpdateSearchHistory();
		}

		public IEnumerable<SearchHistoryItem> SearchHistoryItems()
		{
			return this.searchHistoryItems;
		}

		public void ClearSearchHistory() 
		{
			// Read on the calling thread before the task starts, so the delete targets the user
			// signed in at the moment of the call.
			var userId = GroceryIOC.Resolve<IGroceryController>().UserId();
			Task.Factory.StartNew(() => 
			{
				lock (DBManager.DBLocker[DatabaseMode.Console])
				{
					DBManager.DBConnection().Execute("DELETE FROM SearchHistoryItem WHERE UserId = ?", userId);
				}
			})
			.ContinueWith((t) => 
			{
				// Update the internal search history
				this.searchHistoryItems = new List<SearchHistoryItem>();
				// Runs even if the delete failed, because ContinueWith is given no continuation
				// options.
				this.OnSearchHistoryItemsUpdated();
			}, 
			Constants.IsConsoleApp ? TaskScheduler.Default : TaskScheduler.FromCurrentSynchronizationContext());
		}

		public void AddSearchHistoryItem(string term)
		{
			// Santise the search term
			term = term.ToLower().Trim();
			// The term is lowercased and trimmed, so "  Milk " is stored as "milk". A null term
			// throws here.
			var userId = GroceryIOC.Resolve<IGroceryController>().UserId();

			lock (DBManager.DBLocker[DatabaseMode.Console])
			{
				var searchHistoryItem = DBManager.DBConnection().Table<SearchHistoryItem>().Where((i) => i.SearchTerm == term && i.UserId == userId).FirstOrDefault();

				if (searchHistoryItem != null)
				{
					searchHistoryItem.Frequency += 1;
					DBManager.DBConnection().Update(searchHistoryItem);
				}
				else
				{
					// Create a new SearchHistoryItem
					var newSearchHistoryItem = new SearchHistoryItem();
					newSearchHistoryItem.UserId = userId;
					newSearchHistoryItem.SearchTerm = term;
					newSearchHistoryItem.Frequency = 1;
					newSearchHistoryItem.LastSearch = DateTime.Now;

					// Check the database maximum, so that we are not filling the device.
					var total = DBManager.DBConnection().Table<SearchHistoryItem>().Select((i) => i).Count();

					// With the default of 1000, a 1000th existing row causes one deletion before
					// the insert, so the total stays at 1000.
					if (total >= databaseMaximum)
					{
						SearchHistoryController.RemoveLowestSearchHistoryItem();
					}
						
					DBManager.DBConnection().Insert(newSearchHistoryItem);
				}
			}

			// Runs after the lock is released, because the reload takes the same lock on another
			// thread.
			this.UpdateSearchHistory();
		}

		public void UpdateSearchHistory()
		{
			var userId = GroceryIOC.Resolve<IGroceryController>().UserId();
			Task<List<SearchHistoryItem>>.Factory.StartNew(() => 
			{
				lock (DBManager.DBLocker[DatabaseMode.Console])
				{
					// With a maximum of 5, a user who has eight terms gets the five with the
					// highest frequency.
					return DBManager.DBConnection().Table<SearchHistoryItem>().Where((x) => x.UserId == userId).OrderByDescending((x) => x.Frequency).Take(this.resultMaximum).ToList();
				}
			}).ContinueWith((t) => 
			{					
				// Update the internal search history
				this.searchHistoryItems = t.Result;
				this.OnSearchHistoryItemsUpdated();
			}, 
			Constants.IsConsoleApp ? TaskScheduler.Default : TaskScheduler.FromCurrentSynchronizationContext());
		}

		/// <summary>
		/// Gets the search history result maximum.
		/// </summary>
		/// <returns>The search history result maximum.</returns>
		public int SearchHistoryResultMaximum()
		{
			return this.resultMaximum;
		}
	}
}
