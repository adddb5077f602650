/*
 * Navigation callbacks: dismiss and reset, or open a range by category id and name.
 */
namespace Grocery.iOS
{
	public interface IShopNavigation
	{
		void DismissAndReset();

		void RangeSelected(string categoryId, string categoryName);
	}
}
