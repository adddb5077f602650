/*
 * Lists favourite products from the provider passed to the constructor and adds an edit mode in
 * which rows can be multi-selected and removed as favourites. The Edit button, added unless an app
 * option disables deletion, runs ToggleEditMode, which flips table editing, animates the
 * sort/filter bar off or on screen and rebuilds the nav bar buttons. Selection callbacks from
 * FavouritesPagedTableViewSource keep Delete enabled only while rows are selected. Delete turns
 * the selected rows into comma-separated BaseProductId batches, sends one DeleteFavouriteProvider
 * update per batch and counts them, refreshing both favourites providers when the last one
 * answers. Scroll positions are carried between modes through a per-row running count of
 * why-not-try products.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using CCube.Grocery.Entity.Tactical;
using CCube.Core.ActionVOs;
using Grocery.Common;

using Grocery.Resources;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;

using Galtatia.Common.Resources;
using CCube.Grocery.Entity;
using Galtatia.Common.Providers;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
	[Register ("FavouritesViewController")]
	public class FavouritesViewController : BaseSortFilterPagedViewController, FavouriteTableViewEditingDelegate
	{
		/// <summary>
		/// Comma-terminated BaseProductIds of the batch being built in
		/// HandleRightEditModeButtonPressed; emptied each time a batch is moved into
		/// deleteFavouritesBaseProductIdsList.
		/// </summary>
		private string deleteFavouritesBaseProductIds;
		private UIButton leftBarEditModeButton;
		private UIButton rightBarEditModeButton;
		/// <summary>
		/// Returned by EditButtonSize and EditButtonOrigin for the base class to size and place the
		/// Edit button.
		/// </summary>
		private SizeF editButtonSize = new SizeF(65.0f, 30.0f);
		private PointF editButtonOrigin = new PointF(182.0f, 7.0f);
		private DeleteFavouriteProvider deleteFavouritesProvider;
		/// <summary>
		/// Records whether the three handlers are attached to deleteFavouritesProvider, so
		/// DeleteFavouritesEventHandler never adds or removes them twice.
		/// </summary>
		private bool DeleteFavouritesEventHandlersAssigned = false;
		/// <summary>
		/// Batches of at most 50 comma-separated ids, one per delete request; set back to null once
		/// the requests are sent.
		/// </summary>
		private List<string> deleteFavouritesBaseProductIdsList;
		/// <summary>
		/// Entry i holds how many why-not-try products sit at or before product i in ProductList.
		/// </summary>
		private List<int> whyNotTryOffsetForRows;
		/// <summary>
		/// True from the start of ToggleEditMode until the frame animation finishes; ViewToAutoHide
		/// returns null meanwhile.
		/// </summary>
		private bool tableViewResizing = false;
		/// <summary>
		/// First visible rows saved before the base class handles a provider update, read by
		/// ScrollToSpecifiedPosition.
		/// </summary>
		private NSIndexPath[] indexpathForVisibleRows;
		private int whyNotTryCount;
		/// <summary>
		/// Delete requests sent but not yet answered; each success or error callback decrements it,
		/// and only the one that reaches zero hides progress.
		/// </summary>
		private int numberOfRequestInProgress = 0;


		public FavouritesViewController (FavouritesProvider favouritesProvider)
            : base(favouritesProvider, favouritesProvider, "FavouritesViewController", null, new GroceryNavBar(), true, true)
		{
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if(disposing)
			{
				deleteFavouritesBaseProductIdsList = null;
				// Handlers are detached before the provider is cancelled and dropped.
				DeleteFavouritesEventHandler(false);
				if(deleteFavouritesProvider != null)
				{
					deleteFavouritesProvider.Cancel ();
					deleteFavouritesProvider = null;

				}
				
				if (leftBarEditModeButton != null) {
					leftBarEditModeButton.RemoveFromSuperview ();
					leftBarEditModeButton.Dispose ();
					leftBarEditModeButton = null;
                
				}
				if (rightBarEditModeButton != null) {
					rightBarEditModeButton.RemoveFromSuperview ();
					rightBarEditModeButton.Dispose ();
					rightBarEditModeButton = null;
				}

				ReleaseDesignerOutlets ();
			}
		}


		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			// When the app option disables deletion, no Edit button is added and the sort/filter
			// bar is hidden instead.
			if (!GroceryIOC.Resolve<IAppOptions>().GetApplicationOption (ApplicationOption.DisableDeleteFavourites)) {
				sortFilterView.AddSubview (GetEditButton ());
				ShowEditButton (ToggleEditMode);
			} else {
				sortFilterView.HideSortFilter (true);
			}
			sortFilterView.Title = GroceryResources.Avocado_MyFavourites_Title;
			// If the provider is already fetching, only the progress indicator is shown, so a
			// second update is not started.
			if (productProvider.State () == ProviderState.Updating) {
				ShowProgress (true, false);
			} else {
				productProvider.Update (false);
			}
			// Editing allows several rows to be selected at once; these selections are what the
			// Delete button collects.
			productTableView.AllowsMultipleSelectionDuringEditing = true;
			productTableView.AllowsSelectionDuringEditing = true;
		}


		/// <summary>
		/// Chooses the nav bar layout from the table's current editing state; called after each
		/// toggle, selection change and provider update.
		/// </summary>
		void UpdateNavBarButtons ()
		{
			if (productTableView.Editing) {
				UpdateNavBarButtons (TableViewMode.EditingMode);
			} else {
				UpdateNavBarButtons (TableViewMode.Default);
			}
		}

		void UpdateNavBarButtons (TableViewMode mode)
		{
			UpdateRightBarButtons (mode);
			UpdateLeftBarButtons (mode);
		}

		void UpdateLeftBarButtons (TableViewMode mode)
		{
			switch (mode) {
			case TableViewMode.Default:
				SetLeftButton (leftNavigationButton);
				break;
			case TableViewMode.EditingMode:
				NSIndexPath[] allSelectedRows = productTableView.IndexPathsForSelectedRows;
				// Created on first entry into editing and reused; its tap leaves edit mode through
				// ToggleEditMode whatever its title reads.
				if (leftBarEditModeButton == null) {
					leftBarEditModeButton = GaltatiaButtonExtensions.GaltatiaTextButton ("Cancel   ", UIFontExtensions.HelveticaNeueMediumFont (14.0f), UIControlContentHorizontalAlignment.Right);
					leftBarEditModeButton.SetAccessibilityId ("done_btn");
					
					leftBarEditModeButton.TouchUpInside += ToggleEditMode;
				}
				// Title reads Done when nothing is selected and Cancel once any row is; both just
				// toggle editing off.
				if (allSelectedRows == null || allSelectedRows.Count () == 0) {
					leftBarEditModeButton.SetTitle ("Done   ", UIControlState.Normal);
				} else {
					leftBarEditModeButton.SetTitle (CommonResources.Cancel, UIControlState.Normal);
				}

				leftBarEditModeButton.Frame = new RectangleF (10.0f, 12.0f, 50.0f, 30.0f);
				SetLeftButton (leftBarEditModeButton);
				break;
			}
		}

		void UpdateRightBarButtons (TableViewMode mode)
		{
			switch (mode) {
			case TableViewMode.Default:
				// Default mode clears the title and hands the search, title, logo and basket
				// buttons back to the grocery nav bar.
				Title = string.Empty;
				groceryNavBarView.UpdateNavigationBarButtons (showSearch, showTitle, ShowLogo, showBasket);
				break;
			case TableViewMode.EditingMode:
				Title = "My favourites";
				// The count here comes from the source's own selected-row list rather than the
				// table, so Delete follows what the source recorded.
				NSIndexPath[] allSelectedRows = (productTableView.Source as FavouritesPagedTableViewSource).indexpathsForSelectedRows.ToArray ();
				if (rightBarEditModeButton == null) {
					rightBarEditModeButton = GaltatiaButtonExtensions.GaltatiaBlueBoldButton ("Delete", new SizeF (65.0f, 30.0f));
					rightBarEditModeButton.SetAccessibilityId ("del_btn");
                    
					rightBarEditModeButton.TouchUpInside += HandleRightEditModeButtonPressed;
				}
				SetRightButton (rightBarEditModeButton);

				// Delete is enabled only while at least one row is selected.
				if (allSelectedRows == null || allSelectedRows.Count () == 0) {
					rightBarEditModeButton.Enabled = false;
				} else {
					rightBarEditModeButton.Enabled = true;
				}
				break;
			}
		}

		/// <summary>
		/// Turns the selected rows into batches of up to 50 BaseProductIds and sends one delete
		/// request per batch.
		/// </summary>
		void HandleRightEditModeButtonPressed (object sender, EventArgs e)
		{
			if (productTableView.IndexPathsForSelectedRows != null) {
				deleteFavouritesBaseProductIds = string.Empty;
				int inBatch = 0;
                
				if (deleteFavouritesBaseProductIdsList == null) {
					deleteFavouritesBaseProductIdsList = new List<string>();
				}
				foreach (NSIndexPath n in productTableView.IndexPathsForSelectedRows) {
					// Each table row is mapped through the source's displayMappingForRow to a
					// position in ProductList before the product's BaseProductId is read.
					deleteFavouritesBaseProductIds = deleteFavouritesBaseProductIds + productProvider.ProductList ().ElementAt ((((productTableView.Source as FavouritesPagedTableViewSource).displayMappingForRow).ElementAt (n.Row))).BaseProductId + ',';
					// Example: 120 selected rows close a batch at the 50th and 100th ids, leaving
					// 20 in the string for the remainder batch below, so three requests in all.
					if ((inBatch = inBatch + 1) == 50) {
                        inBatch = 0;
                        deleteFavouritesBaseProductIds = deleteFavouritesBaseProductIds.TrimEnd(',');
                        deleteFavouritesBaseProductIdsList.Add(deleteFavouritesBaseProductIds);
                        deleteFavouritesBaseProductIds = string.Empty;
                    }
                }
                // The remainder batch keeps its trailing comma; it is trimmed when the request is
                // sent.
                if (!string.IsNullOrEmpty (deleteFavouritesBaseProductIds)) {
					deleteFavouritesBaseProductIdsList.Add (deleteFavouritesBaseProductIds);
					deleteFavouritesBaseProductIds = string.Empty;
				}

				if (deleteFavouritesBaseProductIdsList != null) {
					// Any earlier provider is unsubscribed and cancelled before a fresh one is
					// created and subscribed.
					DestroyDeleteFavouritesProvider ();
					deleteFavouritesProvider = new DeleteFavouriteProvider (string.Empty);
					DeleteFavouritesEventHandler (true);
					// Each batch sets FavouritesBaseProductIds on the same provider and calls
					// Update, counting the request so the callbacks know when the last one has
					// answered.
					foreach (string baseProductIds in deleteFavouritesBaseProductIdsList) {
						deleteFavouritesProvider.FavouritesBaseProductIds = baseProductIds.TrimEnd (',');
						numberOfRequestInProgress++;
						deleteFavouritesProvider.Update (true);
					}
					deleteFavouritesBaseProductIdsList = null;
				} 
			}
		}

		/// <summary>
		/// Entering editing hides the sort/filter bar; leaving shows it again and clears the
		/// source's selected-row list. The editing flag is set before ResetTableViewFrame so
		/// OffsetForRow maps rows for the new mode.
		/// </summary>
		public override void ToggleEditMode(object sender,EventArgs e)
		{
			NSIndexPath[] visibleRows = productTableView.IndexPathsForVisibleRows;
			NSIndexPath firstVisibleRow= (visibleRows != null && visibleRows.Length > 0) ? visibleRows[0] : null;
			// Blocks auto-hide of the bar until the animation in ResetTableViewFrame completes.
			tableViewResizing = true;
            
            if (productTableView.Editing) {
                productTableView.SetEditing(false, false);
                ResetTableViewFrame(true);
                (productTableView.Source as FavouritesPagedTableViewSource).ResetIndexpathsForSelectedRowsList();
            }else{
                productTableView.SetEditing(true, false);
                ResetTableViewFrame(false);
            }
            UpdateNavBarButtons ();
		}

		/// <summary>
		/// Does nothing when section 0 is empty. Otherwise runs two chained 0.4 s animations: first
		/// reload section 0 so cells redraw for the new mode, then move the bar, resize the table
		/// and scroll back to the former top row as converted by OffsetForRow.
		/// </summary>
		private void ResetTableViewFrame(bool ShouldShowSortFilterView){
            var self = this;
            NSIndexPath currentVisibleIndexPath = null;
            if(this.productTableView.NumberOfRowsInSection(0)>0)
            {
                var visibleIndexPaths = this.productTableView.IndexPathsForVisibleRows;
                if (visibleIndexPaths != null)
                {
                    // The top row is captured before the reload, so it is numbered as in the old
                    // mode.
                    currentVisibleIndexPath = visibleIndexPaths[0];
                }
                if (ShouldShowSortFilterView)
                {
                    UIView.Animate(0.4, delegate
                                    {
                        self.productTableView.ReloadSections(NSIndexSet.FromIndex(0), UITableViewRowAnimation.None);
                    }, () =>
					                    	{
                        UIView.Animate(0.4, delegate
                                        {
                            // Showing: the bar sits at y 0, so with a 44-point bar the table
                            // starts at 44 and is the view height minus 44 tall.
                            self.sortFilterView.Frame = new RectangleF(0, 0, self.sortFilterView.Frame.Width, self.sortFilterView.Frame.Height);
                            self.productTableView.Frame = new RectangleF(0, self.sortFilterView.Frame.Bottom, 
                                                                         self.productTableView.Frame.Width, 
                                                                         View.Frame.Height - self.sortFilterView.Frame.Bottom);

                            if(self.productTableView != null && currentVisibleIndexPath !=null)
                                self.productTableView.ScrollToRow(NSIndexPath.FromRowSection(OffsetForRow(currentVisibleIndexPath.Row), 0), 
                                                                  UITableViewScrollPosition.Top, false);
                        }, () =>
					                                    {
                            // Only here, after both animations, is auto-hide allowed again.
                            self.tableViewResizing = false;
                        });
                    });
                }
                else
                {
                    UIView.Animate(0.4, delegate
                                    {
                        self.productTableView.ReloadSections(NSIndexSet.FromIndex(0), UITableViewRowAnimation.None);
                    }, () =>
					                    	{
                        UIView.Animate(0.4, delegate
                                        {
                            // Hiding: the bar moves up by its own height, so its bottom is 0 and
                            // the table fills the whole view height.
                            self.sortFilterView.Frame = new RectangleF(0, -self.sortFilterView.Frame.Height, self.sortFilterView.Frame.Width, self.sortFilterView.Frame.Height);
                            self.productTableView.Frame = new RectangleF(0, self.sortFilterView.Frame.Bottom, 
                                                                         self.productTableView.Frame.Width, 
                                                                         View.Frame.Height - self.sortFilterView.Frame.Bottom);

                            if(self.productTableView != null && currentVisibleIndexPath !=null)
                                self.productTableView.ScrollToRow(NSIndexPath.FromRowSection(OffsetForRow(currentVisibleIndexPath.Row),0), 
                                                                  UITableViewScrollPosition.Top, true);
                        }, () =>
					                                    {
                            self.tableViewResizing = false;
                        });
                    });
                }
            }
		}


		/// <summary>
		/// Attaches or detaches the three delete-provider handlers only when the requested state
		/// differs from the recorded one, so repeated calls add no duplicates.
		/// </summary>
		void DeleteFavouritesEventHandler (bool shouldSubscribe)
		{
			if (DeleteFavouritesEventHandlersAssigned != shouldSubscribe) {
				if (shouldSubscribe) {
					deleteFavouritesProvider.ProviderUpdated += HandleDeleteFavouriteProviderUpdated;
					deleteFavouritesProvider.ProviderUpdating += HandleDeleteFavoriteProviderUpdating;
					deleteFavouritesProvider.ProviderUpdateError += HandleDeleteFavouriteProviderUpdateError;
				} else {
					deleteFavouritesProvider.ProviderUpdated -= HandleDeleteFavouriteProviderUpdated;
					deleteFavouritesProvider.ProviderUpdating -= HandleDeleteFavoriteProviderUpdating;
					deleteFavouritesProvider.ProviderUpdateError -= HandleDeleteFavouriteProviderUpdateError;
				}
				DeleteFavouritesEventHandlersAssigned = shouldSubscribe;
			}
		}

		/// <summary>
		/// Each failed batch decrements the counter and shows its own alert; the list is not
		/// reloaded on this path.
		/// </summary>
		void HandleDeleteFavouriteProviderUpdateError (ActionResponse response)
		{
			if ((numberOfRequestInProgress = numberOfRequestInProgress - 1) == 0) {
				ShowProgress (false, false);
			}

			var alert = new UIAlertView("Delete favourites", "Sorry. Products were not removed.", null, GroceryResources.OK);
			alert.Show ();
		}

		void HandleDeleteFavoriteProviderUpdating ()
		{
			ShowProgress (true, false);
		}

		/// <summary>
		/// Only the last request to answer refreshes: both favourites providers are reset and
		/// reloaded, the nav bar rebuilt, the page number reduced and the source's selection
		/// cleared. Earlier answers just decrement the counter.
		/// </summary>
		void HandleDeleteFavouriteProviderUpdated (ActionResponse response)
		{
			if ((numberOfRequestInProgress = numberOfRequestInProgress - 1) == 0) {
				ShowProgress (false, false);
				groceryController.FavouritesProvider ().Reset ();
				groceryController.FavouritesProvider ().Update (true);
				productProvider.Reset ();
				productProvider.Update (true);
				UpdateNavBarButtons ();
				ReducePageNumber ();
				(productTableView.Source as FavouritesPagedTableViewSource).ResetIndexpathsForSelectedRowsList ();
			}
		}

		/// <summary>
		/// Detaches handlers from, cancels and drops the current delete provider; does nothing if
		/// there is none.
		/// </summary>
		void DestroyDeleteFavouritesProvider () 
		{
			if (deleteFavouritesProvider != null) {
				DeleteFavouritesEventHandler (false);
				deleteFavouritesProvider.Cancel ();
				deleteFavouritesProvider = null;
			}
		}


		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			GroceryIOC.Resolve<IAnalyticsController> ().TrackPageName (AnalyticPageName (), false);
			// A user who is not signed in is sent to the main view controller when the app option
			// hides favourites.
			if (!groceryController.SignedIn () && GroceryIOC.Resolve<IAppOptions> ().GetApplicationOption (ApplicationOption.HideFavouritesFiltersAndHub)) {
				AppDelegate.Instance ().SelectViewController (AppDelegate.Instance ().MainViewController ());
			}
		}

        protected override string AnalyticPageName()
        {
            return "Favourites";
        }
        
        

		protected override void HandleProviderUpdated (ActionResponse response)
		{
            // Visible rows are saved before the base handling runs, so the old top row can be
            // restored afterwards in editing mode.
            if (productTableView.IndexPathsForVisibleRows != null)
               indexpathForVisibleRows = productTableView.IndexPathsForVisibleRows;
      
            base.HandleProviderUpdated (response);
			// Offsets are rebuilt from the new product list before any scrolling reads them.
			CalculateWhyNotTryOffsetForRows ();
			UpdateNavBarButtons ();
			if (productProvider.ProductList() == null || productProvider.ProductList().Count() == 0) {
				ShowErrorState ();
			} else {
				RemoveErrorState ();		
			}

			// The top row is restored after an update only while editing.
			if (productTableView.Editing) {
				ScrollToSpecifiedPosition ();
			}
		}


		protected override void HandleProviderUpdating ()
		{
			RemoveErrorState ();
			base.HandleProviderUpdating ();
		}

		/// <summary>
		/// An empty list with NoProducts status hides the table and bar and shows the error state
		/// with no alert. Any other failure raises an alert, with retry when AppDelegate says the
		/// status code needs one, in the Search context if a sort or filter is applied and
		/// Favourites otherwise. Sort/filter state is reset in every case.
		/// </summary>
		protected override void HandleProviderUpdateError (ActionResponse response)
		{
			ShowProgress (false, false);
			sortFilterView.ProviderResultError ();
			bool isDetailedErrorAlertRequired = false;
			if (productProvider.ProductCount () == 0) {
				if(response.ResponseVO.StatusCode == (int)ApplicationMessages.NoProducts) {
					productTableView.Hidden = true;
					sortFilterView.Hidden = true;
					ShowErrorState ();
					UpdateNavBarButtons (TableViewMode.Default);
				} else {
					RemoveErrorState ();
					isDetailedErrorAlertRequired = true;
				}
			} else {
				base.HandleProviderUpdateError (response);
				isDetailedErrorAlertRequired = true;
			}

			if (isDetailedErrorAlertRequired) {
				if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode (response.ResponseVO.StatusCode)) {
					AppDelegate.Instance ().ShowOkRetryAlert (response, ApiErrorContext.ListFavourites, !sortFilterView.SortFilterApplied () ? ApplicationContext.Favourites : ApplicationContext.Search, HandleListFavouritesRetryAlert);
				} else {
					AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ListFavourites, !sortFilterView.SortFilterApplied () ? ApplicationContext.Favourites : ApplicationContext.Search, HandleListFavouritesNormalAlert);
				}
			}
			sortFilterView.ResetSortFilterState ();
		}

		void HandleListFavouritesNormalAlert (object sender, UIButtonEventArgs e)
		{
			if (productProvider.ProductCount () == 0) {
				ShowErrorState ();
			} else {
				RemoveErrorState ();
			}
		}

		/// <summary>
		/// Button index 1 retries the provider; any other button only sets the error state from the
		/// product count.
		/// </summary>
		void HandleListFavouritesRetryAlert (object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1) {
				productProvider.Retry ();
			} else {
				if (productProvider.ProductCount () == 0) {
					ShowErrorState ();
				} else {
					RemoveErrorState ();
				}
			}
		}

		protected override UITableViewSource CreateTableViewSource ()
		{
			return new FavouritesPagedTableViewSource (this, this);
		}

		/// <summary>
		/// Selection callbacks rebuild the nav bar so Delete's enabled state and the left button's
		/// title follow the selection.
		/// </summary>
		public void Selected ()
		{
			UpdateNavBarButtons ();
		}

		public void DeSelected ()
		{
			UpdateNavBarButtons ();
		}

		public bool IsInEditMode ()
		{
			return productTableView.Editing;
		}

		/// <summary>
		/// Number of why-not-try products in the current list, as set by the last
		/// CalculateWhyNotTryOffsetForRows.
		/// </summary>
		public int WhyNotTryCount ()
		{
			return whyNotTryCount;
		}

		/// <summary>
		/// Returning null keeps the bar from auto-hiding while editing or while the frame animation
		/// runs.
		/// </summary>
		protected override UIView ViewToAutoHide ()
		{
			if(tableViewResizing || productTableView.Editing){
				return null;
			}
			return base.ViewToAutoHide ();
		}

		/// <summary>
		/// While editing, the frames set by ResetTableViewFrame are left as they are.
		/// </summary>
		public override void ResetFrames ()
		{
			if (!productTableView.Editing) {
				base.ResetFrames ();
			}
		}

		/// <summary>
		/// Example: products normal, why-not-try, normal, why-not-try give offsets 0, 1, 1, 2 and a
		/// count of 2.
		/// </summary>
		void CalculateWhyNotTryOffsetForRows ()
		{
			whyNotTryCount = 0;
			whyNotTryOffsetForRows = new List<int> ();
			foreach (ProductEntity product in productProvider.ProductList()) {
				if (product.IsWhyNotTry) {
					whyNotTryCount ++;
				}
				whyNotTryOffsetForRows.Add (whyNotTryCount);
			}
		}

		/// <summary>
		/// Converts a row index between modes by the running why-not-try count at that row:
		/// subtracted while editing (floored at 0), added otherwise (capped at the last row). With
		/// offsets 0, 1, 1, 2, row 2 becomes 1 while editing and 3 otherwise, or the last row if
		/// the table has fewer than 4 rows.
		/// </summary>
		int OffsetForRow (int rowid)
		{
			int whyNotTryOffset = whyNotTryOffsetForRows [rowid];
			if (productTableView.Editing) {
				//Because it is forward subtracting the offset
				if((rowid - whyNotTryOffset) < 0)
				return 0;
				return rowid - whyNotTryOffset;
			} else {
				if((rowid + whyNotTryOffset) >= productTableView.NumberOfRowsInSection(0))
					return productTableView.NumberOfRowsInSection(0) - 1;
				return rowid + whyNotTryOffset;
			}
		}

		/// <summary>
		/// Scrolls the first row saved in HandleProviderUpdated to the top, clamped to the last
		/// row: saved row 30 with 25 rows scrolls to row 24. Does nothing if nothing was saved or
		/// the table is empty.
		/// </summary>
		public void ScrollToSpecifiedPosition ()
		{
			NSIndexPath visibleIndex = null;
			if (indexpathForVisibleRows != null) {
				visibleIndex = indexpathForVisibleRows [0];
			}
			if (productTableView != null && visibleIndex != null && productTableView.NumberOfRowsInSection (0) != 0) {
				if (visibleIndex.Row < productTableView.NumberOfRowsInSection (0)) {
					productTableView.ScrollToRow (NSIndexPath.FromRowSection (visibleIndex.Row, 0), UITableViewScrollPosition.Top, false);
				} else {
					productTableView.ScrollToRow (NSIndexPath.FromRowSection (productTableView.NumberOfRowsInSection (0) - 1, 0), UITableViewScrollPosition.Top, false);
				}
			}
		}

		public override SizeF EditButtonSize ()
		{
			return editButtonSize;
		}

		public override PointF EditButtonOrigin ()
		{
			return editButtonOrigin;
		}

		public override string ButtonTitle ()
		{
			return GroceryResources.Edit;
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
