using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A filter of a facet category and how many products it matches.
	/// </summary>
	public class FacetEntity
	{
		public FacetEntity()
		{
		}

		/// <summary>
		/// A copy of <paramref name="facet"/>.
		/// </summary>
		public FacetEntity(FacetEntity facet)
		{
			FacetId = facet.FacetId;
			FacetName = facet.FacetName;
			BinCount = facet.BinCount;
			IsSelected = facet.IsSelected;
		}

		public int FacetId { get; set; }

		public string FacetName { get; set; }

		public int BinCount { get; set; }

		public bool IsSelected { get; set; }
	}
}
