using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;

namespace CCube.Identity.DataCmdResponseVOs.Tactical
{
	public class GetProfileCmdResponse : DataResponse
	{
	}
}
