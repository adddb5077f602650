/*
 * Supplies a super-department table's range list and receives the selected row index.
 */
using System.Collections.Generic;
using CCube.Grocery.RestResults.Tactical;

namespace Grocery.iOS
{
	public interface ISuperDepartmentTableViewSourceDelegate
	{
		List<RangeBase> RangeList();
		void RangeSelected(int index);
	}
}
