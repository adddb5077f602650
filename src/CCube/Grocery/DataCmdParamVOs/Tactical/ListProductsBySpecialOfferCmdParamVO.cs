using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdParamVOs.Tactical;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the products on special offer, of one offer or of all.
	/// </summary>
	public class ListProductsBySpecialOfferCmdParamVO : FilterCommandParamBase
	{
		public ListProductsBySpecialOfferCmdParamVO(string offerId, int page)
		{
			OfferId = offerId;
			Page = page;
		}

		public string OfferId { get; set; }

		public string SuperDepartment { get; set; }

		public int Count { get; set; }
	}
}
