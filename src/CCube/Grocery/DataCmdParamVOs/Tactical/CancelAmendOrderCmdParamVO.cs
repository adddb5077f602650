using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Stops amending an order, dropping the changes.
	/// </summary>
	public class CancelAmendOrderCmdParamVO : DataCmdParamVO
	{
	}
}
