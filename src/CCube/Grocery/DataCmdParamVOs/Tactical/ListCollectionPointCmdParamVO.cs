using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the collection points near a postcode.
	/// </summary>
	public class ListCollectionPointCmdParamVO : DataCmdParamVO
	{
		public ListCollectionPointCmdParamVO(string postcode)
		{
			Postcode = postcode;
		}

		public string Postcode { get; set; }
	}
}
