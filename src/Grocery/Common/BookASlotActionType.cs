using System;

namespace Grocery.Common
{
	/// <summary>
	/// What the slot booking screen was opened for: no particular action (its first week).
	/// The callers pass it as the slot booking screen's initial week number.
	/// </summary>
	public static class BookASlotActionType
	{
		public const int None = 0;
	}
}
