using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;

namespace CCube.Grocery.DataCmdResponseVOs
{
	public class CollectionPointAddressCmdResponse : DataResponse
	{
	}
}
