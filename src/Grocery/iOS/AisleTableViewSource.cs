/*
 * Supplies the rows of a single-section table of aisles, where each row shows the Name of one
 * entry in the delegate's RangeList. The list is fetched again from the delegate on every call. A
 * selection is reported to the delegate by row index.
 */
using MonoTouch.UIKit;
using Grocery.Resources;

namespace Grocery.iOS
{
	//Table source for the aisle list.
	public class AisleTableViewSource : UITableViewSource
	{
		#region Members
			
		private IAisleTableViewSourceDelegate theSourceDelegate=null;
		
		#endregion
		
		#region Constructors
		
		public AisleTableViewSource(IAisleTableViewSourceDelegate sourceDelegate)
		{
			theSourceDelegate = sourceDelegate;
		}
		
		#endregion
		
		#region Utility Methods

		#region ITable Source Overrides
		
		public override UITableViewCell GetCell (UITableView tableView, MonoTouch.Foundation.NSIndexPath indexPath)
		{
			UITableViewCell cell = tableView.DequeueReusableCell("AisleCell");
			if(cell == null)
			{
				cell=new UITableViewCell(UITableViewCellStyle.Default, "AisleCell");
			}
			
			// Row indexes map directly to positions in RangeList, so the list must not change
			// between RowsInSection and GetCell.
			string aisleName = theSourceDelegate.RangeList()[indexPath.Row].Name;
						
			cell.TextLabel.Text = aisleName;
			return cell;
		}

		public override int RowsInSection (UITableView tableview, int section)
		{
			// A null list gives zero rows instead of an exception.
			if(theSourceDelegate.RangeList()!=null)
			{
				return theSourceDelegate.RangeList().Count;
			}
			
			return 0;
			
		}

		public override MonoTouch.Foundation.NSIndexPath WillSelectRow (UITableView tableView, MonoTouch.Foundation.NSIndexPath indexPath)
		{
			// The delegate hears about the selection before the table selects the row. Returning
			// the index path unchanged lets the selection go ahead.
			theSourceDelegate.RangeSelected(indexPath.Row);
			return indexPath;
		}

		public override void RowSelected (UITableView tableView, MonoTouch.Foundation.NSIndexPath indexPath)
		{
			// The row is deselected right away, so it only flashes its highlight.
			tableView.DeselectRow (indexPath,true);
		}

		#endregion		
		#endregion
	}
}
