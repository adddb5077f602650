using MonoTouch.UIKit;
using Galtatia.Common.Managers;
using Grocery.iOS;

namespace Grocery.CALNOTOR.Shared
{
	/// <summary>
	/// The CALNOTOR checkout: the store's checkout web pages, pushed on the navigation that starts it.
	/// </summary>
	public class CALNOTORCheckoutViewController : CheckoutViewController, ICheckoutViewController
	{
		const string CheckoutURLKey = "CheckoutURL";

		public CALNOTORCheckoutViewController (bool amendCoupons = false) : base (amendCoupons)
		{
			CheckoutURL = ConfigManager.Instance ().GetCustomSettingString (CheckoutURLKey);
		}

		public void ShowCheckoutInNavigationController (UINavigationController navigationController, bool showAmendCoupons)
		{
			navigationController.PushViewController (new CALNOTORCheckoutViewController (showAmendCoupons), true);
		}
	}
}
