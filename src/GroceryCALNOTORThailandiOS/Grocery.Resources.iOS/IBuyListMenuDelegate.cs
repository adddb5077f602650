/*
 * Receives the name of the selected buy-list menu.
 */
using System;

namespace Grocery.iOS
{
	public interface IBuyListMenuDelegate
	{
		void BuyListMenuSelected (String menuName);
	}
}
