/*
 * Actions a dashboard requests through IDashboardDelegate.ExectuteDashboardAction.
 */
namespace Grocery.iOS
{
	public enum DashboardAction
	{
		BookASlot,
		Checkout,
		AmendOrder,
		Signin,
		Register,
		ResetSigninPanel,
		ShopNow,
		StoreFinder
	}
}
