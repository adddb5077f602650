using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdParamVOs.Tactical;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the other products of a product's shelf.
	/// </summary>
	public class RestOfShelfCmdParamVO : FilterCommandParamBase
	{
		public RestOfShelfCmdParamVO(string shelfId, int page)
		{
			ShelfId = shelfId;
			Page = page;
		}

		public string ShelfId { get; set; }
	}
}
