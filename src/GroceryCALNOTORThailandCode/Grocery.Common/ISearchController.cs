/*
 * Paged, sortable and filterable product provider driven by a search term, where isBarcode
 * defaults to false when omitted. A separate slow-search path takes a list of item strings and
 * reports its product results or an error through two events. The related callback delegate types
 * are declared alongside.
 */
using System;
using System.Collections.Generic;
using CCube.Core.ActionVOs;
using Galtatia.Common.Providers;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	public interface ISearchController : IProductProvider, ISortFilterProvider, IPagedProductProvider
	{
		String SearchTerm();
		void Search(string searchTerm, bool isBarcode = false);

		void SlowSearchItems(List<string> slowSearchItems);
		event SlowSearchCompleteHandler SlowSearchUpdated;
		event ProviderUpdateHandler SlowSearchUpdateError;
	}

	public delegate void SearchUpdated();

	public delegate void SearchItemUpdated(int index);

	public delegate void SearchError(ActionResponse response);

	public delegate void SlowSearchCompleteHandler (List<ProductEntity> slowSearchResults);
}
