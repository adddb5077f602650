/*
 * Lists department names from the delegate's RangeList, one row per item, and reports the chosen
 * row index to the delegate before selection completes. RangeList is called on every request, so
 * rows follow its current contents.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Grocery.Entity;
using MonoTouch.Dialog.Utilities;

namespace Grocery.iOS
{
	public class DepartmentTableViewSource : UITableViewSource
	{
		IDepartmentTableViewSourceDelegate theSourceDelegate;
		
		public DepartmentTableViewSource(IDepartmentTableViewSourceDelegate sourceDelegate)
		{
			theSourceDelegate = sourceDelegate;
		}

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			UITableViewCell cell = tableView.DequeueReusableCell ("DepartmentCell");
			
			if(cell == null)
				cell = new UITableViewCell(UITableViewCellStyle.Default,"DepartmentCell");	
			
			// Indexes RangeList by row, so the list must still be non-null and at least as long as
			// the count RowsInSection returned.
			var departmentName = theSourceDelegate.RangeList()[indexPath.Row].Name;
			
			cell.TextLabel.Text = departmentName;
			
			return cell;
		}
		
		public override int RowsInSection (UITableView tableview, int section)
		{
			if(theSourceDelegate.RangeList() != null)
			{
				return theSourceDelegate.RangeList().Count;
			}
			
			return 0;
		}

		/// <summary>
		/// Reports the row before RowSelected clears the highlight; returning indexPath lets
		/// selection proceed.
		/// </summary>
		public override NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath)
		{
			theSourceDelegate.RangeSelected(indexPath.Row);
			return indexPath;		
		}
		
		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			tableView.DeselectRow(indexPath, true);
		}
	}
}
