using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reads a summary of the basket.
	/// </summary>
	public class BasketSummaryCmdParamVO : DataCmdParamVO
	{
	}
}
