using MonoTouch.Foundation;

namespace Grocery.iOS
{
    [Register ("FavouriteHubTopViewCell")]
    partial class FavouriteHubTopViewCell
    {
        [Outlet]
        MonoTouch.UIKit.UILabel favouriteMessage { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIImageView favouritesAccessory { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIButton favouritesButton { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel favouritesCaptionLabel { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel favouritesEmptyLbl { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIImageView favouritesImageView { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIButton favouritesItemsCountButton { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel favouritesLabel { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIImageView favouritesPanelbgImage { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel favouriteTitle { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIImageView myUsualsAccessory { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIButton myUsualsButton { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel myUsualsCaptionLabel { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIButton myUsualsCountButton { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIImageView myUsualsImageView { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel myUsualsLabel { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel usualsEmptyLbl { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (favouriteMessage != null) {
                favouriteMessage.Dispose ();
                favouriteMessage = null;
            }

            if (favouritesAccessory != null) {
                favouritesAccessory.Dispose ();
                favouritesAccessory = null;
            }

            if (favouritesButton != null) {
                favouritesButton.Dispose ();
                favouritesButton = null;
            }

            if (favouritesCaptionLabel != null) {
                favouritesCaptionLabel.Dispose ();
                favouritesCaptionLabel = null;
            }

            if (favouritesEmptyLbl != null) {
                favouritesEmptyLbl.Dispose ();
                favouritesEmptyLbl = null;
            }

            if (favouritesImageView != null) {
                favouritesImageView.Dispose ();
                favouritesImageView = null;
            }

            if (favouritesItemsCountButton != null) {
                favouritesItemsCountButton.Dispose ();
                favouritesItemsCountButton = null;
            }

            if (favouritesLabel != null) {
                favouritesLabel.Dispose ();
                favouritesLabel = null;
            }

            if (favouritesPanelbgImage != null) {
                favouritesPanelbgImage.Dispose ();
                favouritesPanelbgImage = null;
            }

            if (favouriteTitle != null) {
                favouriteTitle.Dispose ();
                favouriteTitle = null;
            }

            if (myUsualsAccessory != null) {
                myUsualsAccessory.Dispose ();
                myUsualsAccessory = null;
            }

            if (myUsualsButton != null) {
                myUsualsButton.Dispose ();
                myUsualsButton = null;
            }

            if (myUsualsCaptionLabel != null) {
                myUsualsCaptionLabel.Dispose ();
                myUsualsCaptionLabel = null;
            }

            if (myUsualsCountButton != null) {
                myUsualsCountButton.Dispose ();
                myUsualsCountButton = null;
            }

            if (myUsualsImageView != null) {
                myUsualsImageView.Dispose ();
                myUsualsImageView = null;
            }

            if (myUsualsLabel != null) {
                myUsualsLabel.Dispose ();
                myUsualsLabel = null;
            }

            if (usualsEmptyLbl != null) {
                usualsEmptyLbl.Dispose ();
                usualsEmptyLbl = null;
            }
        }
    }
}
