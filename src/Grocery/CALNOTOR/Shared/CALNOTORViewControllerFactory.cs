/*
 * Implements the shared factory interface, so that shared code opens the CALNOTOR versions of its
 * screens. Every method builds a new controller from its arguments on each call. The offers screen
 * is the one case that uses the shared OffersViewController rather than a CALNOTOR subclass.
 */
using MonoTouch.UIKit;
using CCube.Core.Common;
using CCube.Grocery.Entity.Tactical;
using Grocery.Common;
using Grocery.iOS;

namespace Grocery.CALNOTOR.Shared
{
	/// <summary>
	/// Makes the CALNOTOR versions of the screens that shared code opens.
	/// </summary>
	public class CALNOTORViewControllerFactory : IGroceryViewControllerFactory
	{
		public UIViewController SpecialOfferSignedInDashboardViewController (IDashboardiPhoneDelegate dashboardDelegate)
		{
			return new CALNOTORDashboardPromotionsViewController (dashboardDelegate);
		}

		public IRefineController RefineViewController (RefineViewController.IRefineViewController viewControllerDelegate, SortOrder sortOrder, IFilterOption filterOption, bool hideSortBy)
		{
			return new CALNOTORRefineViewController (viewControllerDelegate, sortOrder, filterOption, hideSortBy);
		}

		public UIViewController OffersViewControllerFromProduct (ProductEntity product, bool showSearch, bool showTitle, bool isFromBasket = false)
		{
			// Only the product's offer fields are read: the offer id feeds an OffersByIdProvider,
			// and the promotion and validity go straight to the screen.
			return new OffersViewController (new OffersByIdProvider (product.OfferID), product.OfferPromotion, showSearch, showTitle, product.OfferValidity, isFromBasket);
		}

		public UIViewController DashboardWelcomeViewController (IDashboardDelegate dashboardDelegate)
		{
			return new CALNOTORWelcomeController (dashboardDelegate);
		}

		public UIViewController ShelfViewController (string categoryId, string categoryName)
		{
			// The shelf's provider is built from the category id alone; the category name goes to
			// the screen itself.
			return new CALNOTORShelfViewController (new CALNOTORShelfProvider (categoryId), categoryName);
		}
	}
}
