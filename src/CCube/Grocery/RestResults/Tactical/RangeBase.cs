using System;
using System.Collections.Generic;

namespace CCube.Grocery.RestResults.Tactical
{
	/// <summary>
	/// A range of the store's catalogue (department, aisle, shelf) and the ranges inside it.
	/// </summary>
	public class RangeBase
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public List<RangeBase> Ranges { get; set; }
	}
}
