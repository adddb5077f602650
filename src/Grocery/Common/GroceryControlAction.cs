using System;

namespace Grocery.Common
{
	/// <summary>
	/// An application action that the grocery controller asks its control delegate to run.
	/// </summary>
	public enum GroceryControlAction
	{
		InitiateCheckout,
		ResetToHomeScreen
	}
}
