using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Common.DataCmdParamVOs.Tactical
{
	public class ServerDateTimeCmdParamVO : DataCmdParamVO
	{
	}
}
