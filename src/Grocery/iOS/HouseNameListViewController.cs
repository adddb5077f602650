/*
 * Shows a table of choices supplied by an IAddNewAddressDelegate. The title depends on whether the
 * delegate is asking for an address or a property. Rows and taps are handled by a
 * HouseNameTableViewSource built on the same delegate. After loading, any row whose Value matches
 * the delegate's selected item is selected again. houseNameListTableView is an outlet filled from
 * the "HouseNameListViewController" nib.
 */
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using Grocery.Resources;
using CCube.Grocery.Entity;
using Grocery.Common;

namespace Grocery.iOS
{
	[Register("HouseNameListViewController")]
    public class HouseNameListViewController : GroceryViewController {
		private IAddNewAddressDelegate newAddressDelegate;

		public HouseNameListViewController(IAddNewAddressDelegate newAddressDelegate) :
			base("HouseNameListViewController", null) {
			this.newAddressDelegate = newAddressDelegate;
            // Preferred popover size, 442 wide by 644 tall.
            SetPreferedPopoverSize(new SizeF(442,644));
		}

		#region -= view lifecycle =-

		public override void ViewDidLoad() {
			base.ViewDidLoad();

			View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();

			if (newAddressDelegate.GetInputType() == AddNewAddressDetailViewController.InputScreenType.AddressSelection)
			{
				Title = GroceryResources.Add_New_Address_Choose_Address;
			}
			else
			{
				Title = GroceryResources.Add_New_Address_Choose_Property;
			}
			this.houseNameListTableView.Source = new HouseNameTableViewSource(newAddressDelegate);
			// A zero-size footer stops the table drawing empty separator rows below the last item.
			this.houseNameListTableView.TableFooterView = new UIView(new RectangleF(0, 0, 0, 0));
			this.houseNameListTableView.ReloadData();

			//Automatically select the row that was selected before
			List<TextValueEntity> listTextValue = newAddressDelegate.GetItemList();
            TextValueEntity selectedItem = newAddressDelegate.SelectedItem ();
			// Assumes the item list's order matches the table's rows in section 0. A null selected
			// item selects nothing, and every item with an equal Value gets SelectRow.
			for (int i = 0; i < listTextValue.Count; i++)
			{
				TextValueEntity tv = listTextValue[i];
				if (selectedItem != null && selectedItem.Value == tv.Value)
				{
					houseNameListTableView.SelectRow(NSIndexPath.FromRowSection(i, 0), false, UITableViewScrollPosition.None);
				}
			}

			AddAccessibilityIDs();
		}

        void AddAccessibilityIDs()
        {
            View.SetAccessibilityId("Address_List_home_accessibility_id");
        }

        public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			// Reports the page name to analytics each time the view appears, not only on first
			// load.
			GroceryIOC.Resolve<IAnalyticsController> ().TrackPageName ("Choose an address", false);
		}

		/// <summary>
		/// Drops the delegate reference before the base class disposes.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (newAddressDelegate != null)
				{
					newAddressDelegate = null;
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		#region -= member variables =-

		[Outlet]
		UITableView houseNameListTableView { get; set; }

		/// <summary>
		/// Disposes the nib-bound table and clears the outlet.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (houseNameListTableView != null)
			{
				houseNameListTableView.Dispose();
				houseNameListTableView = null;
			}
		}
		#endregion
    }
}
