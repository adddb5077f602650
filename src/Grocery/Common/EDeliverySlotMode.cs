using System;

namespace Grocery.Common
{
	/// <summary>
	/// How the slot booking screen is shown.
	/// </summary>
	public enum EDeliverySlotMode
	{
		eModal
	}
}
