/*
 * Adds the basket's lines to the basket-guide answer, so one answer holds totals and lines.
 */
using System;
using System.Collections.Generic;

using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The basket's totals and its lines.
	/// </summary>
	public class ListBasketCmdResponse : BasketGuideCmdResponse
	{
		/// <summary>
		/// One entry per basket line, each with quantity and guide price.
		/// </summary>
		public List<BasketLineItemEntity> BasketLineItems { get; set; }

		public float BasketGuideMultiBuySavings { get; set; }

		public int BasketTotalClubcardPoints { get; set; }
	}
}
