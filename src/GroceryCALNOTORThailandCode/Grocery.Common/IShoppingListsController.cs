/*
 * ShoppingListEntity list provider that also exposes ShowViewMore and PreviousXmasListID.
 */
using Galtatia.Common.Providers;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	public interface IShoppingListsController : IEntityListProvider<ShoppingListEntity>
	{
		bool ShowViewMore();
		string PreviousXmasListID();
	}
}
