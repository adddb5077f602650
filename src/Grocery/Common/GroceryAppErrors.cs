using System;
using CCube.Core.DataCmdResponseVOs;

namespace Grocery.Common
{
	/// <summary>
	/// Status codes of the web API's answers to saving or cancelling the changes to an order (amend order).
	/// </summary>
	public enum GroceryAppErrors
	{
		AMEND_SAVE_FAILED_WITH_GENERAL_ERROR = 2280,
		AMEND_SAVE_FAILED_WITH_SESSION_EXPIRED_ERROR = 2281,
		/// <summary>The web API could not be reached.</summary>
		AMEND_SAVE_FAILED_WITH_SERVICE_UNAVAILABLE_ERROR = DataCmdResponse.ERR_SYSTEM_FAILURE,
		/// <summary>Some products of the order are no longer in stock.</summary>
		AMEND_SAVE_FAILED_WITH_STOCK_AVAILIABILITY_ERROR = 2283,
		/// <summary>The store cancelled the order.</summary>
		AMEND_SAVE_FAILED_WITH_ORDER_CANCELLED_BY_SYSTEM = 2284,
		/// <summary>The order can no longer be changed this way: it must go through the checkout.</summary>
		AMEND_SAVE_FAILED_WITH_WRONG_ORDER_STATUS = 2285
	}
}
