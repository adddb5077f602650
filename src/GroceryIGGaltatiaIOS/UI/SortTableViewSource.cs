/*
 * Supplies a fixed five-row table of sort options. Each row is a SortOptionCell, loaded from a nib
 * when none can be reused, tagged with an accessibility id for its row and filled through
 * UpdateCell with its row index. The source holds no sort state of its own: selection, the current
 * index and titles are all forwarded to the ISortTableViewSource delegate. It passes itself to
 * each new cell through Initialise, so cells can ask it for the current index and titles.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.IOS.Core.Extensions;

using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    public class SortTableViewSource : UITableViewSource, SortOptionCell.ISortSubOptionCell
    {
        private static readonly string SortCellId = "SortCellId";
        private static readonly string SortCellNibName = "SortOptionCell";
        /// <summary>
        /// Must agree with the five accessibility-id cases in GetCell; a row past index 4 would get
        /// no id.
        /// </summary>
        private readonly int NumberOfRows = 5;

        /// <summary>
        /// Implemented by whatever owns the sort state, such as SortViewController; rows are
        /// identified by zero-based index 0 to 4.
        /// </summary>
        public interface ISortTableViewSource
        {
            int CurrentSelectedIndex();
            void SelectIndex(int index);
            string TitleForIndex(int index);
        }

        private ISortTableViewSource sourceDelegate;

        public SortTableViewSource(ISortTableViewSource sourceDelegate)
        {
            this.sourceDelegate = sourceDelegate;
        }

        public override int RowsInSection(UITableView tableview, int section)
        {
            return NumberOfRows;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            SortOptionCell cell = tableView.DequeueReusableCell(SortCellId) as SortOptionCell;

            // Initialise runs only on freshly loaded cells, so a reused cell keeps the callback it
            // was first given.
            if (cell == null)
            {
                cell = tableView.LoadViewFromNib(SortCellNibName) as SortOptionCell;
                cell.Initialise(this);
            }

            switch (indexPath.Row)
            {
                case 0:
                    cell.SetAccessibilityId("default_btn");
                    break;
                case 1:
                    cell.SetAccessibilityId("lowtohigh_btn");
                    break;
                case 2:
                    cell.SetAccessibilityId("hightolow_btn");
                    break;
                case 3:
                    cell.SetAccessibilityId("atoz_btn");
                    break;
                case 4:
                    cell.SetAccessibilityId("ztoa_btn");
                    break;
            }

            cell.UpdateCell(indexPath.Row);

            return cell;
        }

        /// <summary>
        /// The choice is reported to the delegate before the table commits the selection; returning
        /// the same path lets the tapped row become selected.
        /// </summary>
        public override NSIndexPath WillSelectRow(UITableView tableView, NSIndexPath indexPath)
        {
            sourceDelegate.SelectIndex(indexPath.Row);

            return indexPath;
        }

        public int CurrentSelectedIndex()
        {
            return sourceDelegate.CurrentSelectedIndex();
        }

        public string TitleForIndex(int index)
        {
            return sourceDelegate.TitleForIndex(index);
        }
    }
}
