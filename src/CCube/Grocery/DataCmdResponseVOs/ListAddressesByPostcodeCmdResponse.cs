using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.RestResults.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The addresses at a postcode.
	/// </summary>
	public class ListAddressesByPostcodeCmdResponse : DataResponse
	{
		public ListAddressesByPostcodeResult Response { get; set; }
	}
}
