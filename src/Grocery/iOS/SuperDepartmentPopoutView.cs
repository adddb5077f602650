/*
 * Lists super department names from the delegate's RangeList in plain reusable cells in one
 * section. Selection forwards the chosen row index to the delegate and then clears the highlight.
 */
using MonoTouch.UIKit;
using MonoTouch.Foundation;

namespace Grocery.iOS
{
	public class SuperDepartmentTableViewSource : UITableViewSource
	{
		private ISuperDepartmentTableViewSourceDelegate theSourceDelegate;

		public SuperDepartmentTableViewSource (ISuperDepartmentTableViewSourceDelegate sourceDelegate) 
        {
			theSourceDelegate = sourceDelegate;
		}
		
		
		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
        {
            var cell = tableView.DequeueReusableCell("SuperDepartmentCell");

            if (cell == null)
            {
                cell = new UITableViewCell(UITableViewCellStyle.Default, "SuperDepartmentCell");
            }
            
            // RangeList is indexed without a null check because RowsInSection reports zero rows
            // when it is null.
            string superDepartment = theSourceDelegate.RangeList()[indexPath.Row].Name;
			cell.TextLabel.Text = superDepartment;

			return cell;
		}
        
        public override int RowsInSection (UITableView tableview, int section)
		{
			if (theSourceDelegate.RangeList() != null) 
            {
				return theSourceDelegate.RangeList().Count;
			} 
            else
            {
                return 0;
            }
		}
		
		/// <summary>
		/// The delegate is told here; RowSelected only clears the highlight.
		/// </summary>
		public override NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath)
		{
			theSourceDelegate.RangeSelected(indexPath.Row);
			return indexPath;	
		}

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			tableView.DeselectRow(indexPath, true);
		}
	}
}
