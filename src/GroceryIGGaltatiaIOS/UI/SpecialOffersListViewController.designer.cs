using MonoTouch.Foundation;
using System.CodeDom.Compiler;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	[Register ("SpecialOffersListViewController")]
	partial class SpecialOffersListViewController
	{
		[Outlet]
		UITableView menuTableView { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (menuTableView != null) {
				menuTableView.Dispose ();
				menuTableView = null;
			}
		}
	}
}
