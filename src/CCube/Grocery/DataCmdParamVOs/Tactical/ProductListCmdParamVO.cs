using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdParamVOs.Tactical;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the products of a category (shelf).
	/// </summary>
	public class ProductListCmdParamVO : FilterCommandParamBase
	{
		public ProductListCmdParamVO(string categoryId)
		{
			CategoryId = categoryId;
		}

		public string CategoryId { get; set; }
	}
}
