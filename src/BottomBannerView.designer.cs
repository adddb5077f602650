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
	partial class BottomBannerView
	{
		[Outlet]
		MonoTouch.UIKit.UIImageView backgroundImageView { get; set; }


		private void ReleaseDesignerOutlets ()
		{
			if (backgroundImageView != null) {
				backgroundImageView.Dispose ();
				backgroundImageView = null;
			}
		}
	}
}
