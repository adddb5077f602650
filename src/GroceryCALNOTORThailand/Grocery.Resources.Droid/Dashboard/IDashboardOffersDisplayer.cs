/*
 * Receives either the fetched special-offers menu entities or a notice that the fetch failed.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Droid
{
	public interface IDashboardOffersDisplayer
	{
		void OffersListFetched(List<ListSpecialOffersMenuEntity> ListSpecialOffersMenuList);

		void OffersListFetchedFailed();
	}
}
