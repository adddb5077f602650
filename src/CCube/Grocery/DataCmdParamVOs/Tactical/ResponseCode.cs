using System;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Status code of a successful answer to a grocery action.
	/// </summary>
	public enum ResponseCode
	{
		RESPONSE_OK = 0
	}
}
