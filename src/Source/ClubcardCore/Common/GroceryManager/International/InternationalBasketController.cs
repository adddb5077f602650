using System;
using System.Collections.Generic;
using System.Linq;
using CCube.Core.ActionVOs;
using CCube.Core.Common;
using CCube.Core.Common.CoreContext;
using CCube.Core.Controller;
using CCube.Core.DataCmdResponseVOs;
using CCube.Core.Logger;
using CCube.Grocery;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
using Grocery.Common;
using Grocery.Resources;

namespace Grocery.Common
{
	/// <summary>
		/// Handles the user's most recent basket and requests to update it
		/// </summary>
		public class InternationalBasketController : BasketManager
		{
			/// <summary>
			/// Compared with Contains, so any line status that includes this text counts as a
			/// success.
			/// </summary>
			private const string ChangeBasketItemSuccessResponseCode = "Success";

			/// <summary>
			/// Prevents a default instance of the <see cref="InternationalBasketController" /> class from being created.
			/// </summary>	
			protected InternationalBasketController ()
				: base ()
			{
			}
			/// <summary>
			/// gets the singleton instance of this class
			/// </summary>
			public static InternationalBasketController Instance {
				// Double-checked locking: the unlocked test skips the lock once the instance
				// exists, and the test inside the lock stops two threads from both creating one.
				get {
					if (instance == null) {
						lock (syncRoot) {
							if (instance == null)
								instance = new InternationalBasketController ();
						}
					}

					// The instance field is shared with the base class, so this cast yields null
					// if the field already holds a different BasketManager type.
					return instance as InternationalBasketController;
				}
			}

			/// <summary>
			/// For each pending single update whose product is not in the fresh list, a placeholder
			/// is inserted at the top of the list. This lets an item being added appear straight
			/// away. It must run after basketItems is replaced and before TransformBasketItems, so
			/// placeholders are transformed too.
			/// </summary>
			private void CheckUpdatingItems ()
			{
				foreach (var singleUpdateItem in singleUpdateRequests) {
					var itemIndex = IndexOfBasketItemWithProductId (singleUpdateItem.ProductId);

					if (itemIndex == -1) {
						//add an entry for the product being added so the item appears in the basket as we fetch the 
						//latest basket in the background - the item being added will appear as not available
						var newItem = CreateBasketItemFromProduct (singleUpdateItem.Product);
						basketItems.Insert (0, newItem);
					}
				}
			}
				
			/// <summary>
			/// These are various response handlers for the different commands that this manager sends out. To
			/// respond to the returned response the handler method must be assigned to the
			/// UIDelegateAssignedResponseHandler for the given ActionRequest instance.
			/// </summary>
			/// <param name="actionResponse">the ActionResponse to the command</param>
			protected override void HandleListBasketResponse (ActionResponse actionResponse)
			{
				groceryController.ShowNetworkActivityInProgress (false);
			
				CoreContextManager.Logger.LogTrace ("Begin --- BasketManager::HandleListBasketResponse", "HandleListBasketResponse");
			
				GaltatiaStatus status = (GaltatiaStatus)actionResponse.ResponseVO.StatusCode;

				//reset requests Id
				basketItemsRequestId = -1;
			
				// A basket-transaction-unavailable status still carries a usable basket, so its
				// data is applied, but the expired event is raised instead of the updated one.
				if (status == GaltatiaStatus.SUCCESS || (int)status == DataCmdResponse.ERR_BASKET_TRANSACTION_UNAVAILABLE) {
					ListBasketCmdResponse response = actionResponse.ResponseVO as ListBasketCmdResponse;
					bool sendBasketUpdatedMessage = false;
				
					// A null entity means this is the first basket load, so listeners get the
					// updated event even on the unavailable status.
					if (basketEntity == null) {
						sendBasketUpdatedMessage = true;
					}
				
					basketEntity = response.BasketEntity;
					// A new list is used so the placeholder inserts don't alter the response's
					// collection. The entities are shared and are changed in place by
					// TransformBasketItems.
					basketItems = new List<BasketLineItemEntity> (response.BasketLineItems);
					CheckUpdatingItems ();
                    TransformBasketItems(basketItems);

					multiBuySavings = response.BasketGuideMultiBuySavings;
					totalClubcardPoints = response.BasketTotalClubcardPoints;

					basketItemsStatus = BasketUpdateStatus.Idle;

					if (status == GaltatiaStatus.SUCCESS || sendBasketUpdatedMessage) {
						OnBasketUpdated (actionResponse);
						OnBasketItemsUpdated (actionResponse);
					} 
					else {
						OnBasketExpired (actionResponse);
					}
				} else {
					// The previous basket items are kept; only the status marks the failure.
					basketItemsStatus = BasketUpdateStatus.Error;
					OnBasketItemsUpdated (actionResponse);
				}
				
				// A change request queued while this refresh was in flight is sent only now that
				// the list is current.
				CheckWaitingToSendChangeBasketRequest ();
			
				CoreContextManager.Logger.LogTrace ("End --- BasketManager::HandleListBasketResponse", "HandleListBasketResponse");
			
			}

			/// <summary>
			/// These are various response handlers for the different commands that this manager sends out. To
			/// respond to the returned response the handler method must be assigned to the
			/// UIDelegateAssignedResponseHandler for the given ActionRequest instance.
			/// </summary>
			/// <param name="actionResponse">the ActionResponse to the command</param>
			protected override void HandleChangeBasketMultipleResponse (ActionResponse actionResponse)
			{
				groceryController.ShowNetworkActivityInProgress (false);
			
				try {
					CoreContextManager.Logger.LogTrace ("Begin --- BasketManager::HandleChangeBasketMultipleResponse", "HandleChangeBasketMultipleResponse");
				
					GaltatiaStatus status = (GaltatiaStatus)actionResponse.ResponseVO.StatusCode;
				
					// A multi-item change sends one request for several items, so every pending
					// item with this request id belongs to this response.
					var updatedItems = singleUpdateRequests.FindAll (i => i.RequestId == actionResponse.RequestId);
				
					// With no matching items, the handler returns early. The items-updated event
					// and the queued refresh check are then skipped.
					if ((updatedItems == null) || (updatedItems.Count == 0)) {
						CoreContextManager.Logger.LogMessage (LogTypes.Error, LogLevels.Critical, "Basket multiadd error - no update items found");
						return;
					}
				
					// Items are removed before the status check so a failed request does not stay
					// pending. It would otherwise be re-inserted as a placeholder by
					// CheckUpdatingItems.
					foreach (var singleUpdateItem in updatedItems) {
						singleUpdateRequests.Remove (singleUpdateItem);
					}
				
					// On any other status the local basket is left unchanged, but the
					// items-updated event below is still raised.
					if (status == GaltatiaStatus.SUCCESS || (int)status == DataCmdResponse.ERR_BASKET_TRANSACTION_UNAVAILABLE) {
						// successful response
						var response = actionResponse.ResponseVO as ChangeBasketCmdResponse;
						basketItems = new List<BasketLineItemEntity> (response.BasketLineItems);
						CheckUpdatingItems ();
                        TransformBasketItems(basketItems);

						basketEntity = response.BasketEntity;
			
						multiBuySavings = response.BasketGuideMultiBuySavings;
						totalClubcardPoints = response.BasketTotalClubcardPoints;

						if (status == GaltatiaStatus.SUCCESS) {
							OnBasketUpdated (actionResponse);
						} else {
							OnBasketExpired (actionResponse);
						}
				
						if (response.Responses != null && response.Responses.Count () > 0) {
							int numberOfFailures = 0;
							foreach (var lineResponse in response.Responses) {
								if (!lineResponse.Status.Contains (ChangeBasketItemSuccessResponseCode)) {
									numberOfFailures++;
								}
							}
						
							// Listeners get one notification with the count of failed lines, not
							// which lines failed.
							if (numberOfFailures > 0) {
								OnChangeBasketMultipleFailed (numberOfFailures);
							}
						}
					}
				
					OnBasketItemsUpdated (actionResponse);
				
					// A refresh requested while this change was in flight is sent after the change
					// has been applied.
					CheckWaitingToSendRefreshBasketItemsRequest ();
				
					CoreContextManager.Logger.LogTrace ("End --- BasketManager::HandleChangeBasketMultipleResponse", "HandleChangeBasketMultipleResponse");
				} catch (Exception e) {
					CoreContextManager.Logger.LogMessage (LogTypes.Error, LogLevels.Critical, string.Format ("***Exception in BasketManager HandleChangeBasketMulitpleResponse : {0}", e.Message));
				}
			}
        
			/// <summary>
			/// Transforms the basket items.
			/// </summary>
			/// <param name="basketItemsToTransform">Basket items to transorm.</param>
			protected override void TransformBasketItems(List<BasketLineItemEntity> basketItemsToTransform)
			{
				//Transform Unit type to the localised unit type
				//Transform Productype to International productype
				if (basketItemsToTransform != null && basketItemsToTransform.Any())
				{
					for (int i = 0; i < basketItemsToTransform.Count; i++)
					{
						BasketLineItemEntity itemReceived = basketItemsToTransform[i];
						// Matching ignores case. A null or unrecognised unit type is left as it
						// is.
						if ((itemReceived.UnitType ?? string.Empty).ToLower() == "piece")
						{
							itemReceived.UnitType = GroceryResources.UnitTypePiece;
						}
						else if ((itemReceived.UnitType ?? string.Empty).ToLower() == "each")
						{
							itemReceived.UnitType = GroceryResources.UnitTypeEach;
						}
						else if ((itemReceived.UnitType ?? string.Empty).ToLower() == "kg")
						{ 
							itemReceived.UnitType = GroceryResources.UnitTypeKg; 
						}

						// This runs after localisation, so the description uses the localised
						// unit, e.g. the formatted 2.5 followed by "/" and the localised kg label.
						if (string.IsNullOrEmpty(itemReceived.PriceDescription))
						{
							itemReceived.PriceDescription = GroceryFormatter.FormatCurrency(itemReceived.UnitPrice) + "/" + itemReceived.UnitType;

						}
						// For a weight choice, the line quantity becomes the number of
						// average-weight packs, truncated. For example, 1.3 kg / 0.4 kg = 3.25
						// gives 3.
						if (!string.IsNullOrEmpty(itemReceived.CustomerUnitChoice) && !itemReceived.CustomerUnitChoice.Equals("pcs"))
						{
							itemReceived.BasketLineQuantity = (int)(itemReceived.InternationalQuantity.Value / itemReceived.AverageWeight.Value);
						}
						// Service product types are mapped to the names checked elsewhere in this
						// class, such as "CatchWeightProduct". Comparison is case-sensitive and
						// unmatched types are kept.
						if (itemReceived.ProductType.Equals("Quantity"))
						{
							itemReceived.ProductType = "QuantityOnlyProduct";

						}
						else if (itemReceived.ProductType.Equals("Weight"))
						{
							itemReceived.ProductType = "CatchWeightProduct";
							itemReceived.CatchWeight = itemReceived.AverageWeight.Value.ToString ();

						}
						else if (itemReceived.ProductType.Equals("QuantityOrWeight"))
						{ 
							itemReceived.ProductType = "LooseWeightOrQuantityProduct"; 
						}

						if (itemReceived.Promotions != null && itemReceived.Promotions.Any())
						{
							foreach (var p in itemReceived.Promotions)
							{
								// Only the first missed promotion's text is shown, and it replaces
								// any existing message.
								if (p.MissedPromotion)
								{
									itemReceived.Message = string.Format(GroceryResources.BasketMissedPromotionMessage, p.OfferText);
									break;
								}
							}
						}
					}
				}
			}
				
			/// <summary>
			/// Changes the multiple items.
			/// </summary>
			/// <returns>The multiple items.</returns>
			/// <param name="updateItems">Update items.</param>
			protected override int ChangeMultipleItems (List<SingleBasketUpdateItem> updateItems)
			{
				// -1 means no request was sent.
				if (updateItems == null || updateItems.Count == 0)
					return -1;

				List<ChangeBasketCmdParamVO.BasketLineItem> lineItems = new List<ChangeBasketCmdParamVO.BasketLineItem> ();
			
				for (int i = 0; i < updateItems.Count; i++) {
					SingleBasketUpdateItem item = updateItems [i];
					// If the product is not in the basket, Find returns null. The helper then
					// returns null and that update is left out of the request.
					var basketItem = basketItems.Find (x => x.ProductId == item.ProductId);
					ChangeBasketCmdParamVO.BasketLineItem li = LineItemFromUpdateItemBasketItem (item, basketItem);
					if (li != null) {
						lineItems.Add (li);
					}
				}
			
				ChangeBasketCmdParamVO data = new ChangeBasketCmdParamVO (lineItems);

				groceryController.ShowNetworkActivityInProgress (true);

				// The returned id is what HandleChangeBasketMultipleResponse matches against
				// RequestId on the pending items.
				return Controller.Instance ().ExecuteCommand (new ActionRequest (
						"BasketManagerChangeBasket", data,
						new OnControllerResponseToUI (HandleChangeBasketMultipleResponse), false));
			}

			/// <summary>
			/// Returns null when either argument is null. Both quantities are clamped to zero or
			/// more.
			/// </summary>
			private ChangeBasketCmdParamVO.BasketLineItem LineItemFromUpdateItemBasketItem (SingleBasketUpdateItem updateItem, BasketLineItemEntity basketItem)
			{
				ChangeBasketCmdParamVO.BasketLineItem itemToAdd = null;

				if (basketItem != null && updateItem != null) {
					var productId = updateItem.ProductId;
					var customerUnitChoice = string.Empty;
					var currentCustomerUnitChoice = string.Empty;
					float currentQuantity = 0;
					float requestedQuantity = 0;
				
					//is there an existing customer unit choice e.g. we are adding more LBS of the item
					if (!string.IsNullOrEmpty(basketItem.CustomerUnitChoice)) {
						customerUnitChoice = basketItem.CustomerUnitChoice;
						currentCustomerUnitChoice = customerUnitChoice;
						//is the current unit choice "pcs"
						if (customerUnitChoice == "pcs") {
							// Piece counts add directly: 2 in the basket plus an update of 3
							// requests 5. A negative update can go below zero and is clamped
							// later.
							currentQuantity = basketItem.BasketLineQuantity;
							requestedQuantity = basketItem.BasketLineQuantity + updateItem.Quantity;

						} else {
							//we are adding another weight pack...
							currentQuantity = basketItem.InternationalQuantity.Value; //in KG always returned by the service
							// Rounding to 4 places in decimal keeps float noise out of the sum.
							// For example, 1.2 kg plus 2 packs of 0.4 kg requests 2.0 kg.
							decimal currentQuantityRounded = (decimal)Math.Round (currentQuantity, 4);
							decimal averageWeightRounded = (decimal)Math.Round (basketItem.AverageWeight.Value, 4);
							decimal internationalQuantityrounded = currentQuantityRounded + (averageWeightRounded * updateItem.Quantity);
							requestedQuantity = (float)internationalQuantityrounded;
						}
					} else {
						//for catchweight items we check if the item is catchweight to get the average weight
						if (updateItem.Product.ProductType == "CatchWeightProduct") {
							// if the Product type is Catch Weight, and the Customer UnitChoice is Packs.							
							customerUnitChoice = updateItem.Product.CustomerUnitChoice.ToLower ();
							// For a new catch-weight item, the product's own unit choice is used
							// and the current quantity stays 0. For example, 3 packs at 0.25 kg
							// request 0.75 kg.
							currentCustomerUnitChoice = updateItem.Product.CustomerUnitChoice.ToLower ();
							decimal averageWeightRounded1 = (decimal)Math.Round (updateItem.Product.AverageWeight.Value, 4);
							decimal internationalQuantityrounded1 = averageWeightRounded1 * updateItem.Quantity;
							requestedQuantity = (float)internationalQuantityrounded1;
						} else {
							// Any other new item is requested in pieces.
							customerUnitChoice = "pcs";
							currentCustomerUnitChoice = "pcs";
							requestedQuantity = updateItem.Quantity;
						}
					}//End of if-else
			
					// Removing more than the line holds sends zero rather than a negative
					// quantity.
					if (requestedQuantity < 0) {
						requestedQuantity = 0;
					}
					if (currentQuantity < 0) {
						currentQuantity = 0;
					}
			
					itemToAdd = new ChangeBasketCmdParamVO.BasketLineItem (
					productId,
					currentQuantity,
					customerUnitChoice,
					requestedQuantity,
					currentCustomerUnitChoice);
				}

				return itemToAdd;
			}
			/// <summary>
			/// Returns the catch weight for a particular product with the given productId - this is not
			/// available via the product entity so we need to check the basket items
			/// </summary>
			/// <returns>The catch weight for product with identifier.</returns>
			/// <param name="productId">Product identifier.</param>
			public override float CatchWeightForProductWithId (string productId)
			{
				// Stays 0 when the product is not in the basket, is not catch weight, or no weight
				// can be read.
				float weight = 0;
				BasketLineItemEntity basketItem = basketItems.Find (x => x.ProductId.Equals (productId));

				// Relies on ProductType having already been renamed by TransformBasketItems.
				if (basketItem != null && basketItem.ProductType.Equals ("CatchWeightProduct")) {
					if (basketItem.AverageWeight.HasValue) {
						weight = basketItem.AverageWeight.Value;
					} else if (!string.IsNullOrEmpty (basketItem.CatchWeight)) {
						// A failed parse sets weight to 0.
						float.TryParse (basketItem.CatchWeight, out weight);
					}
				}
                
				return weight;
			}
				
			#region EmptyBasket command
			/// <summary>
			/// These are various response handlers for the different commands that this manager sends out. To
			/// respond to the returned response the handler method must be assigned to the
			/// UIDelegateAssignedResponseHandler for the given ActionRequest instance.
			/// </summary>
			/// <param name="response">the ActionResponse to the command</param>
			protected override void HandleEmptyBasketResponse (ActionResponse response)
			{
				groceryController.ShowNetworkActivityInProgress (false);
			
				GaltatiaStatus status = (GaltatiaStatus)response.ResponseVO.StatusCode;
				if (status == GaltatiaStatus.SUCCESS || (int)status == DataCmdResponse.ERR_BASKET_TRANSACTION_UNAVAILABLE) {
					EmptyBasketCmdResponse emptyBasket = response.ResponseVO as EmptyBasketCmdResponse;
				
					bool sendBasketUpdatedMessage = false;
					if (basketEntity == null) {
						sendBasketUpdatedMessage = true;
					}
				
					// An existing entity has its totals zeroed locally. Without one, a full
					// refresh is requested to obtain it.
					if (basketEntity != null) {
						basketEntity.BasketGuideMultiBuySavings = 0;
						basketEntity.BasketGuidePrice = 0;
						basketEntity.ItemsCount = 0;
						basketEntity.TotalItemsCount = 0;
					} else {
						RefreshBasket ();
					}
				
					multiBuySavings = 0;
					totalClubcardPoints = 0;
				
					// Items are cleared in every success case, even when the entity was missing.
					basketItems = new List<BasketLineItemEntity> ();
				
					if (status == GaltatiaStatus.SUCCESS || sendBasketUpdatedMessage) {
						OnBasketUpdated (response);
					} else {
						OnBasketExpired (response);
					}
				
					OnBasketItemsUpdated (response);
				} else {
					basketStatus = BasketUpdateStatus.Error;
					OnBasketUpdated (response);
					OnBasketItemsUpdated (response);
				}
			}
			#endregion
       
			/// <summary>
			/// Takes a basket and updates it by adding the requested products, note that all products are fetched to
			/// make sure that data locally is of the same standard as the data remotely after our request.
			/// </summary>
			/// <returns>the request id</returns>
			/// <param name="products">the products being added to the basket</param> 
			public override int ChangeBasketWithMultiAdd (List<ProductEntity> products)
			{
				// Stays -1 when the list is null or empty or no product is available.
				int requestId = -1;
			
				if (products != null && products.Any ()) {
					List<ChangeBasketCmdParamVO.BasketLineItem> lineItems = new List<ChangeBasketCmdParamVO.BasketLineItem> ();
					List<SingleBasketUpdateItem> updateRequests = new List<SingleBasketUpdateItem> (products.Count);
				
					foreach (ProductEntity product in products) {
						// Unavailable products are skipped without notice.
						if (product.IsAvailable) {
							var quantity = (int)product.InternationalQuantity.Value;
							if (!string.IsNullOrEmpty (product.CustomerUnitChoice) && !product.CustomerUnitChoice.Equals ("pcs")) {
								// A weight choice is converted to whole average-weight packs. For
								// example, 1.0 kg / 0.3 kg = 3.33 gives 3.
								quantity = (int)(product.InternationalQuantity.Value / product.AverageWeight.Value);
							}
							var item = new SingleBasketUpdateItem (product, quantity, product.CatchWeight, 0);
							var basketItem = basketItems.Find (x => x.ProductId == product.ProductId);
							if (basketItem == null) {
								// The placeholder lets LineItemFromUpdateItemBasketItem build a
								// line for a product not yet in the basket. It is not added to
								// basketItems.
								basketItem = CreateBasketItemFromProduct (product);
							}
						
							lineItems.Add (LineItemFromUpdateItemBasketItem (item, basketItem));
						}
					}

					if (lineItems.Any ()) {
						ChangeBasketCmdParamVO data = new ChangeBasketCmdParamVO (lineItems);
						groceryController.ShowNetworkActivityInProgress (true);
						requestId = Controller.Instance ().ExecuteCommand (new ActionRequest (
						"BasketManagerChangeBasket", data,
						new OnControllerResponseToUI (HandleChangeBasketMultiAddResponse), false));
					}
				}
			
				return requestId;
			}

			public override void RemoveEntirelyFromBasket(string productId)
			{
			}
		}
}
