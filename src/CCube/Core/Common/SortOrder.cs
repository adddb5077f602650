using System;

namespace CCube.Core.Common
{
	/// <summary>
	/// The order of a product list, as the screens name it (several names stand for the same order).
	/// </summary>
	public enum SortOrder
	{
		NONE = -1,
		Default = 0,
		PriceLowToHigh = 1,
		PriceLowHigh = PriceLowToHigh,
		LowToHigh = PriceLowToHigh,
		PriceHighToLow = 2,
		PriceHighLow = PriceHighToLow,
		HighToLow = PriceHighToLow,
		Ascending = 3,
		AToZ = Ascending,
		AZ = Ascending,
		Descending = 4,
		ZToA = Descending,
		ZA = Descending
	}
}
