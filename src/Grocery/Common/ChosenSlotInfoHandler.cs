using System;
using CCube.Core.ActionVOs;

namespace Grocery.Common
{
	/// <summary>
	/// Raised with the web API's answer when the customer's chosen slot has been read, or could not be.
	/// </summary>
	public delegate void ChosenSlotInfoHandler(ActionResponse response);
}
