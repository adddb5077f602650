using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// A product with its details.
	/// </summary>
	public class ProductDetailCmdResponse : DataResponse
	{
		public ProductDetailEntity ProductDetail { get; set; }
	}
}
