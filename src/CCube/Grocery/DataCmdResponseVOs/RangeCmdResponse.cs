using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The store's departments, with the ranges inside them.
	/// </summary>
	public class RangeCmdResponse : DataResponse
	{
		public List<Department> Ranges { get; set; }

		public string ProductCategoriesVersion { get; set; }
	}
}
