using System;

namespace Grocery.Common
{
	/// <summary>
	/// Status codes of the web API's answers that are messages to the customer rather than failures.
	/// </summary>
	public enum ApplicationMessages
	{
		/// <summary>The search or list has no results.</summary>
		NoProducts = 2230,
		/// <summary>The action needs a signed in customer.</summary>
		AnonymousUserNotAllowedOperation = 2200
	}
}
