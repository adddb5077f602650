/*
 * Describes one buy list with its id, name, description, image address and product entities.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// A buy list and its products.
	/// </summary>
	public class BuyListCmdResponse : DataResponse
	{
		public string BuyListId { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public string ImageUrl { get; set; }

		/// <summary>
		/// Null until assigned, since nothing here creates the list.
		/// </summary>
		public List<ProductEntity> Products { get; set; }
	}
}
