using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the special offers menu.
	/// </summary>
	public class ListSpecialOffersMenuCmdParamVO : DataCmdParamVO
	{
		public int Count { get; set; }
	}
}
