/*
 * Callback signalling that the quick guide view is done.
 */
namespace Grocery.iOS
{
	public interface IQuickGuideDelegate
	{
		void QuickGuideViewDone ();
	}
}
