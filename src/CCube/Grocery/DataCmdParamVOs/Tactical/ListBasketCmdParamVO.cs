using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the basket's lines.
	/// </summary>
	public class ListBasketCmdParamVO : DataCmdParamVO
	{
		public bool IsSurchargeMessageRequired { get; set; }
	}
}
