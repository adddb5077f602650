using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Checks whether the basket can be checked out.
	/// </summary>
	public class ReadyForCheckoutCmdParamVO : DataCmdParamVO
	{
	}
}
