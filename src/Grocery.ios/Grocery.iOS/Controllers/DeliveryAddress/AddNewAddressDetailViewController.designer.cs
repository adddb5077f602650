using MonoTouch.Foundation;

namespace Grocery.iOS
{
	[Register ("AddNewAddressDetailViewController")]
	partial class AddNewAddressDetailViewController
	{
		[Outlet]
		MonoTouch.UIKit.UITableView addressDetailTable { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (addressDetailTable != null) {
				addressDetailTable.Dispose ();
				addressDetailTable = null;
			}
		}
	}
}
