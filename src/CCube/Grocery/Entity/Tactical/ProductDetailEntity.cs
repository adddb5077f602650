using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A product with its details.
	/// </summary>
	public class ProductDetailEntity : ProductEntity
	{
		public string ExtendedInfoUrl { get; set; }
	}
}
