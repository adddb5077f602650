using System;
using CCube.Grocery.Entity.Tactical;
using System.Collections.Generic;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Core.ActionVOs;
using CCube.Grocery.Common.DataCmdParamVOs.Tactical;
using CCube.Core;
using CCube.Grocery;
using Galtatia.Common.Providers;
using System.Linq;
using CCube.Grocery.Entity;
using CCube.Core.DataCmdParamVOs;

namespace Grocery.Common
{
	/// <summary>
	/// 	International list pending orders provider.
	/// </summary>
	public class InternationalListPendingOrdersProvider : ListPendingOrders
	{
		#region Constructor
	
		public InternationalListPendingOrdersProvider () : base()
		{
		}

		#endregion

		protected override void HandleCommandResponse (ActionResponse response)
		{
			// Reset before the null check, so even a null response clears the pending request id.
			this.commandRequestId = -1;
			this.updateResponse = response;
			
			if (response != null) {
				if (response.ResponseVO.StatusCode == (int)Errors.ERROR_CCUBE_OK) {
					
					this.state = ProviderState.Idle;
					
					ListPendingOrdersCmdResponse cmd = (ListPendingOrdersCmdResponse)response.ResponseVO;
					
					//Get orders list from response
					// filter orders into pending orders and previous orders.
					this.entityList = new List<PreviousOrderEntity> ();
					previousOrders = new List<PreviousOrderEntity> ();
					pendingOrders = new List<PendingOrderEntity> ();
					
					if (cmd.PendingOrders != null) {
						
						BasketEntity basket = GroceryIOC.Resolve<IBasketController> ().Basket ();
						
						//for international amend
						DateTime now = cmd.GMTServerDatetime.Value;
						TimeZoneInfo storeTimeZoneInfo = GroceryIOC.Resolve<ILanguageController>().GetTimeZoneInfo();
						now = TimeZoneInfo.ConvertTimeFromUtc (now, storeTimeZoneInfo);
						
						for (int i=0; i < cmd.PendingOrders.Count(); i++) {
							
							PendingOrderEntity order = cmd.PendingOrders.ElementAt (i);
	
							// Every order must carry an AmendExpiryTimeStamp.
							DateTime expiredDateTime = TimeZoneInfo.ConvertTimeFromUtc (order.AmendExpiryTimeStamp.Value, storeTimeZoneInfo);
							bool isPending = false;
							
							// Pending means the amend window is still open and the order is not
							// cancelled.
							if (expiredDateTime > now && order.Status != "OrderCancelled") {
								
								// The order being amended is skipped entirely; it lands in neither
								// list.
								if (basket != null && basket.InAmendOrderMode) {
									if (basket.AmendOrderId == order.Id.ToString ()) {
										// skip the pending order if it is currently being amended in a basket
										// This order will be displayed on the amend alert screen
										continue;
									}
								}								
								isPending = true;
							}
							
							order.OrderNumber = order.Id.ToString ();
							order.OrderReference = order.FormattedOrderId;
							
							String deliveryAddress = GetAddressName(order.Address);
							
							if (order.ShoppingMethod == "delivery") {
								order.SlotType = SlotType.Delivery;
							} else {
								order.SlotType = SlotType.Click;
							}
							
							if (order.Slot != null) {
								if (order.Slot.Start.HasValue) {
									
									// set Display Date for both pending and previous orders - this is also used in sorting lists
									order.SlotDateTimeStart = TimeZoneInfo.ConvertTimeFromUtc(order.Slot.Start.Value, storeTimeZoneInfo);
							
									// check date for pending vs previous orders - if orders not expired, check date (for CALNOTOR only)
									if (!isPending && order.Status != "OrderCancelled") {
										if(order.SlotDateTimeStart != null 
											&& order.SlotDateTimeStart.GetValueOrDefault() > now)
										{
											order.OrderStatus = "Pending";
										}
									}
								}
								
								if(order.Slot.End.HasValue){
									order.SlotDateTimeEnd = TimeZoneInfo.ConvertTimeFromUtc(order.Slot.End.Value, storeTimeZoneInfo);
								}
							}
							
							// TotalPrice must parse as a float in the current culture.
							order.GuidePrice = GroceryFormatter.FormatCurrency (float.Parse (order.TotalPrice));
						
							
							// A missing slot time is formatted as an empty string.
							order.DeliveryInformation = string.Format(Grocery.Resources.GroceryResources.OrderDeliveryInformationFormat,
								deliveryAddress,
								order.SlotDateTimeStart.HasValue ? order.SlotDateTimeStart.Value.ToString("dddd d MMMM") : string.Empty,
								order.SlotDateTimeStart.HasValue ? order.SlotDateTimeStart.Value.ToString("HH:mm") : string.Empty,
								order.SlotDateTimeEnd.HasValue ? order.SlotDateTimeEnd.Value.ToString("HH:mm") : string.Empty);
							
							// Added for sorting lists
							if (order.SlotDateTimeStart.HasValue) {
								order.DeliveryDate = order.SlotDateTimeStart.Value.Date;
							}
							
						    if (isPending) {
							    pendingOrders.Add (order);
						    } else {
							    // convert the pending order to a previous order
							    previousOrders.Add(TransformPendingOrderToPreviousOrder(order));
						    }
						}
						
						//Add the pending orders to list by sorting
						this.pendingOrders = pendingOrders.OrderBy(i => i.SlotDateTimeStart.GetValueOrDefault()).ToList ();
						
						//Add the previous orders to list by sorting
						this.previousOrders = previousOrders.OrderByDescending(i => i.SlotDateTimeStart.GetValueOrDefault()).ToList ();
						
						// publish previous orders for now. cached list will contain previous and pending orders
						this.entityList = this.previousOrders;
					}

					//Let other components to know the Command complete status.
					OnProviderUpdated (response);
				
				} else {
					this.state = ProviderState.Error;
					//Let other components to know about error
					OnProviderUpdateError (response);
				}
			}
		}

		private PreviousOrderEntity TransformPendingOrderToPreviousOrder(PendingOrderEntity pendingOrder){
			
			PreviousOrderEntity previousOrder = new PreviousOrderEntity(pendingOrder);
			previousOrder.DeliveryDate = pendingOrder.DeliveryDate;
			previousOrder.OrderDate = pendingOrder.DeliveryDate.HasValue ? pendingOrder.DeliveryDate.Value.ToString("dddd d MMMM", System.Globalization.CultureInfo.CurrentCulture) : string.Empty;
			previousOrder.OrderNumber = pendingOrder.OrderNumber;
			previousOrder.OrderRefNumber = pendingOrder.OrderReference;
			previousOrder.SlotDateTimeStart = pendingOrder.SlotDateTimeStart;
			previousOrder.SlotDateTimeEnd = pendingOrder.SlotDateTimeEnd;
			previousOrder.DeliveryLocationDateTimeDescription = pendingOrder.DeliveryInformation;
			
			if(pendingOrder.SlotType == SlotType.Click){
				previousOrder.IsClickAndCollect = "True";
			} else {
				previousOrder.IsClickAndCollect = "False";
			}
			
			previousOrder.GuidePrice = pendingOrder.GuidePrice;
			// The display status set above wins, otherwise the backend Status is used.
			previousOrder.OrderStatus = string.IsNullOrEmpty(pendingOrder.OrderStatus) ? pendingOrder.Status : pendingOrder.OrderStatus;

			return previousOrder;
		}
		
		/// <summary>
		/// Returns the first non-empty of Name, then AddressLine1 to AddressLine6. A null address
		/// or all-empty fields give an empty string.
		/// </summary>
		private string GetAddressName(AddressEntity address){
			if(address == null) {
				return string.Empty;
			}
			if(!string.IsNullOrEmpty(address.Name)) {
				return address.Name;
			} else if (!string.IsNullOrEmpty(address.AddressLine1)) {
				return address.AddressLine1;
			} else if (!string.IsNullOrEmpty(address.AddressLine2)) {
				return address.AddressLine2;
			} else if (!string.IsNullOrEmpty(address.AddressLine3)) {
				return address.AddressLine3;
			} else if (!string.IsNullOrEmpty(address.AddressLine4)) {
				return address.AddressLine4;
			} else if (!string.IsNullOrEmpty(address.AddressLine5)) {
				return address.AddressLine5;
			} else if (!string.IsNullOrEmpty(address.AddressLine6)) {
				return address.AddressLine6;
			}
			return string.Empty;	
		}
	
	}//Class-InternationalListPendingOrdersProvider
}
