using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Clubcard.DataCmdParamVOs.Tactical
{
	public class ClubcardPointsCmdParamVO : DataCmdParamVO
	{
	}
}
