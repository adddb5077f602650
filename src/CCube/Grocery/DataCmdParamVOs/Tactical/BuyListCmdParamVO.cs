using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reads a buy list (or several, their ids separated by commas).
	/// </summary>
	public class BuyListCmdParamVO : DataCmdParamVO
	{
		public BuyListCmdParamVO(string buyListId)
		{
			BuyListId = buyListId;
		}

		public string BuyListId { get; set; }
	}
}
