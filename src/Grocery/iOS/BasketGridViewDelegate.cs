using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	/// <summary>
	/// The basket grid's delegate: a touched item shows its product's details, and scrolling is passed on to the basket
	/// (as the basket table's source does).
	/// </summary>
	public class BasketGridViewDelegate : UICollectionViewDelegate
	{
		private IBasketTableViewSourceInterface basketCollectionViewSourceInterface;
		private float lastOffset = 0;

		public BasketGridViewDelegate(IBasketTableViewSourceInterface basketCollectionViewSourceInterface)
		{
			this.basketCollectionViewSourceInterface = basketCollectionViewSourceInterface;
		}

		public override void ItemSelected(UICollectionView collectionView, NSIndexPath indexPath)
		{
			basketCollectionViewSourceInterface.ShowProductDetailForIndex(indexPath.Row);
		}

		public override void Scrolled(UIScrollView scrollView)
		{
			basketCollectionViewSourceInterface.Scrolled(lastOffset, scrollView.ContentOffset.Y);
			lastOffset = scrollView.ContentOffset.Y;
		}
	}
}
