/*
 * Index-based buy-list menu access: count, title by index, and selection.
 */
namespace Grocery.iOS
{
	public interface IBuyListiPadTableView
	{
		void BuyListMenuSelectedWithIndex(int index);
		int BuyListMenuCount();
		string BuyListMenuWithIndex(int index);
	}
}
