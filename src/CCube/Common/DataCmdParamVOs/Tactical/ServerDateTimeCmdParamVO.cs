using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Common.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reads the web API's date and time.
	/// </summary>
	public class ServerDateTimeCmdParamVO : DataCmdParamVO
	{
	}
}
