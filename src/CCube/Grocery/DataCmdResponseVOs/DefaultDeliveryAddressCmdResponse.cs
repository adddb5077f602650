using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The customer's default delivery address.
	/// </summary>
	public class DefaultDeliveryAddressCmdResponse : DataResponse
	{
		public DefaultDeliveryAddressEntity Result { get; set; }
	}
}
