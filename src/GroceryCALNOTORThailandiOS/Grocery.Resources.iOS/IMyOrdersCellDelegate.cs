/*
 * Order cell callbacks that cancel or amend the order at an index path.
 */
using MonoTouch.Foundation;

namespace Grocery.iOS
{
	public interface IMyOrdersCellDelegate
	{
		void CancelOrder(NSIndexPath index);
		void AmendOrder(NSIndexPath index);
	}
}
