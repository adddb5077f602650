/*
 * Adds paging to the product table: each time a cell is about to appear, WillDisplay checks
 * whether its row is near the end of the loaded products and, if it is, tells the handler either
 * to load the next page or to reduce its page number. The handler and the provider are cast to
 * their paged interfaces, so both must implement them.
 */
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using Grocery.Common;
using Galtatia.iOS.UI;
using CCube.Grocery.Entity.Tactical;
using Grocery.Resources;
using iOSHelper = Galtatia.iOS.UI.UIViewExtensions;
using iOSFontHelper = Galtatia.iOS.UI.UIFontExtensions;
using iOSColorHelper = Galtatia.iOS.UI.UIColorExtensions;

namespace Grocery.iOS
{
	public class PagedProductTableViewSource : ProductTableViewSource
    {
        public interface IPagedProductTableViewSource : IProductTableView
        {
            void LoadNextPage();

            bool IsLoadedTableContent();
            
            int CurrentPageNumber();
            
            void ReducePageNumber();
            
            int DefaultNumberOfSection();
        }
        
        /// <summary>
        /// Number of rows from the end at which paging fires. With 20 products and an offset of 1
        /// it fires at row 19; once the offset is raised to 4 it fires from row 16.
        /// </summary>
        protected int PagingOffset=1;

        public PagedProductTableViewSource(IPagedProductTableViewSource tableViewSourceHandler) : base(tableViewSourceHandler)
        {
        }

        public override void WillDisplay(UITableView tableView, UITableViewCell cell, NSIndexPath indexPath)
        {
            if ((ProductProvider as IPagedProductProvider).ShouldPage())
            {
                // Fires only when the row is within the offset of the end, the handler says its
                // table content has loaded, and the list is not empty.
                if (ProductProvider.ProductCount() - PagingOffset <= indexPath.Row
                    && (tableViewSourceHandler as IPagedProductTableViewSource).IsLoadedTableContent()
                    && ProductProvider.ProductCount() != 0)
                {
                    // If the handler's page number already matches the provider's current page,
                    // the handler reduces its page number and the trigger moves four rows earlier.
                    // Otherwise the next page is requested and the offset goes back to 1.
                    if ((tableViewSourceHandler as IPagedProductTableViewSource).CurrentPageNumber() == (ProductProvider as IPagedProductProvider).CurrentPage())
                    {
                        (tableViewSourceHandler as IPagedProductTableViewSource).ReducePageNumber();
                        PagingOffset = 4;
                    }
                    else
                    {
                        PagingOffset = 1;
                        (tableViewSourceHandler as IPagedProductTableViewSource).LoadNextPage ();
                    }

                }
            }
        }
    }
}
