using MonoTouch.Foundation;

namespace Grocery.iOS
{
	partial class BasketViewController
	{
		[Outlet]
		MonoTouch.UIKit.UICollectionView basketGridCollectionView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UITableView basketTableView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel chosenSlotTypeLabel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIView chosenSlotView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel clubcardLabel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel collectionLabel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel dayLabel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel dayOfweek { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel deliveryDetails { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIButton dropDownButton { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIView dropDownView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel guidePriceLabel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel itemsLabel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIButton leftBarButton { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel monthLabel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIButton rightBarButton { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel savingsLabel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIImageView slotTypeImageView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel timeLabel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel titleField { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (basketGridCollectionView != null) {
				basketGridCollectionView.Dispose ();
				basketGridCollectionView = null;
			}

			if (basketTableView != null) {
				basketTableView.Dispose ();
				basketTableView = null;
			}

			if (chosenSlotTypeLabel != null) {
				chosenSlotTypeLabel.Dispose ();
				chosenSlotTypeLabel = null;
			}

			if (chosenSlotView != null) {
				chosenSlotView.Dispose ();
				chosenSlotView = null;
			}

			if (clubcardLabel != null) {
				clubcardLabel.Dispose ();
				clubcardLabel = null;
			}

			if (collectionLabel != null) {
				collectionLabel.Dispose ();
				collectionLabel = null;
			}

			if (dayLabel != null) {
				dayLabel.Dispose ();
				dayLabel = null;
			}

			if (dayOfweek != null) {
				dayOfweek.Dispose ();
				dayOfweek = null;
			}

			if (deliveryDetails != null) {
				deliveryDetails.Dispose ();
				deliveryDetails = null;
			}

			if (dropDownButton != null) {
				dropDownButton.Dispose ();
				dropDownButton = null;
			}

			if (dropDownView != null) {
				dropDownView.Dispose ();
				dropDownView = null;
			}

			if (guidePriceLabel != null) {
				guidePriceLabel.Dispose ();
				guidePriceLabel = null;
			}

			if (itemsLabel != null) {
				itemsLabel.Dispose ();
				itemsLabel = null;
			}

			if (leftBarButton != null) {
				leftBarButton.Dispose ();
				leftBarButton = null;
			}

			if (monthLabel != null) {
				monthLabel.Dispose ();
				monthLabel = null;
			}

			if (rightBarButton != null) {
				rightBarButton.Dispose ();
				rightBarButton = null;
			}

			if (savingsLabel != null) {
				savingsLabel.Dispose ();
				savingsLabel = null;
			}

			if (slotTypeImageView != null) {
				slotTypeImageView.Dispose ();
				slotTypeImageView = null;
			}

			if (timeLabel != null) {
				timeLabel.Dispose ();
				timeLabel = null;
			}

			if (titleField != null) {
				titleField.Dispose ();
				titleField = null;
			}
		}
	}
}
