/*
 * Asks the delegate for the next page of data when the last loaded row is about to appear on
 * screen. The delegate and the lazy-loading flag are set once by the two-argument constructor and
 * read on every WillDisplay call.
 */
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using MonoTouch.CoreGraphics;

namespace Grocery.iOS
{
	public class GroceryLazyLoadTableViewSource : UITableViewSource
    {
		private IGroceryLazyLoadTableViewSourceDelegate sourceDelegate;
		private bool isLazyLoadingRequired;	

        public GroceryLazyLoadTableViewSource()
        {
        }

        public GroceryLazyLoadTableViewSource(IGroceryLazyLoadTableViewSourceDelegate delegateParm, bool lazyLoadingRequired)
        {
            sourceDelegate = delegateParm;
            isLazyLoadingRequired = lazyLoadingRequired;
        }

        #region UITableViewSource

        // Implement virtual methods
        public override void WillDisplay(UITableView tableView, UITableViewCell cell, NSIndexPath indexPath)
		{
			int numberOfPages = sourceDelegate.GetTableDataCount();

			// With 20 rows loaded, only row 19 matches. The section is not checked, and the
			// request goes out again each time that row is redisplayed.
			if(numberOfPages-1 == indexPath.Row)
			{
				if(isLazyLoadingRequired)
				{
					sourceDelegate.SendNextPageRequest();
				}
			}			
		}

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            return null;
        }

        public override int RowsInSection(UITableView tableview, int section)
        {
            return 0;
        }			

        #endregion

    }
}
