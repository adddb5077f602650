using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the store's departments, with the ranges inside them.
	/// </summary>
	public class RangeCmdParamVO : DataCmdParamVO
	{
	}
}
