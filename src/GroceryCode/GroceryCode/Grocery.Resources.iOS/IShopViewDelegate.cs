/*
 * Shop view contract: a hierarchy number, the range list and selection, shop-all and
 * super-department actions, and an updating flag.
 */
using CCube.Grocery.RestResults.Tactical;
using System.Collections.Generic;

namespace Grocery.iOS
{
	public interface IShopViewDelegate
	{
		int GetShopHierarchy();
		void RangeSelected(int index);
		List<RangeBase> RangeList();
		void ShopAllCategories();
		void SuperDeparmtentPressed();
		bool IsUpdating();
	}
}
