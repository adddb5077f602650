using System;

namespace Grocery.Common
{
	/// <summary>
	/// The web API action an error answer came from: names the error message's resource key (with the status code).
	/// </summary>
	public enum ApiErrorContext
	{
		AddNewDeliveryAddress,
		AddProfile,
		AmendOrder,
		CancelAmendOrder,
		CancelOrder,
		ChangeBasket,
		ChangeDeliveryAddress,
		ChooseCollectionSlot,
		ChooseDeliverySlot,
		ClubcardPoints,
		DefaultDeliveryAddress,
		Generic_Ccube_Error,
		GetChosenSlotInfo,
		GetCollectionPointAddress,
		GetOrderDetails,
		JustChecking,
		ListAddressesByPostCode,
		ListCollectionPoints,
		ListCollectionSlots,
		ListDeliveryAddresses,
		ListDeliverySlots,
		ListFavourites,
		ListPendingOrders,
		ListProductByCategory,
		ListProductCategories,
		ListProductCategories_Anonymous,
		ListProductsByCategory_Anonymous,
		ListProductsByOfferID,
		ListProductsByspecialOffer,
		ListUsuals,
		Login,
		ProductSearch,
		ProductSearch_Anonymous,
		ReadyForCheckout,
		Register,
		RestOfShelf,
		SaveAmendOrder
	}
}
