using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The products of an offer.
	/// </summary>
	public class ListProductsByOfferCmdResponse : DataResponse
	{
		public List<ProductEntity> Entity { get; set; }
	}
}
