/*
 * Names a collection point by its virtual store id together with a postcode.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reads the address of a collection point.
	/// </summary>
	public class CollectionPointAddressCmdParamVO : DataCmdParamVO
	{
		/// <summary>
		/// Both values are stored as given, and neither is checked here.
		/// </summary>
		public CollectionPointAddressCmdParamVO(string virtualStoreId, string postcode)
		{
			VirtualStoreId = virtualStoreId;
			Postcode = postcode;
		}

		public string VirtualStoreId { get; set; }

		public string Postcode { get; set; }
	}
}
