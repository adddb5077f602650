/*
 * Favourites table edit callbacks: select, deselect, edit-mode check and WhyNotTryCount.
 */
using MonoTouch.Foundation;

namespace Grocery.iOS
{
	public interface FavouriteTableViewEditingDelegate
	{
		void Selected();
		void DeSelected();
		bool IsInEditMode() ;
		int WhyNotTryCount();
	}
}
