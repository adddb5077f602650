using System;
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery;
using Grocery.Resources;
using System.Linq;

namespace Grocery.Common
{
	
	/// <summary>
	/// 	International product transformer.
	/// </summary>
	public class CALNOTORProductTransformer : IProductTransformer
	{
		#region Constructor
	
		public CALNOTORProductTransformer ()
		{
		}

		#endregion

		#region TransformProducts method
		
		/// <summary>
		/// Mutates the products in place. A null or empty list is left untouched.
		/// </summary>
		public void TransformProducts (List<ProductEntity> productsToTransform) {
				
			if (productsToTransform != null && productsToTransform.Count > 0) {

				// transform product prices into local formatted currency
				for (int i = 0; i < productsToTransform.Count; i++) {

					ProductEntity product = productsToTransform [i];
										
					// Backend call is overriding the entity field - only allow the calnoTor values for display purpose
					if(string.IsNullOrEmpty(product.CustomerUnitChoice) || product.CustomerUnitChoice.ToLower() == "Weight".ToLower()){
						product.CustomerUnitChoice = product.UnitType;
					}
					
					// localise the unit type for the screen
					if ((product.UnitType ?? string.Empty).ToLower () == "piece") {
						product.UnitType = GroceryResources.UnitTypePiece;
					} else if ((product.UnitType ?? string.Empty).ToLower () == "each") {
						product.UnitType = GroceryResources.UnitTypeEach;
					} else if ((product.UnitType ?? string.Empty).ToLower () == "kg") {
						product.UnitType = GroceryResources.UnitTypeKg;
					}
					
					// set the price description based on the unitprice - we do this here to obtain the currency symbol
					// 				 if the location was selected
					if (string.IsNullOrEmpty (product.PriceDescription) && !string.IsNullOrEmpty(product.UnitType)) {
						product.PriceDescription = GroceryFormatter.FormatCurrency (product.UnitPrice) + "/" + product.UnitType;
					}
					
					// Setting product type will control what controller the app uses for this product
					if (product.ProductType.Equals ("Quantity")) {
						product.ProductType = "QuantityOnlyProduct";
					} else if (product.ProductType.Equals ("Weight")) {
						product.ProductType = "CatchWeightProduct";
						
						// need to add catchweight list for catchweight products
						product.CatchWeight = product.AverageWeight.Value;
						product.CatchWeightList = new List<CatchWeight>(1);
						CatchWeight cw = new CatchWeight();
						cw.Price = GroceryFormatter.FormatCurrency(product.Price);
						cw.Weight = double.Parse(product.AverageWeight.Value.ToString());
						product.CatchWeightList.Add(cw);
						
					} else if (product.ProductType.Equals ("QuantityOrWeight")) {
						product.ProductType = "LooseWeightOrQuantityProduct";
					}

					// if a special offer is set it return a single array item and we have to read further into the array to populate the entity fields prior to shipping to UI side
					if (product.Promotions != null && product.Promotions.Count > 0) {
						 
						 // Only the first promotion is used. Its StartDate and EndDate must both
						 // have values.
						 PromotionEntity promotion = product.Promotions[0];
						
						product.OfferValidFrom = promotion.StartDate.Value.Date;
						product.OfferValidUntil = promotion.EndDate.Value.Date;
						
						product.OfferID = promotion.PromotionId;
						
						product.OfferPromotion = !string.IsNullOrEmpty(promotion.OfferText) ? promotion.OfferText : "Offer";
		
						product.OfferValidity = string.Format(Grocery.Resources.GroceryResources.OfferValidityFormat, promotion.StartDate.Value.Date.ToString("d"), promotion.EndDate.Value.Date.ToString("d"));
					}
					
					// replace windows slashes with linux style - this is because paths on full screen begin with a slash 
					if(product.ImagePath.Contains("\\")){
						product.ImagePath = product.ImagePath.Replace("\\", "/");
					}
						
				}
			}
		}
		#endregion
	}
}
