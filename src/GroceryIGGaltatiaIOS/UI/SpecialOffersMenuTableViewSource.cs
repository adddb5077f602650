/*
 * Table source for the special offer menu: a single section whose rows come from the
 * ISpecialOffersTableView delegate. Cells are reused by the SpecialOffersListCell identifier, or
 * loaded from the nib of that name and initialised once, then given the entity's name and a fixed
 * offers icon. A tapped row is reported to the delegate in WillSelectRow, before the selection is
 * made. On phones RowSelected then clears the highlight, while on iPad the row stays selected to
 * show the current offer.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using CCube.Grocery.Entity.Tactical;
using CCube.IOS.Core.Extensions;

namespace Grocery.iOS
{
    public class SpecialOffersMenuTableViewSource : UITableViewSource
    {
        private ISpecialOffersTableView tableViewDelegate;
        private MenuCellHeader headerView;

        public SpecialOffersMenuTableViewSource(ISpecialOffersTableView theDelegate)
        {
            tableViewDelegate = theDelegate;
        }

        protected override void Dispose (bool disposing)
        {
            if(disposing)
            {
                if (headerView != null)
                {
                    headerView.RemoveFromSuperview();
                    headerView.Dispose();
                    headerView = null;
                }
            }
            base.Dispose (disposing);
        }

        public override int NumberOfSections(UITableView tableView)
        {
            // Number of sections in the table view
            return 1;
        }

        public override int RowsInSection(UITableView tableview, int section)
        {
            // Return the number of rows in the section.
            return tableViewDelegate.SpecialOfferMenuCount();
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            string menuCellIdentifier = "SpecialOffersListCell";
            
            SpecialOffersListCell cell = tableView.DequeueReusableCell(menuCellIdentifier) as SpecialOffersListCell;

            if (cell == null)
            {
                cell = tableView.LoadViewFromNib(menuCellIdentifier) as SpecialOffersListCell;
                // InitialiseCell runs only for newly loaded cells, since reused cells already
                // carry their styling.
                cell.InitialiseCell();
            }

            ListSpecialOffersMenuEntity entity = tableViewDelegate.SpecialOfferMenuWithIndex(indexPath.Row);

            cell.UpdateCell(entity.Name, "Images/Icons/icon_offers.png");

            return cell;
        }

        public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
        {
            // Every row uses the cell's fixed height, currently 60.
            return SpecialOffersListCell.CellHeight;
        }

        /// <summary>
        /// Returning the same path keeps the tapped row as the selection.
        /// </summary>
        public override NSIndexPath WillSelectRow(UITableView tableView, NSIndexPath indexPath)
        {
            tableViewDelegate.SpecialOfferMenuSelectedWithIndex(indexPath.Row);
            return indexPath;
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            if (!iOSUtils.IsiPad)
            {
                tableView.DeselectRow(indexPath, true);
            }
        }

    }
}
