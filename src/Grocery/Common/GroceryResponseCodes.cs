using System;
using CCube.Core.DataCmdResponseVOs;

namespace Grocery.Common
{
	/// <summary>
	/// Status codes of the web API's answers to the basket actions.
	/// </summary>
	public enum GroceryResponseCodes
	{
		/// <summary>The basket was changed.</summary>
		GROC_S_IM_OK = DataCmdResponse.ERR_SUCCESS,
		/// <summary>Some of the basket's lines could not be changed; the basket answered is the current one.</summary>
		GROC_E_FAILEDTOALTERBASKET = 2142
	}
}
