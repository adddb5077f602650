using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A product of an offer.
	/// </summary>
	public class ListProductsByOfferEntity : ProductEntity
	{
	}
}
