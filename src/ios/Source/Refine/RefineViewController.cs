/*
 * Modal screen where the user picks a sort order and toggles three filters (special offer, new
 * product, favourite), reporting choices to an IRefineViewController delegate. It keeps working
 * copies of the sort order and filter state apart from the values it was opened with. The Apply
 * button is enabled only when those copies differ from the opening values, and Clear All only when
 * some filter is selected. On iPad each sort change goes to the delegate at once. Elsewhere
 * changes wait for Apply, which shows a progress overlay until ShowProgress(false) is called.
 */
using System;
using System.Drawing;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using CCube.Core.Common;

using CCube.IOS.Core.Extensions;
using Galtatia.iOS.Utils;
using Galtatia.iOS.UI;
using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
    [Register ("RefineViewController")]
    public class RefineViewController : GaltatiaModalViewController, RefineTableViewSource.IRefineTableViewSource, IRefineController
    {
        /// <summary>
        /// This controller calls SortOrderUpdated on iPad sort changes, SortOrderFilterUpdated from
        /// Apply and ClosingRefineViewController from Close.
        /// </summary>
        public interface IRefineViewController
        {
            void SortOrderUpdated(SortOrder sortOrder);
            void FilterUpdated(IFilterSelectedState selectedState);
            void SortOrderFilterUpdated(SortOrder sortOrder, IFilterSelectedState selectedState);
            void ClosingRefineViewController();
        }

        private IRefineViewController viewControllerDelegate;

        private GroceryProgressView progressView;
        /// <summary>
        /// Guards ShowProgress so that repeated show or hide calls do not add or remove the overlay
        /// twice.
        /// </summary>
        private bool showingProgress = false;

        /// <summary>
        /// Sort order at open, compared in CheckApplyState and HandleApplyPressed to tell whether
        /// anything changed.
        /// </summary>
        SortOrder initialSortOrder;
        SortOrder currentSortOrder;
        /// <summary>
        /// Last sort order sent to the delegate, so SelectIndex skips notifying when the same row
        /// is chosen again.
        /// </summary>
        SortOrder lastSortOrder; // iPads only

        FilterOption filterOption;
        /// <summary>
        /// Working filter state, filled by Initialise from the option's current state and compared
        /// against that state to decide whether Apply is needed.
        /// </summary>
        FilterSelectedState currentSelectedState;
        /// <summary>
        /// Per-filter availability, recomputed from filterOption whenever currentSelectedState
        /// changes.
        /// </summary>
        FilterAvailabilityOption currentAvailabilityOption;

        private bool hideSortBy = false;

        UIButton applyButton;
        UIButton clearAllButton;

        [Outlet]
        UITableView refineTableView { get; set; }

        public RefineViewController (IRefineViewController viewControllerDelegate, SortOrder sortOrder, IFilterOption filterOption, bool hideSortBy) : base ("RefineViewController", null)
        {
            this.hideSortBy = hideSortBy;
            this.viewControllerDelegate = viewControllerDelegate;

            this.initialSortOrder = sortOrder;
            this.currentSortOrder = sortOrder;
            this.lastSortOrder = sortOrder;

            // filterOption must be a FilterOption: otherwise the as cast gives null and the
            // Initialise call below throws.
            this.filterOption = filterOption as FilterOption;
            this.currentSelectedState = new FilterSelectedState();
            this.currentSelectedState.Initialise(this.filterOption.CurrentSelectedState);
            this.currentAvailabilityOption = this.filterOption.AvailabilityForSelectedState(this.currentSelectedState);
        }

        #region Over rides

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);

            // On devices other than iPad the amend order bar is hidden while this screen is
            // visible and restored in ViewWillDisappear.
            if(!iOSUtils.IsiPad)
            {
                if(GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
                {
                    AppDelegate.Instance().ShowAmendOrderBar(false);
                }
            }
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);

            if(!iOSUtils.IsiPad)
            {
                if(GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
                {
                    AppDelegate.Instance().ShowAmendOrderBar(true);
                }
            }
        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();

            Title = GroceryResources.RefineTitle;

            closeButton.TouchUpInside += HandleClosePressed;
            SizeF clearAllButtonSize = new SizeF(115.0f, 30.0f);
            clearAllButton = GaltatiaButtonExtensions.GaltatiaGreyBoldButton(GroceryResources.ClearAllLabel, clearAllButtonSize);
            clearAllButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14.0f);
            clearAllButton.SetTitleColor(UIColorExtensions.GaltatiaBlue(), UIControlState.Normal);
            // Vertical position depends on screen height: 467 on iPhone 5 sized screens, 379
            // otherwise.
            clearAllButton.Frame = new RectangleF(103, iOSUtils.UserInterfaceIsPhone5 ? 467 : 379, clearAllButtonSize.Width, clearAllButtonSize.Height);
            View.AddSubview(clearAllButton);
            clearAllButton.TouchUpInside += HandleClearAllPressed;
            // Starts disabled; CheckFilterState at the end of ViewDidLoad sets the real state.
            clearAllButton.Enabled = false;

            applyButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.Apply_Button, new SizeF(65.0f, 30.0f));

            applyButton.TouchUpInside += HandleApplyPressed;
            SetRightButton(applyButton);

            // Must run after applyButton is created, because it writes applyButton.Enabled.
            CheckApplyState();
            AddAccessibilityIDs();

            //Setup table views
            refineTableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            refineTableView.SeparatorColor = UIColor.Red;
            // The source receives this controller, which implements its IRefineTableViewSource
            // interface through the sort and filter methods below.
            refineTableView.Source = new RefineTableViewSource(this, hideSortBy);

            CheckFilterState();
        }

        private void AddAccessibilityIDs()
        {
            applyButton.SetAccessibilityId("header_apply_btn");
            clearAllButton.SetAccessibilityId("clear_all_filters");
        }
        #endregion


        #region Handlers

        void HandleApplyPressed (object sender, EventArgs args)
        {
            // Apply does nothing unless the filter state or sort order differs from the opening
            // values; the overlay shown here stays until ShowProgress(false) is called.
            if (!currentSelectedState.Equals (filterOption.CurrentSelectedState) || currentSortOrder != initialSortOrder) {
                ShowProgress(true);

                viewControllerDelegate.SortOrderFilterUpdated(currentSortOrder, currentSelectedState);
            }
        }

        void HandleClosePressed (object sender, EventArgs e)
        {
            viewControllerDelegate.ClosingRefineViewController();
        }

        void HandleClearAllPressed (object sender, EventArgs e)
        {
            // A fresh FilterSelectedState serves as the cleared default to compare against.
            var defaultFilterState = new FilterSelectedState();

            GroceryIOC.Resolve<IAnalyticsController>().TrackClearAllFilters();

            // Tracking happens on every press, but the reload and button updates are skipped when
            // the state already equals the default.
            if (!currentSelectedState.Equals (defaultFilterState)) {
                currentSelectedState = defaultFilterState;
                currentAvailabilityOption = filterOption.AvailabilityForSelectedState (currentSelectedState);
                refineTableView.ReloadData ();
                CheckFilterState ();
            }
        }
        #endregion


        #region IRefineTableViewSource implementation
        //SortOptions
        static int IndexForSortOrder(SortOrder sortOrder)
        {
            // Maps sort orders to table rows 0 to 4, and any other value falls back to row 0, the
            // Default row; SortOrderForIndex is its inverse.
            switch (sortOrder) {
            case SortOrder.Default:
                return 0;
            case SortOrder.PriceLowHigh:
                return 1;
            case SortOrder.PriceHighLow:
                return 2;
            case SortOrder.AToZ:
                return 3;
            case SortOrder.ZToA:
                return 4;
            default:
                return 0;
            }
        }

        static SortOrder SortOrderForIndex (int index)
        {
            // Any index outside 1 to 4, negatives included, maps to Default: index 2 gives
            // PriceHighLow and 7 gives Default.
            switch (index) {
            case 1:
                return SortOrder.PriceLowHigh;
            case 2:
                return SortOrder.PriceHighLow;
            case 3:
                return SortOrder.AToZ;
            case 4:
                return SortOrder.ZToA;
            default:
                return SortOrder.Default;
            }
        }

        static string TextForSortOrder(SortOrder sortOrder)
        {
            switch (sortOrder) {
            case SortOrder.Default:
                return GroceryResources.Avocado_Default;
            case SortOrder.PriceLowHigh:
                return GroceryResources.Avocado_Low_to_High;
            case SortOrder.PriceHighLow:
                return GroceryResources.Avocado_High_to_Low;
            case SortOrder.AToZ:
                return GroceryResources.Avocado_A_t0_Z;
            case SortOrder.ZToA:
                return GroceryResources.Avocado_Z_to_A;
            default:
                return GroceryResources.Avocado_Default;
            }
        }

        public int CurrentSelectedIndex ()
        {
            return IndexForSortOrder (currentSortOrder);
        }

        /// <summary>
        /// Example: on iPad with lastSortOrder Default, selecting index 1 sets PriceLowHigh and
        /// notifies the delegate once; selecting 1 again reloads the table but sends nothing.
        /// </summary>
        public void SelectIndex (int index)
        {
            currentSortOrder = SortOrderForIndex (index);
            refineTableView.ReloadData ();

            if (iOSUtils.IsiPad) { // Notify the delegate of changes
                if (currentSortOrder != lastSortOrder) {
                    lastSortOrder = currentSortOrder;
                    viewControllerDelegate.SortOrderUpdated (currentSortOrder);
                }
            } else {
                // Here the choice is held until Apply, so only the Apply button state is
                // refreshed.
                CheckApplyState ();
            }
        }
        public string SortTitleForIndex (int index)
        {
            return TextForSortOrder (SortOrderForIndex (index));
        }

        void CheckApplyState()
        {
            bool enabledState = true;
            // Apply is disabled only when both the filters and the sort match their opening
            // values; a change to either enables it.
            if (currentSelectedState.Equals (filterOption.CurrentSelectedState) && currentSortOrder == initialSortOrder) { // Nothing has changed
                enabledState = false;
            }

            applyButton.Enabled = enabledState;
        }


        /// <summary>
        /// Unlike SelectIndex, this neither notifies the delegate nor updates lastSortOrder or the
        /// Apply button.
        /// </summary>
        public void SetSortOrder (SortOrder sortOrder)
        {
            currentSortOrder = sortOrder;
            refineTableView.ReloadData();
        }

        /// <summary>
        /// Resets both fields without reloading the table or touching the Apply button.
        /// </summary>
        public void ResetSortOrder ()
        {
            lastSortOrder = SortOrder.Default;
            currentSortOrder = SortOrder.Default;
        }

        // FilterOptions
        public bool FilterSelectedForIndex (int index)
        {
            // Rows 0, 1 and 2 are special offer, new product and favourite, the same order used by
            // FilterAvailabilityForIndex, ToggleIndex and FilterTitleForIndex.
            switch (index) {
            case 0:
                return currentSelectedState.SpecialOffer;
            case 1:
                return currentSelectedState.NewProduct;
            case 2:
                return currentSelectedState.Favourite;
            default:
                return false;
            }
        }

        public FilterAvailability FilterAvailabilityForIndex (int index)
        {
            switch (index) {
            case 0:
                return currentAvailabilityOption.SpecialOfferAvailability;
            case 1:
                return currentAvailabilityOption.NewProductAvailability;
            case 2:
                return currentAvailabilityOption.FavouriteAvailability;
            default:
                // Rows out of range get a default-constructed FilterAvailability.
                return new FilterAvailability();
            }
        }

        public void ToggleIndex (int index)
        {
            // An unavailable filter ignores the toggle, and an out-of-range index returns before
            // availability is recomputed.
            if (FilterAvailabilityForIndex(index).Available) {
                switch (index) {
                case 0:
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
                // Availability depends on the whole selection, so it is recomputed after each
                // toggle and before the table reloads.
                currentAvailabilityOption = filterOption.AvailabilityForSelectedState (currentSelectedState);
                refineTableView.ReloadData ();
                CheckFilterState ();
            }
        }

        public string FilterTitleForIndex (int index)
        {
            switch (index) {
            case 0:
                return GroceryResources.Avocado_Special_offers;
            case 1:
                return GroceryResources.Avocado_New_products;
            case 2:
                return GroceryResources.Favourites_Title;
            default:
                return GroceryResources.Avocado_Default;
            }
        }

        void CheckFilterState()
        {
            bool buttonEnabled = true;

            // With no filter selected, Clear All is disabled and the analytics filter options are
            // cleared; CheckApplyState then refreshes Apply either way.
            if (!currentSelectedState.Favourite && !currentSelectedState.NewProduct && !currentSelectedState.SpecialOffer)
            {
                GroceryIOC.Resolve<IAnalyticsController>().ClearFilterOptions();
                buttonEnabled = false;
            }
            clearAllButton.Enabled = buttonEnabled;

            CheckApplyState();
        }

        #endregion

        #region IRefineController implementation

        public UIViewController ViewController ()
        {
            return this;
        }

        /// <summary>
        /// Each branch acts only on a change of state, so showing twice, or hiding when already
        /// hidden, does nothing.
        /// </summary>
        public void ShowProgress (bool show)
        {
            if (show && !showingProgress) {
                progressView = (GroceryProgressView)ViewExtensions.LoadViewFromNib("GroceryProgressView", null);
                // The height adds the navigation bar height so the overlay covers more than the
                // view's own frame; this needs a NavigationController to be present.
                RectangleF frame = new RectangleF(View.Frame.Left, 0, View.Frame.Width, View.Frame.Height + NavigationController.NavigationBar.Frame.Height);
                progressView.Frame = frame;
                progressView.Initialise(string.Empty, string.Empty, false);
                View.AddSubview(progressView);
                progressView.ShowProgress(true);
                showingProgress = true;

                // Apply stays disabled while the overlay is up; hiding the overlay sets Apply to
                // enabled directly, without CheckApplyState.
                applyButton.Enabled = false;
            } else if (!show && showingProgress) {
                progressView.ShowProgress(false);
                progressView.RemoveFromSuperview();
                progressView.Dispose();
                progressView = null;
                showingProgress = false;

                applyButton.Enabled = true;
            }
        }
        #endregion

        /// <summary>
        /// Disposes the designer table outlet and clears the reference so it is not disposed twice.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (refineTableView != null) {
                refineTableView.Dispose ();
                refineTableView = null;
            }
        }
    }
}
