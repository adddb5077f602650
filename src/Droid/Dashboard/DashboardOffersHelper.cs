/*
 * Supplies the dashboard with up to three special-offer menu entries, in a fixed order, drawn from
 * the shared offers menu provider. The first GetMenuItems call starts a provider update. The
 * provider's update event then builds and caches the filtered list and passes it to the displayer.
 * Later calls hand back the cached list without fetching again.
 */
using System;
using System.Collections.Generic;
using CCube.Core.ActionVOs;
using CCube.Grocery.Entity.Tactical;
using Grocery.Common;
using Galtatia.Common.Providers;

namespace Grocery.Droid
{
	class DashboardOffersHelper
	{
		public const string TOP_OFFERS = "Top Offers";
        public const string HALF_PRICE = "Half Price";
        public const string BOGOF = "Buy 1 Get 1 Free";

		IDashboardOffersDisplayer mDashboardOffersDisplayer;
		IOffersMenuProvider mOffersMenuProvider;
		List<ListSpecialOffersMenuEntity> mFilteredMenuItems;

		public DashboardOffersHelper(IDashboardOffersDisplayer mDashboardOffersDisplayer)
		{
			this.mDashboardOffersDisplayer = mDashboardOffersDisplayer;

			mOffersMenuProvider = GroceryIOC.Resolve<IOffersMenuProvider>();
			// The subscriptions last as long as the provider holds them, so every provider update,
			// even one started elsewhere, rebuilds the list and pushes it to the displayer.
			mOffersMenuProvider.ProviderUpdated += menuProviderUpdated;
			mOffersMenuProvider.ProviderUpdateError += menuProviderError;
		}

		public void GetMenuItems()
		{
			if (mFilteredMenuItems != null)
			{
				mDashboardOffersDisplayer.OffersListFetched(mFilteredMenuItems);
			}
			else
			{
				// Does nothing until the provider fires ProviderUpdated or ProviderUpdateError.
				mOffersMenuProvider.Update(false);
			}
		}

		private void menuProviderUpdated(ActionResponse response)
		{
            mFilteredMenuItems = new List<ListSpecialOffersMenuEntity>();
            // Adding the lookups in sequence fixes the display order as Top Offers, Half Price,
            // then Buy 1 Get 1 Free. Find returns null for any name the menu lacks.
            mFilteredMenuItems.Add(mOffersMenuProvider.MenuItems().Find(item => item.Name.Equals(TOP_OFFERS)));
            mFilteredMenuItems.Add(mOffersMenuProvider.MenuItems().Find(item => item.Name.Equals(HALF_PRICE)));
            mFilteredMenuItems.Add(mOffersMenuProvider.MenuItems().Find(item => item.Name.Equals(BOGOF)));
            // Drops the names the menu lacked, so the list may hold fewer than three entries or
            // none.
            mFilteredMenuItems.RemoveAll(item => item == null);
            mDashboardOffersDisplayer.OffersListFetched(mFilteredMenuItems);
		}

		private void menuProviderError(ActionResponse response)
		{
			mDashboardOffersDisplayer.OffersListFetchedFailed();
		}
	}
}
