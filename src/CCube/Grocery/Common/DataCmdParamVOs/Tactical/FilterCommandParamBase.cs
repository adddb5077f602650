using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.Common.DataCmdParamVOs.Tactical
{
	public class FilterCommandParamBase : DataCmdParamVO
	{
	}
}
