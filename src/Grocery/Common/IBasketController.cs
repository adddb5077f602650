/*
 * Declares the basket's contract: reading the basket and its lines, changing quantities, and
 * setting substitutions and picker notes. A line can be addressed by its index into the items or
 * by its product id. AddToBasket and RemoveFromBasket each have an overload with a float catch
 * weight. The events come in Updating and Updated pairs for the whole basket, its items and a
 * single item, with error and failure events beside them. RefreshBasket, RefreshBasketItems and
 * ChangeBasketWithMultiAdd each return an int.
 */
using System;
using System.Collections.Generic;

using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The basket: its lines, their updates through the web API and the events raised as they change.
	/// </summary>
	public interface IBasketController
	{
		void Initialise();
		void ResetBasket();
		event BasketHandler BasketReset;
		event BasketHandler BasketUpdating;
		event BasketHandler BasketItemsUpdating;
		event BasketUpdateHandler BasketUpdated;
		event BasketUpdateHandler BasketExpired;
		event BasketUpdateHandler BasketItemsUpdated;
		event BasketItemUpdatedHandler BasketItemUpdating;
		event BasketItemUpdatedHandler BasketItemUpdated;
		event BasketUpdateHandler BasketItemUpdatedError;
		/// <summary>
		/// These four events use BasketItemUpdateHandler, unlike BasketItemUpdating and
		/// BasketItemUpdated, which use BasketItemUpdatedHandler.
		/// </summary>
		event BasketItemUpdateHandler BasketItemUpdatingWithIndex;
		event BasketItemUpdateHandler BasketItemUpdatedWithIndex;
		event BasketItemUpdateHandler BasketItemAddedWithIndex;
		event BasketItemUpdateHandler BasketItemRemovedWithIndex;
		event ChangeBasketItemFailedHandler ChangeBasketItemFailed;
		event ChangeBasketMultipleFailedHandler ChangeBasketMultipleFailed;
		BasketEntity Basket();
		IEnumerable<BasketLineItemEntity> BasketItems();
		int TotalClubcardPoints();
		float MultiBuySavings();
		BasketUpdateStatus BasketStatus();
		BasketUpdateStatus BasketItemsStatus();
		bool BasketItemsRefreshInProgress();
		int RefreshBasket();
		int RefreshBasketItems();
		/// <summary>
		/// Takes a List of products in one call, where AddToBasket takes a single product.
		/// </summary>
		int ChangeBasketWithMultiAdd(List<ProductEntity> products);
		void AddToBasketWithBasketItemIndex(int index);
		void RemoveFromBasketWithBasketItemIndex(int index);
		void RemoveEntirelyFromBasket(string productId);
		void AddToBasket(ProductEntity product);
		void AddToBasket(ProductEntity product, float catchWeight);
		void RemoveFromBasket(ProductEntity product);
		void RemoveFromBasket(ProductEntity product, float catchWeight);
		void EmptyBasket();
		void SubstituteAll(BasketSubstitutionOption substituteOption);
		void Substitute(string baseProductID, string productID, SubstitutionOption substitutionOption, string noteText);
		void PickerNote(string baseProductID, string productID, string noteText, SubstitutionOption substitutionOption, string substitutionNote);
		int IndexOfBasketItemWithProductId(String productId);
		int BasketQuantityForProductWithId(String productId);
		bool IsBasketItemUpdatingWithId(String productId);
		int BasketItemUpdateQuantityWithId(String productId);
		float CatchWeightForProductWithId(String productId);
		bool BasketItemsAreUpdating();
		/// <summary>
		/// This overload returns the same bool and adds an out parameter for a total quantity.
		/// </summary>
		bool BasketItemsAreUpdating(out int totalQuantity);
		ProductEntity CreateProductFromBasketItem(BasketLineItemEntity basketItem);
	}
}
