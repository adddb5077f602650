using System;

namespace Grocery.Common
{
	/// <summary>
	/// The customer's context that the dashboard shows.
	/// </summary>
	public enum ContextState
	{
		None,
		Initialising,
		SignedOut,
		BookSlot,
		AmendSlot,
		AmendOrder,
		ImminentOrder,
		Checkout
	}
}
