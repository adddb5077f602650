using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Grocery.CALNOTOR.Shared
{
    [Register("CALNOTORFilterOptionCell")]
    partial class CALNOTORFilterOptionCell
    {
        [Outlet]
        UIImageView backgroundImageView { get; set; }

        [Outlet]
        UILabel countLabel { get; set; }

        [Outlet]
        UIImageView onImageView { get; set; }

        [Outlet]
        UILabel titleLabel { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (backgroundImageView != null)
            {
                backgroundImageView.Dispose();
                backgroundImageView = null;
            }

            if (onImageView != null)
            {
                onImageView.Dispose();
                onImageView = null;
            }

            if (titleLabel != null)
            {
                titleLabel.Dispose();
                titleLabel = null;
            }

            if (countLabel != null)
            {
                countLabel.Dispose();
                countLabel = null;
            }
        }
    }
}
