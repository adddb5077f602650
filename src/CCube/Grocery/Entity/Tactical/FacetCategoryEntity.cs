using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A category of filters ("Department", "Shelf", "Promotion"...) with its facets.
	/// </summary>
	public class FacetCategoryEntity
	{
		public string Category { get; set; }

		public List<FacetEntity> Facets { get; set; } = new List<FacetEntity>();
	}
}
