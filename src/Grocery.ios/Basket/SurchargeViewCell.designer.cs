using MonoTouch.Foundation;

namespace Grocery.iOS
{
    [Register ("SurchargeViewCell")]
    partial class SurchargeViewCell
    {
        [Outlet]
        MonoTouch.UIKit.UIImageView iconSlingShotImage { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIImageView rightArrow { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIButton surchargeInfoButton { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel surchargeMessage { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (surchargeMessage != null) {
                surchargeMessage.Dispose ();
                surchargeMessage = null;
            }

            if (iconSlingShotImage != null) {
                iconSlingShotImage.Dispose ();
                iconSlingShotImage = null;
            }

            if (rightArrow != null) {
                rightArrow.Dispose ();
                rightArrow = null;
            }

            if (surchargeInfoButton != null) {
                surchargeInfoButton.Dispose ();
                surchargeInfoButton = null;
            }
        }
    }
}
