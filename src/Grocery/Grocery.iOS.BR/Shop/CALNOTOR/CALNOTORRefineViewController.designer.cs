using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Grocery.CALNOTOR.Shared
{
    [Register("CALNOTORRefineViewController")]
    partial class CALNOTORRefineViewController
    {
        [Outlet]
        UITableView refineTableView { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (refineTableView != null)
            {
                refineTableView.Dispose();
                refineTableView = null;
            }
        }
    }
}
