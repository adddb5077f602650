using System;
using System.Collections.Generic;

using SQLite;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A product of the store's catalogue, as the web API lists it; also kept in the product cache database
	/// (without its catch weights and promotions).
	/// </summary>
	public class ProductEntity
	{
		public string ProductId { get; set; }

		public string BaseProductId { get; set; }

		public string EANBarcode { get; set; }

		public string Name { get; set; }

		public string Category { get; set; }

		public string ImagePath { get; set; }

		public string LargeImagePath { get; set; }

		/// <summary>
		/// The price of one unit, or of the average weight for a catch weight product.
		/// </summary>
		public float Price { get; set; }

		public string PriceDescription { get; set; }

		/// <summary>
		/// The price of one <see cref="UnitType"/> (per kg, per litre...).
		/// </summary>
		public float UnitPrice { get; set; }

		public string UnitType { get; set; }

		/// <summary>
		/// "CatchWeightProduct" for a product sold by weight, otherwise the product's kind.
		/// </summary>
		public string ProductType { get; set; }

		public float CatchWeight { get; set; }

		[Ignore]
		public List<CatchWeight> CatchWeightList { get; set; }

		public float? AverageWeight { get; set; }

		public float? InternationalQuantity { get; set; }

		public string CustomerUnitChoice { get; set; }

		public int Quantity { get; set; }

		public int MaximumPurchaseQuantity { get; set; }

		public bool AddEnabled { get; set; }

		public bool DeleteEnabled { get; set; }

		public bool IsAddEnabled
		{
			get { return AddEnabled; }
		}

		public bool IsDeleteEnabled
		{
			get { return DeleteEnabled; }
		}

		public bool IsAvailable { get; set; }

		public bool IsProductNew { get; set; }

		/// <summary>
		/// True for a product suggested with the results ("Why not try"), not one that was asked for.
		/// </summary>
		public bool IsWhyNotTry { get; set; }

		public string Message { get; set; }

		[Ignore]
		public List<PromotionEntity> Promotions { get; set; }

		public string OfferID { get; set; }

		public string OfferPromotion { get; set; }

		public string OfferValidity { get; set; }

		public DateTime OfferValidFrom { get; set; }

		public DateTime OfferValidUntil { get; set; }
	}
}
