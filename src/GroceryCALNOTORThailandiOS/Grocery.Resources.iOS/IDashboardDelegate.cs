/*
 * Dashboard callbacks: the base interface runs a DashboardAction, and the iPhone variant adds
 * special-offer, favourites-carousel and favourites navigation.
 */
using CCube.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
	public interface IDashboardDelegate
	{
		void ExectuteDashboardAction(DashboardAction action);
	}

	public interface IDashboardiPhoneDelegate : IDashboardDelegate
	{
		void ShowSpecialOffersWithTitleAndId(string title, string id);
		void FavouritesCarouselProductSelected(ProductEntity product);
		void FavouritesCarouselOfferSelected(ProductEntity product);
		void ShowFavourites();
		void ShowAllSpecialOffers();
	}
}
