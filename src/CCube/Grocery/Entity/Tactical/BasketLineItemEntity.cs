using System;
using System.Collections.Generic;

using CCube.Grocery.DataCmdParamVOs.Tactical;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A line of the basket: a product and the quantity the customer wants.
	/// </summary>
	public class BasketLineItemEntity
	{
		public string ProductId { get; set; }

		public string BaseProductId { get; set; }

		public string EANBarcode { get; set; }

		public string Name { get; set; }

		public string ImagePath { get; set; }

		public string LargeImagePath { get; set; }

		public float Price { get; set; }

		public string PriceDescription { get; set; }

		public float UnitPrice { get; set; }

		public string UnitType { get; set; }

		public string ProductType { get; set; }

		/// <summary>
		/// The weight chosen for a catch weight product, as text.
		/// </summary>
		public string CatchWeight { get; set; }

		public float? AverageWeight { get; set; }

		public float? InternationalQuantity { get; set; }

		public string CustomerUnitChoice { get; set; }

		public int BasketLineQuantity { get; set; }

		/// <summary>
		/// What the line costs (quantity times price), as a guide until the order is picked.
		/// </summary>
		public float BasketLineGuidePrice { get; set; }

		public string BasketLineErrorMessage { get; set; }

		public string BasketLinePromoMessage { get; set; }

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

		public bool? IsForSale { get; set; }

		public string Message { get; set; }

		public string ToolTip { get; set; }

		public string NoteForPersonalShopper { get; set; }

		/// <summary>
		/// The substitution choice as the web API sends it: "no" (or "DoNotSubsitute") not to substitute, "yes_with_note", otherwise substitute.
		/// </summary>
		public string SubstitutionOption { get; set; }

		public string SubstitutionNote { get; set; }

		/// <summary>
		/// <see cref="SubstitutionOption"/> as a value.
		/// </summary>
		public SubstitutionOption SubstitutionValue
		{
			get
			{
				SubstitutionOption value;
				if (!string.IsNullOrEmpty(SubstitutionOption) && Enum.TryParse<SubstitutionOption>(SubstitutionOption, true, out value))
				{
					return value;
				}
				return DataCmdParamVOs.Tactical.SubstitutionOption.SubstituteProduct;
			}
		}

		public List<PromotionEntity> Promotions { get; set; }

		public string OfferID { get; set; }

		public string OfferPromotion { get; set; }

		public string OfferValidity { get; set; }

		public string StorageInfo { get; set; }

		public string PriceTaxonomyNodeId { get; set; }
	}
}
