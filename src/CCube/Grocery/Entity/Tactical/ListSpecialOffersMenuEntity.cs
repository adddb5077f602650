using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// An entry of the special offers menu.
	/// </summary>
	public class ListSpecialOffersMenuEntity
	{
		public string Id { get; set; }

		public string Name { get; set; }
	}
}
