using System;
using CCube.Core.DataCmdResponseVOs;

namespace Grocery.Common
{
	/// <summary>
	/// Status codes of the web API's answers that the providers tell apart.
	/// </summary>
	public enum Errors
	{
		ERROR_CCUBE_OK = DataCmdResponse.ERR_SUCCESS,
		/// <summary>The list asked for has no items.</summary>
		ERROR_CCUBE_NODATA = 2230
	}
}
