/*
 * Distinguishes order cells from shopping list cells.
 */
namespace Grocery.iOS
{
	public enum CellType
	{
		OrderCell,
		ShoppingListCell
	}
}
