/*
 * Adds page-by-page loading to the product list. The table source created here calls back through
 * the interface methods to read the section count, the page number and whether content has
 * finished loading. LoadNextPage marks the table as loading, redraws it and then asks the provider
 * for the next page. The provider's update or error callback then sets the final section count and
 * clears the loading flag. productProvider must be a PagedProductProvider, because each `as` cast
 * yields null otherwise and the calls on it then throw.
 */
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Common;
using CCube.Core.ActionVOs;

namespace Grocery.iOS
{
	public class BasePagedProductViewController : BaseProductViewController, PagedProductTableViewSource.IPagedProductTableViewSource, ProductTableViewSource.IProductTableView
	{
		private int currentPageNumber;
		/// <summary>
		/// Set to 2 while ShouldPage reports that more pages can be fetched, otherwise 1, and
		/// returned to the table source through NumberOfSection.
		/// </summary>
		private int numberOfSections = 2;
		/// <summary>
		/// False only between LoadNextPage and the provider's update or error callback.
		/// </summary>
		private bool isTableContentLoaded = true;

		public BasePagedProductViewController (IPagedProductProvider productProvider, string nibName, NSBundle bundle, IGroceryNavBarView groceryNavBar, bool showSearch, bool showBasket)
			: base (productProvider, nibName, bundle, groceryNavBar, showSearch, showBasket)
		{
		}

		protected override UITableViewSource CreateTableViewSource()
		{
			return new PagedProductTableViewSource(this);
		}

		protected override void HandleProviderUpdated(ActionResponse response)
		{					
			ShowProgress(false, false);
			if ((productProvider as PagedProductProvider).ShouldPage())
			{
				numberOfSections = 2;
			}
			else 
			{
				numberOfSections = 1;
			}
			isTableContentLoaded = true;

			// Later pages reload in place and restore the saved offset so the user stays at the
			// same scroll position. The first page goes through the base handling instead.
			if ((productProvider as PagedProductProvider).CurrentPage() > 1) 
			{
				PointF cp = productTableView.ContentOffset;
				productTableView.ReloadData();
				productTableView.ContentOffset = cp;
			} else {
				base.HandleProviderUpdated (response);
			}

		}

		protected override void HandleProviderUpdateError(ActionResponse response)
		{
			// A failed load collapses to one section and marks loading finished, so the table
			// stops showing the paging state.
			numberOfSections = 1;
			isTableContentLoaded = true;
			productTableView.ReloadData ();
		}

		protected override void HandleProviderUpdating()
		{
			// Only the first page's update goes through the base handling, so loading later pages
			// skips it.
			if ((productProvider as PagedProductProvider).UpdatingPage() <= 1)
			{
				base.HandleProviderUpdating ();
			}
		}

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
		}

		public void LoadNextPage() 
		{
			if ((productProvider as PagedProductProvider).ShouldPage ())
			{
				numberOfSections = 2;
			}
			else
			{
				numberOfSections = 1;
			}
			// The flag is cleared before ReloadData so the table source already sees the loading
			// state while it redraws.
			isTableContentLoaded = false;

			productTableView.ReloadData ();
			(productProvider as PagedProductProvider).LoadNextPage();
			// Read after the request, so it holds the page number the provider reports once the
			// next page has been requested.
			currentPageNumber = (productProvider as PagedProductProvider).CurrentPage();
		}

		public int CurrentPageNumber()
		{
			return currentPageNumber;
		}

		public void ReducePageNumber()
		{
			currentPageNumber--;
		}

		public bool IsLoadedTableContent()
		{
			return isTableContentLoaded;
		}

		public int NumberOfSection()
		{
			return numberOfSections;
		}

		public virtual int DefaultNumberOfSection()
		{
			return 1;
		}
	}
}
