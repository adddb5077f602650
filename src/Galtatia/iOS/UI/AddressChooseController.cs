/*
 * Lists the houses stored for the customer's postcode and lets the customer pick one. The table
 * reads the shared RegisterUser from the app delegate on every call, so it always shows the
 * current HouseList. A touch stores the house as StreetInfo and pops this screen, returning to the
 * screen beneath it.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Grocery.Entity;
using Galtatia.Common.Entities;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
    /// <summary>
    /// The registration's address list: the houses at the customer's postcode, as the registration check answered them.
    /// The one touched becomes the registration's address and the screen goes back to the registration form.
    /// </summary>
    public class AddressChooseController : GaltatiaViewController
    {
        private const string AddressCellIdentifier = "AddressCell";

        private UITableView addressTableView;

        public AddressChooseController() : base(null, null)
        {
            Title = CommonResources.Registration_ChooseAddress;
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.BackgroundColor = UIColor.White;

            addressTableView = new UITableView(View.Bounds);
            addressTableView.Source = new AddressTableSource(this);
            View.AddSubview(addressTableView);
        }

        /// <summary>
        /// Read fresh each time rather than cached, so changes made elsewhere to the registration
        /// show up on the next reload.
        /// </summary>
        private static RegisterUser RegisterUser
        {
            get { return GaltatiaAppDelegate.Instance().RegisterUser; }
        }

        /// <summary>
        /// Replacing StreetInfo is what moves the tick, because GetCell compares each house's Value
        /// with it.
        /// </summary>
        private void AddressSelected(TextValueEntity house)
        {
            RegisterUser.StreetInfo = house;
            NavigationController.PopViewControllerAnimated(true);
        }

        /// <summary>
        /// One row a house; the chosen one is ticked.
        /// </summary>
        private class AddressTableSource : UITableViewSource
        {
            private AddressChooseController controller;

            public AddressTableSource(AddressChooseController controller)
            {
                this.controller = controller;
            }

            /// <summary>
            /// A null HouseList gives zero rows, so GetCell never indexes into it.
            /// </summary>
            public override int RowsInSection(UITableView tableview, int section)
            {
                return RegisterUser.HouseList == null ? 0 : RegisterUser.HouseList.Count;
            }

            public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
            {
                UITableViewCell cell = tableView.DequeueReusableCell(AddressCellIdentifier) ?? new UITableViewCell(UITableViewCellStyle.Default, AddressCellIdentifier);
                TextValueEntity house = RegisterUser.HouseList[indexPath.Row];
                cell.TextLabel.Text = house.Text;
                // Set on every call, not only for new cells, because a reused cell keeps the
                // accessory of the house it showed before. Houses are matched by Value, not by
                // reference.
                cell.Accessory = RegisterUser.StreetInfo != null && RegisterUser.StreetInfo.Value == house.Value ? UITableViewCellAccessory.Checkmark : UITableViewCellAccessory.None;
                return cell;
            }

            public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
            {
                // Deselected first so the row does not stay highlighted while the screen pops.
                tableView.DeselectRow(indexPath, true);
                controller.AddressSelected(RegisterUser.HouseList[indexPath.Row]);
            }
        }
    }
}
