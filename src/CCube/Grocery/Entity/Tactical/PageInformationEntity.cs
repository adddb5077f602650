using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// Which page of a list of results this is.
	/// </summary>
	public class PageInformationEntity
	{
		public int PageNo { get; set; }

		public int PageCount { get; set; }

		public int Count { get; set; }

		public int TotalCount { get; set; }
	}
}
