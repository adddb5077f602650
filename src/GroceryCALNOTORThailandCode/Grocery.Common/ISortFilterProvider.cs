/*
 * Holds the current sort order and filter option; either can be updated alone, or both together in
 * one call.
 */
using CCube.Core.Common;

namespace Grocery.Common
{
	public interface ISortFilterProvider
	{
		void UpdateSelectedSortFilter(SortOrder sortOrder, IFilterSelectedState selectedState);
		void UpdateSortOrder(SortOrder sortOrder);
		void UpdateSelectedFilters(IFilterSelectedState selectedState);
		SortOrder CurrentSortOrder();
		IFilterOption CurrentFilterOption();
	}
}
