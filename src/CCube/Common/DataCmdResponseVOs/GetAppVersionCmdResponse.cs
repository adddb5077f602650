using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;

namespace CCube.Common.DataCmdResponseVOs
{
	public class GetAppVersionCmdResponse : DataResponse
	{
	}
}
