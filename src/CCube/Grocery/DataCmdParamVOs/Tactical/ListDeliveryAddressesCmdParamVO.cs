using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the customer's delivery addresses.
	/// </summary>
	public class ListDeliveryAddressesCmdParamVO : DataCmdParamVO
	{
	}
}
