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
	partial class SubstituteItemViewController
	{
		[Outlet]
		MonoTouch.UIKit.UILabel productName { get; set; }


		[Outlet]
		MonoTouch.UIKit.UIView substituteTableBorderView { get; set; }


		[Outlet]
		MonoTouch.UIKit.UITableView substituteTableView { get; set; }


		[Outlet]
		MonoTouch.UIKit.UILabel substituteTitle { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (substituteTableView != null) {
				substituteTableView.Dispose ();
				substituteTableView = null;
			}

			if (productName != null) {
				productName.Dispose ();
				productName = null;
			}

			if (substituteTableBorderView != null) {
				substituteTableBorderView.Dispose ();
				substituteTableBorderView = null;
			}

			if (substituteTitle != null) {
				substituteTitle.Dispose ();
				substituteTitle = null;
			}

		}
	}
}
