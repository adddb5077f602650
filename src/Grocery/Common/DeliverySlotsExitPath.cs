using System;

namespace Grocery.Common
{
	/// <summary>
	/// Where the slot booking screen returns to: the delivery slots (its first week).
	/// The callers pass it as the slot booking screen's initial week number.
	/// </summary>
	public static class DeliverySlotsExitPath
	{
		public const int DeliverySlots = 0;
	}
}
