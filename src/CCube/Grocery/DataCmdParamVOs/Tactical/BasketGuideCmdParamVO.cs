using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reads the basket's totals.
	/// </summary>
	public class BasketGuideCmdParamVO : DataCmdParamVO
	{
		public bool IsSurchargeMessageRequired { get; set; }
	}
}
