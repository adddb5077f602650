using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Makes one of the customer's addresses the delivery address.
	/// </summary>
	public class ChangeDeliveryAddressCmdParamVO : DataCmdParamVO
	{
		public ChangeDeliveryAddressCmdParamVO(string addressId)
		{
			AddressId = addressId;
		}

		public string AddressId { get; set; }
	}
}
