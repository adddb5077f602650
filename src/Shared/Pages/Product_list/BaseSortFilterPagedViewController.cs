/*
 * Puts a sort and filter bar on top of a paged product list, sends the bar's choices to an
 * ISortFilterProvider, and passes the bar to the base controller as the view that slides away
 * while scrolling. The bar and the table stay hidden until a provider update returns at least one
 * product. After each update, the bar's buttons are enabled or disabled by result count and the
 * frames are laid out again.
 */
using System;
using Grocery.Common;
using CCube.Core.Common;
using CCube.Core.ActionVOs;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Resources;
using System.Linq;
using System.Drawing;
using Galtatia.iOS.UI;
using Galtatia.Common.Providers;
using Galtatia.iOS.Utils;
using CCube.IOS.Core.Extensions;

namespace Grocery.iOS
{
	public class BaseSortFilterPagedViewController : BasePagedProductViewController, SortFilterView.ISortFilterView
	{
		protected SortFilterView sortFilterView;
		protected ISortFilterProvider sortFilterProvider;
		
		public 	BaseSortFilterPagedViewController (ISortFilterProvider sortFilterProvider, IPagedProductProvider productProvider, string nibName, 
		                                    NSBundle bundle, IGroceryNavBarView groceryNavBarView, bool showSearch, bool showBasket) 
			: base (productProvider, nibName, bundle, groceryNavBarView, showSearch, showBasket)
		{	
			this.sortFilterProvider = sortFilterProvider;
		}

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
		}
		
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			
			sortFilterView = View.LoadViewFromNib("SortFilterView", View) as SortFilterView;
			sortFilterView.Frame = new RectangleF(0,0, View.Frame.Width, sortFilterView.Frame.Height);
			sortFilterView.Initialise(this);
			View.AddSubview(sortFilterView);
			sortFilterView.Hidden = true;

		    if (groceryController.IsInAmendOrderMode())
			{
				// The table starts under the 44-point bar. In amend-order mode it is 73 points
				// shorter, for both screen sizes.
				productTableView.Frame = new RectangleF(0, 44, 320, (iOSUtils.UserInterfaceIsPhone5 ? 387 : 299));
			}
			else
			{
				productTableView.Frame = new RectangleF(0,44, 320, (iOSUtils.UserInterfaceIsPhone5 ? 460 : 372));
			}
		}

		protected override void HandleProviderUpdating ()
		{
			base.HandleProviderUpdating ();

		}

		protected override void HandleProviderUpdated (CCube.Core.ActionVOs.ActionResponse response)
		{
			   base.HandleProviderUpdated(response);
			   // A null list counts as zero products.
			   int count = productProvider.ProductList() == null ? 0 : productProvider.ProductList().Count();

               bool hideTable = (productProvider.ProductList() == null || count == 0); 
			
			   productTableView.Hidden = hideTable;
			
			   sortFilterView.Hidden = hideTable;
                    
			   // With one result the buttons are disabled unless a sort or filter is already
			   // applied. With none, neither call is made, because the bar is already hidden.
			   if(count == 1 && !sortFilterView.SortFilterApplied()) sortFilterView.DisableSortFilterButtons();
			   if(count > 1) sortFilterView.EnableSortFilterButtons();

			   sortFilterView.ProviderResultSuccess();
			   sortFilterView.ResetSortFilterState();

			   ResetFrames();
		}

		/// <summary>
		/// Puts the bar back at the top and restores the table frame, undoing any shift made by
		/// auto-hide scrolling. It does this only while the bar is visible.
		/// </summary>
		public virtual void ResetFrames() {
		    if (sortFilterView.Hidden == false)
			{
				sortFilterView.Frame = new RectangleF(0,0, View.Frame.Width, sortFilterView.Frame.Height);
				if (groceryController.IsInAmendOrderMode())
				{
					productTableView.Frame = new RectangleF(0, 44, 320, (iOSUtils.UserInterfaceIsPhone5 ? 387 : 299));
				}
				else
				{
					productTableView.Frame = new RectangleF(0,44, 320, (iOSUtils.UserInterfaceIsPhone5 ? 460 : 372));
				}
			}
		}
		
		protected override void HandleProviderUpdateError (ActionResponse response)
		{
			base.HandleProviderUpdateError (response);

            // Only a NoProducts status puts the bar into its error state; other errors only stop
            // the progress indicator.
            if (response.ResponseVO.StatusCode == (int)ApplicationMessages.NoProducts)
			{
				sortFilterView.ProviderResultError();
			}
		}
		
		#region ISortFilterView implementation

		public SortOrder CurrentSortOption ()
		{
			return sortFilterProvider.CurrentSortOrder();
		}

		public IFilterOption CurrentFilterOption ()
		{
			return sortFilterProvider.CurrentFilterOption();
		}

		public void SelectedFiltersUpdated (IFilterSelectedState selectedState)
		{
			sortFilterProvider.UpdateSelectedFilters(selectedState);
		}

		public void SortOptionUpdated (SortOrder sortOrder)
		{
			sortFilterProvider.UpdateSortOrder(sortOrder);
		}

		public void SortFilterOptionUpdated (CCube.Core.Common.SortOrder sortOrder, IFilterSelectedState selectedState)
		{
			sortFilterProvider.UpdateSelectedSortFilter(sortOrder, selectedState);
		}
		
		#endregion

		/// <summary>
		/// Acts only while the provider is updating: it stops the progress indicator and cancels
		/// the request.
		/// </summary>
		public void CancelUpdatingRequests ()
		{
			if (productProvider.State() == ProviderState.Updating)
			{
				ShowProgress(false, false);
				productProvider.Cancel();
			}
		}

		protected override UIView ViewToAutoHide()
		{
			return sortFilterView;
		}

		public virtual void ToggleEditMode(object sender, EventArgs e)
	  	{
		}

	}
}
