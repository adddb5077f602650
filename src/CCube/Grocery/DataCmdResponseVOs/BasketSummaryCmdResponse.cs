/*
 * Gives the basket's id, a product category version string, and whether an order is being amended.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// A summary of the basket.
	/// </summary>
	public class BasketSummaryCmdResponse : DataResponse
	{
		public string BasketId { get; set; }

		public string ProductCategoryVersionNo { get; set; }

		public bool InAmendOrderMode { get; set; }
	}
}
