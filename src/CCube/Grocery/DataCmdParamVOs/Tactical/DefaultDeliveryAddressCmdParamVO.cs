using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reads the customer's default delivery address.
	/// </summary>
	public class DefaultDeliveryAddressCmdParamVO : DataCmdParamVO
	{
	}
}
