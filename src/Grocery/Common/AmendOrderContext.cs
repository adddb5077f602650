using System;

namespace Grocery.Common
{
	/// <summary>
	/// Where the changes to an order were started from.
	/// </summary>
	public enum AmendOrderContext
	{
		None
	}
}
