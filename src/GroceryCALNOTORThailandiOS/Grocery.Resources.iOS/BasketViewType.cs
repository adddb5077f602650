/*
 * Basket layout choice, grid or list; it is passed to TrackBasketView.
 */
namespace Grocery.iOS
{
	public enum BasketViewType
	{
		GridView,
		ListView
	}
}
