/*
 * Answer to listing the customer's delivery addresses, on top of DataResponse's shared fields.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The customer's delivery addresses.
	/// </summary>
	public class ListDeliveryAddressesCmdResponse : DataResponse
	{
		/// <summary>
		/// One entry per delivery address the web API returns for the customer.
		/// </summary>
		public List<DeliveryAddressEntity> DeliveryAddressList { get; set; }
	}
}
