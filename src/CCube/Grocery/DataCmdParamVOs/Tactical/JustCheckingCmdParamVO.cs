using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reads what the customer should check before checking out.
	/// </summary>
	public class JustCheckingCmdParamVO : DataCmdParamVO
	{
		public bool IsSurchargeMessageRequired { get; set; }
	}
}
