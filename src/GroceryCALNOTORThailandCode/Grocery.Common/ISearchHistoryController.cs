/*
 * Search history contract: add terms, clear, update and enumerate items, read a result maximum,
 * and subscribe to a parameterless update event.
 */
using System.Collections.Generic;

namespace Grocery.Common
{
	public interface ISearchHistoryController
	{
		event SearchHistoryUpdated SearchHistoryItemsUpdated;
		IEnumerable<SearchHistoryItem> SearchHistoryItems();
		void Initialise();
		void AddSearchHistoryItem(string term);
		void ClearSearchHistory();
		void UpdateSearchHistory();
		int SearchHistoryResultMaximum();
	}

	public delegate void SearchHistoryUpdated();
}
