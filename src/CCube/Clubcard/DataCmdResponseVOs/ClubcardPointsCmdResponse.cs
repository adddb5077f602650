using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;

namespace CCube.Clubcard.DataCmdResponseVOs
{
	public class ClubcardPointsCmdResponse : DataResponse
	{
	}
}
