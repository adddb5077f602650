using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reads the slot the customer has booked.
	/// </summary>
	public class ChosenSlotInfoCmdParamVO : DataCmdParamVO
	{
		public bool IsSurchargeMessageRequired { get; set; }
	}
}
