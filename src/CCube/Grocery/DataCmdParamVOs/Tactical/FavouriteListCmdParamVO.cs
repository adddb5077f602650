using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdParamVOs.Tactical;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the customer's favourite products.
	/// </summary>
	public class FavouriteListCmdParamVO : FilterCommandParamBase
	{
		public FavouriteListCmdParamVO(int page)
		{
			Page = page;
		}
	}
}
