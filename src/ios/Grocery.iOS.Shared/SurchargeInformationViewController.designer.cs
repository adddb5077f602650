using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	partial class SurchargeInformationViewController
	{
		[Outlet]
		UITextView surchargeTextView { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (surchargeTextView != null)
			{
				surchargeTextView.Dispose();
				surchargeTextView = null;
			}
		}
	}
}
