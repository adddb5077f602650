using System;

using CCube.Core.ActionVOs;

namespace CCube.Grocery.Common
{
	/// <summary>
	/// Raised when a grocery state (amend mode, sign in, ...) has changed or is changing.
	/// </summary>
	public delegate void GroceryUpdateHandler();

	/// <summary>
	/// Raised with the web API's answer when a grocery action has completed or failed.
	/// </summary>
	public delegate void GroceryUpdateResponseHandler(ActionResponse response);

	/// <summary>
	/// Raised when the customer's profile has been read.
	/// </summary>
	public delegate void GetProfileUpdateHandler();

	/// <summary>
	/// Raised with the OS versions the application supports and its latest version.
	/// </summary>
	public delegate void CheckAppVersionHandler(string minimumOSVersion, string maximumOSVersion, string latestApplicationVersion);
}
