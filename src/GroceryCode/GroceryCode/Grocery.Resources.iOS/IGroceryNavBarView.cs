/*
 * Navigation bar contract: InitialiseNavigationBar takes the owning IGroceryViewController, UIKit
 * navigation objects and visibility flags. Other calls update the buttons, title, amend style,
 * basket guide price and search header, or tear the views down.
 */
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	public interface IGroceryNavBarView
	{
		void InitialiseNavigationBar(IGroceryViewController groceryViewControllerDelegate, UINavigationController navigationController, UINavigationItem navigationItem, bool showSearch, bool showLogo, bool showTitle, bool showShopButton, bool showBasket);
		void ResetNavBar();
		void UpdateAmendBarStyle();
		void UpdateNavigationBarButtons(bool showSearch, bool showTitle, bool showTitleLogo, bool showBasket);
		void SetTitle(string title);
		void Dispose();
		void DestroyNavBarViews();
		void ShowSearchHeader();
		float ChangedGuidePriceLabelWidth();
		void UpdateBasketGuidePrice();
		BasketBarView GetBasketBarView();
	}
}
