using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The address of a collection point.
	/// </summary>
	public class CollectionPointAddressCmdResponse : DataResponse
	{
		public string CollectionPointAddress { get; set; }

		public string Postcode { get; set; }
	}
}
