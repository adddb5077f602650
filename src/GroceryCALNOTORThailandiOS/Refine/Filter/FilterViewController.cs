/*
 * A modal screen where the user toggles three filters (special offers, new products, favourites)
 * and then applies or clears them. The constructor seeds currentSelectedState from
 * filterOption.CurrentSelectedState. Each change recomputes the availability from filterOption,
 * reloads the table, and calls CheckFilterState to enable or disable the Apply and Clear All
 * buttons. The table reads its rows back through the IFilterTableViewSource methods, which all use
 * the same index mapping: 0 special offer, 1 new product, 2 favourite. Apply hands the state to
 * the delegate only when it differs from the original, and shows a progress overlay until
 * ShowProgress(false) is called.
 */
using System;

using Grocery.Common;
using Grocery.Resources;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using Galtatia.iOS.UI;
using CCube.IOS.Core.Extensions;


namespace Grocery.iOS
{
    [MonoTouch.Foundation.Register("FilterViewController")]
	public partial class FilterViewController : GaltatiaModalViewController, FilterTableViewSource.IFilterTableViewSource
    {
        private GroceryProgressView progressView = null;
		private IFilterViewController viewControllerDelegate;
		/// <summary>
		/// This flag stops ShowProgress(true) from adding a second overlay, and ShowProgress(false)
		/// from removing one that does not exist.
		/// </summary>
		bool showingProgress = false;

		private FilterOption filterOption;
		private FilterSelectedState currentSelectedState;
		private FilterAvailabilityOption currentAvailabilityOption;
        private UIButton applyButton;

		public FilterViewController (IFilterViewController viewControllerDelegate, FilterOption filterOption) : base("FilterViewController", null)
		{
			this.viewControllerDelegate = viewControllerDelegate;
			this.filterOption = filterOption;

			// The working state is a separate FilterSelectedState object.
			// filterOption.CurrentSelectedState stays the reference that Apply and
			// CheckFilterState compare against.
			currentSelectedState = new Grocery.Common.FilterSelectedState();
			currentSelectedState.Initialise(this.filterOption.CurrentSelectedState);
			currentAvailabilityOption = this.filterOption.AvailabilityForSelectedState(this.currentSelectedState);
		}

		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);

			// The amend-order bar is hidden while this modal is visible and shown again in
			// ViewWillDisappear.
			if (GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
			{
				AppDelegate.Instance().ShowAmendOrderBar(false);
			}
		}

		public override void ViewWillDisappear (bool animated)
		{
			base.ViewWillDisappear (animated);

			if (GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
			{
				AppDelegate.Instance().ShowAmendOrderBar(true);
			}
		}

        protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				// Drops the delegate reference on dispose, so this controller no longer calls back
				// into its owner.
				viewControllerDelegate = null;
			}

            base.Dispose (disposing);
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad ();

            closeButton.TouchUpInside += HandleClosePressed;

            this.Title = GroceryResources.Avocado_Filter_by_Title;

            headerLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(16.0f);
            headerLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            headerLabel.Text = GroceryResources.Avocado_Filter_by_Section_Header;

            // applyButton has to exist before CheckFilterState and AddAccessibilityIDs run further
            // down, because both use it.
            applyButton = GaltatiaButtonExtensions.GaltatiaBlueButton("Apply", new System.Drawing.SizeF(65, 30));
		    applyButton.TouchUpInside += HandleApplyPressed;
		    SetRightButton(applyButton);

			filterOptionTableView.Source = new FilterTableViewSource(this);

			clearAllButton.TouchUpInside += HandleClearAllPressed;

			CheckFilterState();

			AddAccessibilityIDs();
        }

		private void AddAccessibilityIDs()
		{
		    applyButton.SetAccessibilityId("header_apply_btn");
			clearAllButton.SetAccessibilityId("clear_all_filters");
		}

        private void HandleClosePressed(Object sender, EventArgs e)
        {
            viewControllerDelegate.ClosingFilterViewController();
        }

		private void HandleClearAllPressed(Object sender, EventArgs e)
		{
            FilterSelectedState clearState = new FilterSelectedState();

		    // The clear-all event is tracked on every press, even when nothing is selected and the
		    // state is left as it is.
		    GroceryIOC.Resolve<IAnalyticsController>().TrackClearAllFilters();
			
			// The state, availability and table are only rebuilt when something is actually
			// selected, so pressing with nothing selected does nothing.
			if (!currentSelectedState.Equals(clearState))
			{
				currentSelectedState = clearState;
				currentAvailabilityOption = filterOption.AvailabilityForSelectedState(currentSelectedState);
				filterOptionTableView.ReloadData();
				CheckFilterState();
			}
		}

        private void HandleApplyPressed(Object sender, EventArgs args)
        {
            // An unchanged state is not sent, so no progress overlay appears. CheckFilterState
            // normally keeps Apply disabled in that case anyway.
            if (!currentSelectedState.Equals(filterOption.CurrentSelectedState))
            {
                ShowProgress(true);
                viewControllerDelegate.FilterUpdated(currentSelectedState);
            }
        }

		public void ShowProgress(bool show)
		{
			if (show)
			{
				if (!showingProgress)
				{
					progressView = (GroceryProgressView)ViewExtensions.LoadViewFromNib("GroceryProgressView", null);
					
					// The overlay is taller than the view by the navigation bar's height. For
					// example, a 500-point view under a 44-point bar gives a 544-point overlay
					// starting at y 0.
					var frame = new System.Drawing.RectangleF (View.Frame.Left, 0, View.Frame.Width, View.Frame.Height + NavigationController.NavigationBar.Frame.Height);
					progressView.Frame = frame;
					progressView.Initialise(String.Empty, String.Empty, false);

					View.AddSubview(progressView);
					progressView.ShowProgress(true);
					showingProgress = true;
				    // Apply stays disabled while the overlay is shown and is enabled again only by
				    // ShowProgress(false).
				    applyButton.Enabled = false;
				}
			}
			else
			{
				if (showingProgress)
				{
					progressView.ShowProgress(false);
					progressView.RemoveFromSuperview();
					progressView.Dispose();
					progressView = null;
					showingProgress = false;
				    applyButton.Enabled = true;
				}
			}
		}

		public bool FilterSelectedForIndex(int index)
		{
			switch(index)
				{
				case 0:
					return currentSelectedState.SpecialOffer;
				case 1:
					return currentSelectedState.NewProduct;
				case 2:
					return currentSelectedState.Favourite;
				default:
					// Indexes outside 0–2 count as not selected.
					return false;
				}
		}

		public FilterAvailability FilterAvailabilityForIndex(int index)
		{
			switch(index)
				{
				case 0:
					return currentAvailabilityOption.SpecialOfferAvailability;
				case 1:
					return currentAvailabilityOption.NewProductAvailability;
				case 2:
					return currentAvailabilityOption.FavouriteAvailability;
				default:
					// Out-of-range indexes get a freshly built FilterAvailability with its default
					// flags.
					return new FilterAvailability();
				}
		}

		public void ToggleIndex(int index)
		{
			FilterAvailability availability = FilterAvailabilityForIndex(index);
			// Taps on unavailable filters are ignored completely: no toggle, no analytics and no
			// reload.
			if (availability.Available)
			{
				switch(index)
					{
					case 0:
						// For example, tapping row 0 while SpecialOffer is false sets it to true,
						// records the "special offers" title in analytics, and recomputes
						// availability from the new state.
						currentSelectedState.SpecialOffer = !currentSelectedState.SpecialOffer;
						break;
					case 1:
						currentSelectedState.NewProduct = !currentSelectedState.NewProduct;
						break;
					case 2:
						currentSelectedState.Favourite = !currentSelectedState.Favourite;
						break;
					default:
						return;
					}

                GroceryIOC.Resolve<IAnalyticsController>().TrackFilterAttributeOptions(TitleForIndex(index));
                // Availability is derived from the whole selected state, so it is recomputed
                // before the reload lets cells read it.
                currentAvailabilityOption = filterOption.AvailabilityForSelectedState(currentSelectedState);
				filterOptionTableView.ReloadData();
				CheckFilterState();
			}
		}

		public String TitleForIndex(int index)
		{
		    switch (index)
		    {
                case 0:
		            return GroceryResources.Avocado_Special_offers;
                case 1:
                    return GroceryResources.Avocado_New_products;
                case 2:
                    return GroceryResources.Favourites_Title;
                default:
                    // Indexes outside 0–2 get a default resource title.
                    return GroceryResources.Avocado_Default;
		    }
		}

	    void CheckFilterState()
		{
			bool applyEnabled = true;
			bool clearEnabled = true;
			
			// Apply is disabled while the working state equals the state the screen opened with.
			if (currentSelectedState.Equals(filterOption.CurrentSelectedState))
			{
				applyEnabled = false;
			}

			// When no filter is selected, Clear All is disabled and ClearFilterOptions is sent to
			// analytics. This happens on every check that finds nothing selected, including the
			// first one in ViewDidLoad.
			if (!currentSelectedState.Favourite && !currentSelectedState.NewProduct && !currentSelectedState.SpecialOffer)
			{
                GroceryIOC.Resolve<IAnalyticsController>().ClearFilterOptions();
				clearEnabled = false;
			}

            applyButton.Enabled = applyEnabled;
			clearAllButton.Enabled = clearEnabled;
		}

        /// <summary>
        /// Implemented by the owner of this screen, which gets the chosen state on Apply or a
        /// notice when the user closes the screen.
        /// </summary>
        public interface IFilterViewController
        {
            void FilterUpdated(FilterSelectedState selectedState);

            void ClosingFilterViewController();
        }
    }
}
