using MonoTouch.Foundation;
using System.CodeDom.Compiler;

namespace Grocery.iOS
{
    [Register("SortViewController")]
    partial class SortViewController
    {
        [Outlet]
        MonoTouch.UIKit.UITableView sortOptionTableView { get; set; }
        
        void ReleaseDesignerOutlets ()
        {
            if (sortOptionTableView != null) {
                sortOptionTableView.Dispose ();
                sortOptionTableView = null;
            }
        }
    }
}
