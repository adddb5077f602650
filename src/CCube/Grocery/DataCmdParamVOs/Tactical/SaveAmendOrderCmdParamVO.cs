using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Saves the changes made to the order being amended.
	/// </summary>
	public class SaveAmendOrderCmdParamVO : DataCmdParamVO
	{
	}
}
