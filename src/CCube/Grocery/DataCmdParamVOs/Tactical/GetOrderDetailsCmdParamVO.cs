/*
 * Identifies a previous order by number, reference and type, and asks for one page of its
 * products.
 */
using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdParamVOs.Tactical;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the products of a previous order.
	/// </summary>
	public class GetOrderDetailsCmdParamVO : FilterCommandParamBase
	{
		/// <summary>
		/// Page is the property inherited from FilterCommandParamBase. The three identifiers are
		/// stored as given.
		/// </summary>
		public GetOrderDetailsCmdParamVO(string orderNumber, string orderReference, string orderType, int page)
		{
			OrderNumber = orderNumber;
			OrderReference = orderReference;
			OrderType = orderType;
			Page = page;
		}

		public string OrderNumber { get; set; }

		public string OrderReference { get; set; }

		public string OrderType { get; set; }
	}
}
