/*
 * Product list controller that puts a sort-and-filter bar above the product table and connects it
 * to a sort/filter provider. ViewDidLoad loads the bar from a nib, and the bar calls back through
 * the ISortFilterView members, which pass its choices straight to the provider. When the product
 * provider reports new results, the bar and table are shown or hidden, and the bar's buttons and
 * state are reset. Table frames depend on whether the order is being amended and on the screen
 * size.
 */
using System;
using System.Linq;
using CCube.Core.Common;
using Grocery.Common;
using CCube.Grocery.Entity.Tactical;
using MonoTouch.UIKit;
using CCube.Core.ActionVOs;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using CCube.IOS.Core.Extensions;

namespace Grocery.iOS
{
	public class BaseSortFilterViewController : BaseProductViewController, SortFilterView.ISortFilterView
    {
        /// <summary>
        /// Created in ViewDidLoad; the members that use it assume the view has loaded.
        /// </summary>
        protected SortFilterView sortFilterView;

        protected ISortFilterProvider sortFilterProvider;

        public BaseSortFilterViewController(ISortFilterProvider sortFilterProvider,
                                            IProductProvider productProvider,
                                            string nibName, 
                                            MonoTouch.Foundation.NSBundle bundle,
                                            IGroceryNavBarView groceryNavBar, 
                                            bool showSearch, 
                                            bool showBasket) : 
                                             base ( productProvider, nibName, bundle, groceryNavBar, showSearch, showBasket )
        {
            this.sortFilterProvider = sortFilterProvider;
        }

        public override void DidReceiveMemoryWarning()
        {
            // Releases the view if it doesn't have a superview.
            base.DidReceiveMemoryWarning();
        }
        
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // The bar spans the view's width at its nib height and stays hidden until results
            // arrive.
            this.sortFilterView = this.View.LoadViewFromNib("SortFilterView") as SortFilterView;
            sortFilterView.Frame = new System.Drawing.RectangleF(0, 0, this.View.Frame.Width, this.sortFilterView.Frame.Height);
            this.sortFilterView.Initialise(this);

            this.View.AddSubview(this.sortFilterView);
            this.sortFilterView.Hidden = true;
            // The table starts 44 pt down, below the bar. Amend-order mode makes it 73 pt shorter:
            // 387 instead of 460 on the taller screen, 299 instead of 372 otherwise.
            if ( groceryController.IsInAmendOrderMode() )
                this.productTableView.Frame	= new System.Drawing.RectangleF(0, 44, 320, iOSUtils.UserInterfaceIsPhone5 ? 387 : 299 );
            else
                this.productTableView.Frame	= new System.Drawing.RectangleF(0, 44, 320, iOSUtils.UserInterfaceIsPhone5 ? 460 : 372 );   
        }
        
        protected override void HandleProviderUpdated(ActionResponse response)
        {
            base.HandleProviderUpdated(response);
            // A null list counts as zero products and hides both the table and the bar.
            int productCount = productProvider.ProductList() == null ? 0 : productProvider.ProductList().Count();
            bool hideTables = productProvider.ProductList() == null || productCount == 0;
            productTableView.Hidden = hideTables;
            sortFilterView.Hidden = hideTables;

            // One product with no sort or filter applied disables the buttons, and more than one
            // enables them. A single product with a sort or filter applied leaves the buttons as
            // they were.
            if (productCount == 1 && !sortFilterView.SortFilterApplied())
                sortFilterView.DisableSortFilterButtons();

            if (productCount > 1)
                sortFilterView.EnableSortFilterButtons();

            // The bar is told of the success and its state is reset before the frames are
            // recalculated.
            sortFilterView.ProviderResultSuccess();
            sortFilterView.ResetSortFilterState();
            ResetFrames();
        }

        public virtual void ResetFrames()
        {
            // Frames are reset only while the bar is visible, using the same sizes as ViewDidLoad.
            if (!sortFilterView.Hidden)
            {
                sortFilterView.Frame = new System.Drawing.RectangleF (0, 0, this.View.Frame.Width, this.sortFilterView.Frame.Height);
                if ( groceryController.IsInAmendOrderMode() )
                    this.productTableView.Frame	= new System.Drawing.RectangleF(0, 44, 320, iOSUtils.UserInterfaceIsPhone5 ? 387 : 299 );
                else
                    this.productTableView.Frame	= new System.Drawing.RectangleF(0, 44, 320, iOSUtils.UserInterfaceIsPhone5 ? 460 : 372 ); 
            }
        }
        
        protected override void HandleProviderUpdateError(ActionResponse response)
        {
            base.HandleProviderUpdateError(response);
            // Only the no-products status is passed to the bar as an error; every other error is
            // left to the base handler.
            if (response.ResponseVO.StatusCode == (int)ApplicationMessages.NoProducts)
            {
                this.sortFilterView.ProviderResultError();
                var navController = AppDelegate.Instance().ModalNavController;
            }
        }
        
        /// <summary>
        /// The bar reads the current sort order and filter from the provider through these members,
        /// and sends changes back the same way.
        /// </summary>
        public SortOrder CurrentSortOption()
        {
            return this.sortFilterProvider.CurrentSortOrder();
        }
        
        public IFilterOption CurrentFilterOption()
        {
            return this.sortFilterProvider.CurrentFilterOption();
        }
        
        public void SelectedFiltersUpdated(IFilterSelectedState selectedState)
        {
            this.sortFilterProvider.UpdateSelectedFilters(selectedState);
        }
        
        public void SortOptionUpdated(SortOrder sortOrder)
        {
            this.sortFilterProvider.UpdateSortOrder(sortOrder);
        }
        
        public void SortFilterOptionUpdated(SortOrder sortOrder, IFilterSelectedState selectedState)
        {
            this.sortFilterProvider.UpdateSelectedSortFilter(sortOrder, selectedState);
        }
        
        public void CancelUpdatingRequests()
        {
            // Acts only while the provider is updating: progress is hidden first, then the request
            // is cancelled.
            if (this.productProvider.State() == Galtatia.Common.Providers.ProviderState.Updating) {
                this.ShowProgress(false, false);
                this.productProvider.Cancel();
            }
        }
        
        protected override UIView ViewToAutoHide()
        {
            // Supplies the bar as the view the base controller auto-hides.
            return sortFilterView;
        }

        /// <summary>
        /// Empty virtual hook for subclasses.
        /// </summary>
        public virtual void ToggleEditMode(object sender, System.EventArgs e)
        {
        }
    }
}
