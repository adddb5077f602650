using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// The details of a product.
	/// </summary>
	public class ProductDetailEntity
	{
		public string ExtendedInfoUrl { get; set; }
	}
}
