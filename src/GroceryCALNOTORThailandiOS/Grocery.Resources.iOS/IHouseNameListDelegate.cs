/*
 * Supplies house-name address options and receives the selected row.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity;

namespace Grocery.iOS
{
	public interface IHouseNameListDelegate
	{
		List<TextValueEntity> DeliveryAddressList();
		void SelectedIndexpath(int row);
	}
}
