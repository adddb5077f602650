using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
    [Register("RegistrationStep2ViewController")]
    partial class RegistrationStep2ViewController
    {
        [Outlet]
        UITableView registerTable { get; set; }

        [Outlet]
        UIButton submitButton { get; set; }

        [Outlet]
        UITableView titleListView { get; set; }

        [Outlet]
        UIView titleView { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (registerTable != null)
            {
                registerTable.Dispose();
                registerTable = null;
            }

            if (submitButton != null)
            {
                submitButton.Dispose();
                submitButton = null;
            }

            if (titleListView != null)
            {
                titleListView.Dispose();
                titleListView = null;
            }

            if (titleView != null)
            {
                titleView.Dispose();
                titleView = null;
            }
        }
    }
}
