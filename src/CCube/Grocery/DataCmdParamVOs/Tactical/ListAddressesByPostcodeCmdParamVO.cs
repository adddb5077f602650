using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the addresses at a postcode.
	/// </summary>
	public class ListAddressesByPostcodeCmdParamVO : DataCmdParamVO
	{
		public ListAddressesByPostcodeCmdParamVO(string postcode)
		{
			Postcode = postcode;
		}

		public string Postcode { get; set; }
	}
}
