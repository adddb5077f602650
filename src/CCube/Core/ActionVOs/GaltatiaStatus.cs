using System;

namespace CCube.Core.ActionVOs
{
	/// <summary>
	/// Status codes of the answers (<c>ResponseVO.StatusCode</c>) that the screens tell apart.
	/// </summary>
	public enum GaltatiaStatus
	{
		Success = 0,
		SUCCESS = 0,
		OK = 0,
		CCUBE_STATUS_SUCCESS = 0,
		DomainExpiredWarning = 1,
		NoSlotBooked = 2,
		EmptyBasket = 3,
		Amend_WithinLastDayOfSlot = 2250,
		Amend_OrderMarketClosed = 2255,
		Amend_OrderCutOffPeriodExpired = 2260,
		Amend_UserOrdersOlderThanFiveDays = 2270,
		Amend_NotEligibleToAmendCarrierBag = 2275,
		/// <summary>The basket's checkout id has expired; the answer still holds the basket.</summary>
		CCUBE_STATUS_GROCERY_EXPIRED_CHECKOUTID = 2145
	}

	/// <summary>
	/// Status codes of the answers to commands.
	/// </summary>
	public enum CommandStatusCode
	{
		Success = 0,
		FailedWithSendingEanCodeWithMultipleProduct = 2235
	}
}
