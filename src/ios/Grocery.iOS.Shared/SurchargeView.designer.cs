using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	partial class SurchargeView
	{
		[Outlet]
		UIImageView iconSlingShotImage { get; set; }

		[Outlet]
		UIImageView rightArrow { get; set; }

		[Outlet]
		UIButton surchargeInfoButton { get; set; }

		[Outlet]
		UILabel surchargeMessage { get; set; }

		[Outlet]
		UIView view { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (iconSlingShotImage != null)
			{
				iconSlingShotImage.Dispose();
				iconSlingShotImage = null;
			}

			if (rightArrow != null)
			{
				rightArrow.Dispose();
				rightArrow = null;
			}

			if (surchargeInfoButton != null)
			{
				surchargeInfoButton.Dispose();
				surchargeInfoButton = null;
			}

			if (surchargeMessage != null)
			{
				surchargeMessage.Dispose();
				surchargeMessage = null;
			}

			if (view != null)
			{
				view.Dispose();
				view = null;
			}
		}
	}
}
