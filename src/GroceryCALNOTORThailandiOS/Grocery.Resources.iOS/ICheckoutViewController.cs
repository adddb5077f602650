/*
 * Shows checkout inside a navigation controller, with or without amend coupons.
 */
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	public interface ICheckoutViewController
	{
		void ShowCheckoutInNavigationController(UINavigationController navigationController, bool showAmendCoupons);
	}
}
