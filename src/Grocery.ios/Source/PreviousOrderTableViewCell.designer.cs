using MonoTouch.Foundation;

namespace Grocery.iOS
{
    [Register ("PreviousOrderTableViewCell")]
    partial class PreviousOrderTableViewCell
    {
        [Outlet]
        MonoTouch.UIKit.UIImageView iconImage { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel orderInfoLabel { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel orderPriceLabel { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (orderInfoLabel != null) {
                orderInfoLabel.Dispose ();
                orderInfoLabel = null;
            }

            if (orderPriceLabel != null) {
                orderPriceLabel.Dispose ();
                orderPriceLabel = null;
            }

            if (iconImage != null) {
                iconImage.Dispose ();
                iconImage = null;
            }
        }
    }
}
