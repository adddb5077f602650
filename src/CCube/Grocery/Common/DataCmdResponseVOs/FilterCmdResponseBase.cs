using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;

namespace CCube.Grocery.Common.DataCmdResponseVOs
{
	public class FilterCmdResponseBase : DataResponse
	{
	}
}
