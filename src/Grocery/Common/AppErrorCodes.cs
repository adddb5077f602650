using System;
using CCube.Core.DataCmdResponseVOs;

namespace Grocery.Common
{
	/// <summary>
	/// Status codes of the web API's answers to the collection point actions.
	/// </summary>
	public enum AppErrorCodes
	{
		Success = DataCmdResponse.ERR_SUCCESS,
		/// <summary>The store's cloud service failed.</summary>
		Azure_Error = 2410,
		/// <summary>The web API could not be reached.</summary>
		Communication_Error = DataCmdResponse.ERR_SYSTEM_FAILURE,
		/// <summary>The collection point service failed.</summary>
		Service_Provider_Error = 2415,
		/// <summary>There is no collection point for the address.</summary>
		No_Collection_Points = 2230
	}
}
