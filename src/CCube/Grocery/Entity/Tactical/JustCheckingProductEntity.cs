/*
 * Plain settable data for one product row on the "just checking" page. JustCheckingSectionEntity
 * lists these in its Products.
 */
using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A product shown on the "just checking" page.
	/// </summary>
	public class JustCheckingProductEntity
	{
		public string ID { get; set; }

		public string Name { get; set; }

		public string ImageURL { get; set; }

		/// <summary>
		/// Text as shown, unlike the float Price of ProductEntity.
		/// </summary>
		public string Price { get; set; }

		public int Quantity { get; set; }

		public string Message { get; set; }

		public string OfferID { get; set; }

		public string RestOfShelf { get; set; }

		public bool AddEnabled { get; set; }

		public bool DeleteEnabled { get; set; }
	}
}
