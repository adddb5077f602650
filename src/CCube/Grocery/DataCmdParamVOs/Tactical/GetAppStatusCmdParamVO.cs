using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	public class GetAppStatusCmdParamVO : DataCmdParamVO
	{
	}
}
