using MonoTouch.UIKit;
using Grocery.iOS;

namespace Grocery.CALNOTOR.Shared
{
	/// <summary>
	/// The CALNOTOR checkout: the store's checkout web pages, pushed on the navigation that starts it.
	/// </summary>
	public class CALNOTORCheckoutViewController : CheckoutViewController, ICheckoutViewController
	{
		public CALNOTORCheckoutViewController (bool amendCoupons = false) : base (amendCoupons)
		{
		}

		public void ShowCheckoutInNavigationController (UINavigationController navigationController, bool showAmendCoupons)
		{
			navigationController.PushViewController (new CALNOTORCheckoutViewController (showAmendCoupons), true);
		}
	}
}
