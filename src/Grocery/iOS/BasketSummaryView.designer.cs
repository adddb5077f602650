using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	public partial class BasketSummaryView
	{
		[Outlet]
		UILabel clubCardPointsDataLabel { get; set; }

		[Outlet]
		UILabel clubcardPointsLabel { get; set; }

		[Outlet]
		UIImageView exclamatoryImageView { get; set; }

		[Outlet]
		UILabel guidePriceDataLabel { get; set; }

		[Outlet]
		UILabel guidePriceLabel { get; set; }

		[Outlet]
		UILabel itemsDataLabel { get; set; }

		[Outlet]
		UILabel itemsLabel { get; set; }

		[Outlet]
		UIImageView lineDividerImageView { get; set; }

		[Outlet]
		UILabel savingsDataLabel { get; set; }

		[Outlet]
		UILabel savingsLabel { get; set; }

		[Outlet]
		UIButton showEmptySubstitutionButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (clubCardPointsDataLabel != null) {
				clubCardPointsDataLabel.Dispose ();
				clubCardPointsDataLabel = null;
			}

			if (exclamatoryImageView != null) {
				exclamatoryImageView.Dispose ();
				exclamatoryImageView = null;
			}

			if (clubcardPointsLabel != null) {
				clubcardPointsLabel.Dispose ();
				clubcardPointsLabel = null;
			}

			if (guidePriceDataLabel != null) {
				guidePriceDataLabel.Dispose ();
				guidePriceDataLabel = null;
			}

			if (guidePriceLabel != null) {
				guidePriceLabel.Dispose ();
				guidePriceLabel = null;
			}

			if (itemsDataLabel != null) {
				itemsDataLabel.Dispose ();
				itemsDataLabel = null;
			}

			if (itemsLabel != null) {
				itemsLabel.Dispose ();
				itemsLabel = null;
			}

			if (lineDividerImageView != null) {
				lineDividerImageView.Dispose ();
				lineDividerImageView = null;
			}

			if (savingsDataLabel != null) {
				savingsDataLabel.Dispose ();
				savingsDataLabel = null;
			}

			if (savingsLabel != null) {
				savingsLabel.Dispose ();
				savingsLabel = null;
			}

			if (showEmptySubstitutionButton != null) {
				showEmptySubstitutionButton.Dispose ();
				showEmptySubstitutionButton = null;
			}
		}
	}
}
