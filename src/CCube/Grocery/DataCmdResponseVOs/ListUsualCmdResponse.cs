using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The products the customer usually buys.
	/// </summary>
	public class ListUsualCmdResponse : FilterCmdResponseBase
	{
		public List<ProductEntity> UsualList { get; set; }
	}
}
