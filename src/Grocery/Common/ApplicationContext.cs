using System;

namespace Grocery.Common
{
	/// <summary>
	/// The screen or step of the application an error happened in: names the error title's resource key.
	/// </summary>
	public enum ApplicationContext
	{
		AddClubcard,
		AddNewAddress,
		AmendSaveAmend,
		Basket,
		CancelAmend,
		CheckOut,
		ChooseAddress,
		ChooseCollectionPoint,
		ChooseCollectionSlot,
		ChooseDeliverySlot,
		ChooseSlotType,
		Favourites,
		JustChecking,
		Lastorder,
		ListproductByCategory_Shelf,
		ListproductByCategory_Shelf_SortFilter,
		Myorders,
		Offers,
		PreviousOrders,
		ProductDetails,
		ProductSearch,
		ProductSearchWithFilters,
		ProductSearchWithSortFilterApplied,
		Register,
		RestOfShelf,
		Search,
		ShopAllGroceries,
		SignIn,
		SortAndFilterDetails,
		Usuals,
		UsualsFilterApplied
	}
}
