// WARNING
//
// This file has been generated automatically by Xamarin Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using MonoTouch.Foundation;
using System.CodeDom.Compiler;

namespace Grocery.iOS
{
	partial class ContextualErrorView
	{
		[Outlet]
		MonoTouch.UIKit.UIImageView errorIconImageView { get; set; }


		[Outlet]
		MonoTouch.UIKit.UILabel errorTextLabel { get; set; }

		private void ReleaseDesignerOutlets ()
		{
			if (errorIconImageView != null) {
				errorIconImageView.Dispose ();
				errorIconImageView = null;
			}

			if (errorTextLabel != null) {
				errorTextLabel.Dispose ();
				errorTextLabel = null;
			}
		}
	}
}
