using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdParamVOs.Tactical;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the products the customer usually buys.
	/// </summary>
	public class ListUsualCmdParamVO : FilterCommandParamBase
	{
		public ListUsualCmdParamVO(int page)
		{
			Page = page;
		}
	}
}
