using MonoTouch.Foundation;

namespace Grocery.iOS
{
    [Register ("ShopTableViewCell")]
    partial class ShopTableViewCell
    {
        [Outlet]
        MonoTouch.UIKit.UIImageView chevronImage { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel textLabel { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (textLabel != null) {
                textLabel.Dispose ();
                textLabel = null;
            }

            if (chevronImage != null) {
                chevronImage.Dispose ();
                chevronImage = null;
            }
        }
    }
}
