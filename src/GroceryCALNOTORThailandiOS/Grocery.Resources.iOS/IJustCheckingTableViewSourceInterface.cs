/*
 * Table source contract for two lists, unavailable items and missed promotions, each read by count
 * and index with a label size for each row. It also takes add and remove presses by product id,
 * rest-of-shelf requests, scroll offsets, and the surcharge header and information screen.
 */
using CCube.Grocery.Entity.Tactical;
using MonoTouch.CoreGraphics;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using System.Drawing;

namespace Grocery.iOS
{
	public interface IJustCheckingTableViewSourceInterface
	{
		void AddButtonPressed(string productId);
		void RemoveButtonPressed(string productId);
		int GetUnavailableItemsCount();
		int GetPromotionMissedItemCount();
		JustCheckingProductEntity GetUnavailableItemForIndex(int index);
		JustCheckingProductEntity GetPromotionMissedItemForIndex(int index);
		SizeF GetLabelSizeForPromotionMissedItemAtIndex(int index);
		SizeF GetLabelSizeForUnavailableItemAtIndex(int index);
		void ShowRestOfShelfForItem(string productID,string shelfID,string productTitle,NSIndexPath indexPath);
		void Scrolled(float lastOffset,float newOffset);
		bool ShouldShowSurcharge();
		string SurchargeHeaderText();
		void PushSurchargeInformationViewController();
	}
}
