/*
 * Supplies the rows of the filter table. There are always three rows, and each row index is passed
 * straight to the delegate as the filter index. GetCell fills a FilterOptionCell through
 * UpdateCell. GetHeightForRow collapses a row to zero height when the delegate says that filter is
 * not applicable. WillSelectRow toggles the filter through the delegate.
 */
using CCube.IOS.Core.Extensions;

using Grocery.Common;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    public class FilterTableViewSource : UITableViewSource
    {
		const float AvailableHeight = 44.0f;
		const string FilterCellId = "FilterCellId";

		private IFilterTableViewSource sourceDelegate;

        public FilterTableViewSource(IFilterTableViewSource sourceDelegate)
        {
            this.sourceDelegate = sourceDelegate;
        }

		public override int RowsInSection(UITableView tableview, int section)
		{
			// The count is fixed at three to match the delegate's index switches, which cover 0, 1
			// and 2.
			return	3;
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			FilterOptionCell cell = tableView.DequeueReusableCell(FilterCellId) as FilterOptionCell;

			if(cell == null)
			{
				// A cell that cannot be reused is loaded from its nib. ClipsToBounds keeps a
				// zero-height row from drawing its content over its neighbours.
				cell = ViewExtensions.LoadViewFromNib("FilterOptionCell", tableView) as FilterOptionCell;
				cell.ClipsToBounds = true;
			}

			cell.SetAccessibilityId("title");
			cell.UpdateCell(indexPath.Row);

			return cell;
		}

		public override NSIndexPath WillSelectRow(UITableView tableView, NSIndexPath indexPath)
		{
			// The toggle runs before selection happens. Returning the index path unchanged lets
			// the table continue selecting as usual.
			sourceDelegate.ToggleIndex(indexPath.Row);

			return indexPath;
		}

		public override float GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
		{
		    FilterAvailability availability = sourceDelegate.FilterAvailabilityForIndex(indexPath.Row);
            // A non-applicable filter is hidden by giving it a zero height, not by removing the
            // row, so row indexes always stay 0–2.
            if (availability.Applicable)
            {
                return AvailableHeight;
            }
            else
		        return 0f;
		}

		public interface IFilterTableViewSource
		{
			bool FilterSelectedForIndex(int index);

			FilterAvailability FilterAvailabilityForIndex(int index);

			void ToggleIndex(int index);

			string TitleForIndex(int index);
        }
    }
}
