using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reads the state of this version of the application.
	/// </summary>
	public class GetAppStatusCmdParamVO : DataCmdParamVO
	{
	}
}
