/*
 * Declares the checkout contract with two steps, ready for checkout and just checking. Each step
 * has a start method, a current state, its last ActionResponse and an update event. Beside these
 * are the delivery saver texts, the unavailable and missed promotion items, and an amend coupons
 * flag with a setter and a getter.
 */
using System;
using System.Collections.Generic;
using CCube.Core.ActionVOs;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The checkout: the ready for checkout and just checking steps and their results.
	/// </summary>
	public interface ICheckoutController
	{
		event CheckoutHandler ReadyForCheckoutUpdated;
		event CheckoutHandler JustCheckingUpdated;
		event CheckoutHandler CheckoutDone;
		ReadyForCheckoutState CurrentReadyForCheckoutState();
		JustCheckingState CurrentJustCheckingState();
		ActionResponse ReadyForCheckoutResponse();
		ActionResponse JustCheckingResponse();
		void StartReadyForCheckout();
		void StartJustChecking();
		void CheckoutComplete();
		bool HasDeliverySaverSection();
		string DeliverySaverMessage();
		string DeliverySaverDetail();
		bool HasUnavailableItems();
		List<JustCheckingProductEntity> UnavailableItems();
		bool HasMissedPromotionItems();
		List<JustCheckingProductEntity> MissedPromotionItems();
		void SetAmendCoupons(bool shouldAmendCoupons);
		bool ShouldAmendCoupons();
	}
}
