using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// An offer on a product or a basket line.
	/// </summary>
	public class PromotionEntity
	{
		public string PromotionId { get; set; }

		public string OfferText { get; set; }

		public DateTime? StartDate { get; set; }

		public DateTime? EndDate { get; set; }

		/// <summary>
		/// True when the basket line does not yet qualify for the offer.
		/// </summary>
		public bool MissedPromotion { get; set; }
	}
}
