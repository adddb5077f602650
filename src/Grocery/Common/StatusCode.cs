using System;
using CCube.Core.DataCmdResponseVOs;

namespace Grocery.Common
{
	/// <summary>
	/// Status codes of the web API's answers to the shopping list actions.
	/// </summary>
	public enum StatusCode
	{
		ErrorCodeSuccess = DataCmdResponse.ERR_SUCCESS
	}
}
