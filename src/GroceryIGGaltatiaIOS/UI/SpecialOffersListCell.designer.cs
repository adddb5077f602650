using MonoTouch.Foundation;
using System.CodeDom.Compiler;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	[Register ("SpecialOffersListCell")]
	partial class SpecialOffersListCell
	{
		[Outlet]
		UIImageView backgroundImageView { get; set; }
		[Outlet]
		UIImageView iconImageView { get; set; }
		[Outlet]
		UILabel titleLabel { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (backgroundImageView != null) {
				backgroundImageView.Dispose ();
				backgroundImageView = null;
			}
			
			if (iconImageView != null) {
				iconImageView.Dispose ();
				iconImageView = null;
			}
			
			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}
		}
	}
}
