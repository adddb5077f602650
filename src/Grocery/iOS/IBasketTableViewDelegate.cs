using System;

namespace Grocery.iOS
{
	/// <summary>
	/// Told by the basket's list and grid delegates when the customer touches a line or scrolls.
	/// </summary>
	public interface IBasketTableViewDelegate
	{
		void ShowProductDetailForIndex(int index);
		void Scrolled(float lastOffset, float newOffset);
	}
}
