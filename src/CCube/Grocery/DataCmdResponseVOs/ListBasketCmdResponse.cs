using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The basket and its lines.
	/// </summary>
	public class ListBasketCmdResponse : DataResponse
	{
		public BasketEntity BasketEntity { get; set; }

		public List<BasketLineItemEntity> BasketLineItems { get; set; }

		public float BasketGuideMultiBuySavings { get; set; }

		public int BasketTotalClubcardPoints { get; set; }
	}
}
