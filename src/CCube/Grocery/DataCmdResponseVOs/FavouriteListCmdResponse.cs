/*
 * Returns the favourite products as ProductEntity objects. The base FilterCmdResponseBase holds
 * the shared filter response data.
 */
using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The customer's favourite products.
	/// </summary>
	public class FavouriteListCmdResponse : FilterCmdResponseBase
	{
		public List<ProductEntity> FavouriteList { get; set; }
	}
}
