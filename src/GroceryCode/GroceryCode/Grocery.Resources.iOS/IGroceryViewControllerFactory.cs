/*
 * Screen factory: special-offers and welcome dashboards built on dashboard delegates, a refine
 * controller from a sort order and filter option, an offers screen from a product, and a shelf
 * screen from a category id and name. The offers screen's isFromBasket flag defaults to false.
 */
using CCube.Grocery.RestResults.Tactical;
using MonoTouch.UIKit;
using CCube.Grocery.Entity.Tactical;
using Grocery.iOS;

namespace Grocery.iOS
{
	public interface IGroceryViewControllerFactory
	{
		UIViewController SpecialOfferSignedInDashboardViewController(IDashboardiPhoneDelegate dashboardDelegate);
		IRefineController RefineViewController(RefineViewController.IRefineViewController viewControllerDelegate, CCube.Core.Common.SortOrder sortOrder, Grocery.Common.IFilterOption filterOption, bool hideSortBy);
		UIViewController OffersViewControllerFromProduct (ProductEntity product, bool showSearch, bool showTitle, bool isFromBasket = false);
		UIViewController DashboardWelcomeViewController(IDashboardDelegate dashboardDelegate);		
		UIViewController ShelfViewController(string categoryId, string categoryName);
	}
}
