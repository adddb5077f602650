using MonoTouch.Foundation;

namespace Grocery.iOS
{
	[Register ("AddNewAddressViewController")]
	partial class AddNewAddressViewController
	{
		[Outlet]
		MonoTouch.UIKit.UIImageView backgroundImageView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel instructionLabel { get; set; }

		[Outlet]
		Galtatia.iOS.UI.PostcodeValidatedTextField searchPostcodeTextField { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (backgroundImageView != null) {
				backgroundImageView.Dispose ();
				backgroundImageView = null;
			}

			if (instructionLabel != null) {
				instructionLabel.Dispose ();
				instructionLabel = null;
			}

			if (searchPostcodeTextField != null) {
				searchPostcodeTextField.Dispose ();
				searchPostcodeTextField = null;
			}
		}
	}
}
