/*
 * Shopping list contract: count and index access, view-more state and tap, and opening a list by
 * index.
 */
using CCube.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
	public interface IShoppingListsDelegate
	{
		bool ShouldShowViewMore();
		int NumberOfShoppingLists();
		ShoppingListEntity GetShoppingList(int index);
		void ViewMoreTapped();
		bool IsViewMoreTapped();
		void PushShoppingListPLP(int index);
	}
}
