/*
 * Names the StatusCode values that answers carry, with 0 as success.
 */
using System;

namespace CCube.Core.DataCmdResponseVOs
{
	/// <summary>
	/// Status codes of the answers to actions.
	/// </summary>
	public static class DataCmdResponse
	{
		public const int ERR_SUCCESS = 0;
		public const int ERR_INVALID_DATA = 2100;
		public const int ERR_INVALID_PASSWORD = 2105;
		public const int ERR_INVALID_CLUBCARD = 2110;
		public const int ERR_INVALID_LOGIN = 2130;
		public const int ERR_PASSWORD_CANT_REUSE = 2135;
		public const int ERR_INVALID_BASKET = 2140;
		public const int ERR_BASKET_LIMIT_EXCEEDED = 2141;
		public const int ERR_PASSWORD_EXPIRED = 2150;
		public const int ERR_INTIMATE_CATEGORY_LINE_LIMIT_FAILED = 2265;
		public const int ERR_BASKET_TRANSACTION_UNAVAILABLE = 2395;
		/// <summary>
		/// InternationalGroceryConnector sets this on answers it builds itself after an exception,
		/// a failing HTTP status or an empty reply.
		/// </summary>
		public const int ERR_SYSTEM_FAILURE = 99999;
	}
}
