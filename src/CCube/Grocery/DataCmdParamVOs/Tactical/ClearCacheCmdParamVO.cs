using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Clears the answers kept from earlier actions.
	/// </summary>
	public class ClearCacheCmdParamVO : DataCmdParamVO
	{
	}
}
