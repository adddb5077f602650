using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Empties the basket.
	/// </summary>
	public class EmptyBasketCmdParamVO : DataCmdParamVO
	{
	}
}
