using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the products of an offer.
	/// </summary>
	public class ListProductsByOfferCmdParamVO : DataCmdParamVO
	{
		public ListProductsByOfferCmdParamVO(string offerId)
		{
			OfferId = offerId;
		}

		public string OfferId { get; set; }
	}
}
