using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A product among the customer's favourites.
	/// </summary>
	public class FavouriteProductEntity : ProductEntity
	{
	}
}
