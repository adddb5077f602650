using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A product the customer usually buys.
	/// </summary>
	public class UsualProductEntity : ProductEntity
	{
	}
}
