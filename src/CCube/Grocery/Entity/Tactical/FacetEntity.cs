using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A filter of a facet category and how many products it matches.
	/// </summary>
	public class FacetEntity
	{
		public int FacetId { get; set; }

		public string FacetName { get; set; }

		public int BinCount { get; set; }

		public bool IsSelected { get; set; }
	}
}
