using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// One weight a catch weight product can be bought at, with its price as shown.
	/// </summary>
	public class CatchWeight
	{
		public double Weight { get; set; }

		public string Price { get; set; }
	}
}
