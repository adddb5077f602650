using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Identity.DataCmdParamVOs.Tactical
{
	public class GetProfileCmdParamVO : DataCmdParamVO
	{
	}
}
