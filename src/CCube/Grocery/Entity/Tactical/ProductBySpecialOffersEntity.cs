using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A product on special offer.
	/// </summary>
	public class ProductBySpecialOffersEntity : ProductEntity
	{
	}
}
