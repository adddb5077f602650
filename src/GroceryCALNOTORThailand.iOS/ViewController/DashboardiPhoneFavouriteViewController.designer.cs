using MonoTouch.Foundation;

namespace Grocery.iOS
{
	[Register ("DashboardiPhoneFavouriteViewController")]
	partial class DashboardiPhoneFavouriteViewController
	{
		[Outlet]
		MonoTouch.UIKit.UIImageView backgroundImageView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIImageView favouriteInfoDashView { get; set; }

		[Outlet]
		I2H_ICarousel.iCarousel favouritesCarouselView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIView favouritesInfoDashDataContainer { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIButton productDescriptionButton { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIButton productOfferButton { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel productPriceLabel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel productPricePerWeightLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (backgroundImageView != null) {
				backgroundImageView.Dispose ();
				backgroundImageView = null;
			}

			if (favouriteInfoDashView != null) {
				favouriteInfoDashView.Dispose ();
				favouriteInfoDashView = null;
			}

			if (favouritesCarouselView != null) {
				favouritesCarouselView.Dispose ();
				favouritesCarouselView = null;
			}

			if (favouritesInfoDashDataContainer != null) {
				favouritesInfoDashDataContainer.Dispose ();
				favouritesInfoDashDataContainer = null;
			}

			if (productPriceLabel != null) {
				productPriceLabel.Dispose ();
				productPriceLabel = null;
			}

			if (productPricePerWeightLabel != null) {
				productPricePerWeightLabel.Dispose ();
				productPricePerWeightLabel = null;
			}

			if (productOfferButton != null) {
				productOfferButton.Dispose ();
				productOfferButton = null;
			}

			if (productDescriptionButton != null) {
				productDescriptionButton.Dispose ();
				productDescriptionButton = null;
			}
		}
	}
}
