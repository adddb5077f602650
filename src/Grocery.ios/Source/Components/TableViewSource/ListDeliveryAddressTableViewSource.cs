/*
 * Builds the rows of a delivery-address picker table from the address list held by the delegate,
 * with an optional extra row for adding a new address. The delegate holds the data, tells the
 * source whether the extra row is wanted, and receives scroll and selection events. The source
 * keeps one piece of state, the index path of the address marked as selected for the customer.
 * GetCell records it while drawing, and RowSelected reads it to restyle the old and new rows.
 */
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Grocery.Resources;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using SDWebImage;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
	public class ListDeliveryAddressTableViewSource : UITableViewSource
	{
		IListDeliveryAddressDelegate deliveryAddressDelegate;
		/// <summary>
		/// Set only in GetCell, when it draws an address whose SelectedForCustomer is "Y".
		/// RowSelected reads it but does not change it.
		/// </summary>
		NSIndexPath currentSelectedIndexPath = null;


		public ListDeliveryAddressTableViewSource (IListDeliveryAddressDelegate sourceDelegate)
		{
			deliveryAddressDelegate = sourceDelegate;

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.deliveryAddressDelegate = null;
			}

			base.Dispose (disposing);
		}

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			
			UITableViewCell cell;
			// A row index equal to the address count is the extra "add new address" row. With 3
			// addresses, rows 0–2 are addresses and row 3 is the add row.
			if (indexPath.Row == deliveryAddressDelegate.DeliveryAddressListCount ())
				cell = new UITableViewCell (UITableViewCellStyle.Default, "AddnewAddress");
			else
				cell = new UITableViewCell (UITableViewCellStyle.Default, "ListDeliveryAddess");
			
			// Draws a 1-point grey separator at y 43 across the table width. It stretches when the
			// table is resized.
			UIImageView listSectionGradientLine = new UIImageView (new RectangleF (0, 43, tableView.Frame.Width, 1));
			listSectionGradientLine.AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
			listSectionGradientLine.BackgroundColor = UIColorExtensions.CreateColor(213,213,213);
			cell.AddSubview (listSectionGradientLine);

			// The count check comes first, so the list is never indexed with the add-row index.
			if (indexPath.Row != deliveryAddressDelegate.DeliveryAddressListCount ()
				&& deliveryAddressDelegate.DeliveryAddressList () [indexPath.Row].SelectedForCustomer == "Y") {
				cell.TextLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (16);
				cell.SelectionStyle = UITableViewCellSelectionStyle.None;
				cell.TextLabel.BackgroundColor = UIColor.Clear;
				cell.BackgroundView = new UIImageView (UIImage.FromBundle ("Galtatia.UI/General/subnav_background.png").CreateResizableImage (new UIEdgeInsets (20, 1, 20, 1)));
				cell.TextLabel.TextColor = UIColorExtensions.GaltatiaRed ();
				// Remembers the row drawn as the customer's current address, so a later selection
				// can reset its styling.
				currentSelectedIndexPath = indexPath;
			} else {
				cell.TextLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (16);
				cell.SelectionStyle = UITableViewCellSelectionStyle.Gray;
				cell.TextLabel.BackgroundColor = UIColor.Clear;
				cell.TextLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
				cell.TextLabel.HighlightedTextColor = UIColorExtensions.GaltatiaRed ();
				cell.SelectedBackgroundView = new UIImageView (UIImage.FromBundle ("Galtatia.UI/General/subnav_background.png").CreateResizableImage (new UIEdgeInsets (20, 1, 20, 1)));
			}

			// Each cell gets an accessibility id that tells an address row from the add row.
			string accessibilityId = string.Empty;
			if (indexPath.Row != deliveryAddressDelegate.DeliveryAddressListCount ()) {
				cell.TextLabel.Text = deliveryAddressDelegate.DeliveryAddressList () [indexPath.Row].Nickname + ", " + deliveryAddressDelegate.DeliveryAddressList () [indexPath.Row].Postcode;
				accessibilityId = "address_info";
			} else {
				cell.ImageView.Image = UIImage.FromBundle ("Images/BookASlot/+_icon.png");
				cell.TextLabel.Text = GroceryResources.ADD_NEW_ADDRESS;
				accessibilityId = "add_new_address";
			}
			cell.SetAccessibilityId(accessibilityId);
			return cell;
		}

		public override void Scrolled (UIScrollView scrollView)
		{
			deliveryAddressDelegate.Scrolled ();
		}
		public override int RowsInSection (UITableView tableview, int section)
		{
			// A null list yields no rows. Otherwise the add row is appended unless the delegate
			// reports the click-and-collect address change case. For example, 3 addresses give 4
			// rows normally and 3 in that case.
			if (deliveryAddressDelegate.DeliveryAddressList () != null) {
				if (!deliveryAddressDelegate.IsClickAndCollectChangeAddress ()) {
					return deliveryAddressDelegate.DeliveryAddressListCount () + 1;
				} else {
					return deliveryAddressDelegate.DeliveryAddressListCount ();
				}
			}
			return 0;
		}

		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			// The add row is passed straight to the delegate. Picking the address that is already
			// current does nothing, and any other address is restyled and reported.
			if (indexPath.Row == deliveryAddressDelegate.DeliveryAddressListCount ())
				deliveryAddressDelegate.SelectedIndexpath (indexPath.Row);
			else if (currentSelectedIndexPath == null || currentSelectedIndexPath.Row != indexPath.Row) {
				tableView.CellAt (indexPath).BackgroundView = new UIImageView (UIImage.FromBundle ("Images/BookASlot/panel_onstate.png"));
				tableView.CellAt (indexPath).TextLabel.TextColor = UIColorExtensions.GaltatiaRed ();
				// The old row is reset only if its cell is still on screen, since CellAt returns
				// null for rows that are not visible.
				if (currentSelectedIndexPath != null && tableView.CellAt (currentSelectedIndexPath) != null) {
					tableView.CellAt (currentSelectedIndexPath).BackgroundView = new UIImageView (UIImage.FromBundle ("Images/BookASlot/panel_default.png"));
					tableView.CellAt (currentSelectedIndexPath).TextLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
				}
				deliveryAddressDelegate.SelectedIndexpath (indexPath.Row);
			}
		}
	}
}
