/*
 * Shows the delegate's item list as one section of plain text rows and reports the index of the
 * tapped row back to the same delegate.
 */
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using Galtatia.iOS.UI;
using System.Drawing;

namespace Grocery.iOS
{
    public class HouseNameTableViewSource:UITableViewSource
    {
        private IAddNewAddressDelegate newAddressDelegate;

        public HouseNameTableViewSource(IAddNewAddressDelegate newAddressDelegate)
        {
            this.newAddressDelegate = newAddressDelegate;
        }

        public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
        {
            // Font, highlight colours and the selected background are applied only when a cell is
            // created. The 1-point separator at y 43 lines the bottom of a standard 44-point row,
            // and its width follows the table through autoresizing.
            UITableViewCell cell = tableView.DequeueReusableCell("addresscell");
            if (cell == null) {
                cell = new UITableViewCell (UITableViewCellStyle.Default, "addresscell");
                cell.TextLabel.Font = UIFontExtensions.HelveticaNeueFont (16);
                cell.SelectionStyle = UITableViewCellSelectionStyle.Blue;
                cell.TextLabel.HighlightedTextColor = UIColorExtensions.GaltatiaRed ();
                cell.SelectedBackgroundView = new UIImageView (UIImage.FromBundle ("Galtatia.UI/General/subnav_background.png").CreateResizableImage (new UIEdgeInsets (20, 1, 20, 1)));

                UIImageView cellSeperatorView = new UIImageView(new RectangleF(0, 43, tableView.Frame.Width, 1));
                cellSeperatorView.AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
                cellSeperatorView.BackgroundColor = UIColorExtensions.CreateColor(213,213,213);
                cell.AddSubview(cellSeperatorView);
            }

            UIViewExtensions.SetAccessibilityId (cell, "spinnerTarget");
            // The list is fetched again for each cell and for the row count. The row index is
            // valid only if the list does not shrink between those calls.
            cell.TextLabel.Text = newAddressDelegate.GetItemList()[indexPath.Row].Text;
            return cell;
        }

        public override int RowsInSection (UITableView tableview, int section)
        {
            return newAddressDelegate.GetItemList().Count;
        }

        public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
        {
            newAddressDelegate.DidSelectItemIndex(indexPath.Row);
        }
    }
}
