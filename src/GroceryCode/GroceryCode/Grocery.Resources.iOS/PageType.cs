/*
 * Page kinds: none, department, aisle, shelf, product, search results, checkout and shopping list.
 */
namespace Grocery.iOS
{
	public enum PageType
	{
		PageTypeNil,
		PageTypeDepartment,
		PageTypeAisle,
		PageTypeShelf,
		PageTypeProduct,
		PageTypeSearchResults,
		PageTypeCheckout,
		PageTypeShoppingList
	}
}
