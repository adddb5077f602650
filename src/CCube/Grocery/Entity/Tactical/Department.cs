using System;
using System.Collections.Generic;

using CCube.Grocery.RestResults.Tactical;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A department of the store (a top level range).
	/// </summary>
	public class Department : RangeBase
	{
	}
}
