using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reads the details of a product.
	/// </summary>
	public class ProductDetailCmdParamVO : DataCmdParamVO
	{
		public ProductDetailCmdParamVO(string productId)
		{
			ProductId = productId;
		}

		public string ProductId { get; set; }
	}
}
