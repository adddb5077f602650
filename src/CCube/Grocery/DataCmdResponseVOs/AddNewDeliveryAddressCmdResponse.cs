/*
 * Wraps the result of adding a delivery address in a DataResponse.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.RestResults.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The delivery address just added.
	/// </summary>
	public class AddNewDeliveryAddressCmdResponse : DataResponse
	{
		/// <summary>
		/// Typed as AddNewDeliveryAddressResult from the RestResults namespace rather than as an
		/// entity.
		/// </summary>
		public AddNewDeliveryAddressResult AddNewDeliveryAddressApiResult { get; set; }
	}
}
