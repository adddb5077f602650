using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// Answer to changing the delivery address.
	/// </summary>
	public class ChangeDeliveryAddressCmdResponse : DataResponse
	{
		public string ClickAndCollectAvailable { get; set; }
	}
}
