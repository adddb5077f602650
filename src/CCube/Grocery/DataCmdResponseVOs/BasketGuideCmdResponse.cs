/*
 * Returns the basket's totals as a single BasketEntity inside a DataResponse.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The basket's totals.
	/// </summary>
	public class BasketGuideCmdResponse : DataResponse
	{
		public BasketEntity BasketEntity { get; set; }
	}
}
