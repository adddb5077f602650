/*
 * Modal screen for choosing the sort order and product filters. A working copy of the filter
 * selection is seeded from the filter option, display items are built from it once, and both are
 * served to CALNOTORRefineTableViewSource through the IIGHSRefineTableViewSource callbacks. Each
 * sort choice, facet toggle or Clear All changes the working state, shows a progress overlay and
 * passes the sort order and selection to the IRefineViewController delegate straight away.
 * ShowProgress(false) removes the overlay and re-checks whether Clear All should be enabled. On
 * iPhone, the amend-order bar is hidden while this screen is visible.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using CCube.Core.Common;
using CCube.Grocery.Entity.Tactical;
using CCube.IOS.Core.Extensions;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using Grocery.Common;
using Grocery.iOS;
using Grocery.Resources;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Grocery.CALNOTOR.Shared
{
    public partial class CALNOTORRefineViewController : GaltatiaModalViewController, CALNOTORRefineTableViewSource.IIGHSRefineTableViewSource, IRefineController
    {
        #region Private Membeers

        /// <summary>
        /// Receives each sort or filter update and the close request.
        /// </summary>
        private RefineViewController.IRefineViewController viewControllerDelegate    = null;
        private GroceryProgressView   progressView              = null;
        /// <summary>
        /// Makes ShowProgress add only one overlay at a time and remove it only when one exists.
        /// </summary>
        private Boolean showingProgress = false;
        private Boolean hideSortBy = false;
        
        // used to determine if details have changed
        private SortOrder        initialSortOrder    = SortOrder.Default;
        /// <summary>
        /// The row shown as checked in the sort section; initialSortOrder keeps the opening value
        /// for change checks.
        /// </summary>
        private SortOrder        currentSortOrder    = SortOrder.Default;
        private SortOrder        lastSortOrder       = SortOrder.Default;
        private CALNOTORFilterOption filterOption        = null;

        /// <summary>
        /// The working selection that toggles and Clear All edit; it is compared with
        /// filterOption.CurrentSelectedState to detect changes.
        /// </summary>
        private CALNOTORFilterSelectedState currentSelectedState = null;
        private UIButton applyButton = null;
        private UIButton clearAllButton = null;
        /// <summary>
        /// The index in this list equals the zero-based filter section index used by the table
        /// source.
        /// </summary>
        private List<CALNOTORFilterSectionDisplayItem> filterSectionDisplayItems = null;

        #endregion

        #region Constructors

        public CALNOTORRefineViewController(RefineViewController.IRefineViewController viewControllerDelegate, SortOrder sortOrder, IFilterOption filterOption, bool hideSortBy)
            : base("RefineViewController", null)
        {
            this.hideSortBy = hideSortBy;
            this.viewControllerDelegate = viewControllerDelegate;

            this.initialSortOrder = sortOrder;
            this.currentSortOrder = sortOrder;

            // The option must be a CALNOTORFilterOption, because the next lines dereference the
            // cast result.
            this.filterOption = filterOption as CALNOTORFilterOption;

            this.currentSelectedState = new CALNOTORFilterSelectedState();
            this.currentSelectedState.Initialise(this.filterOption.CurrentSelectedState);

            // Display items are built only once, so later facet changes must also be written to
            // them for the cells to show them.
            this.filterSectionDisplayItems = this.currentSelectedState.CreateDisplayItems();
        }
				
        #endregion

        #region Inherited Methods

        /// <summary>
        /// Hides the amend-order bar on iPhone in amend mode; ViewWillDisappear shows it again
        /// under the same condition, so the two calls stay paired.
        /// </summary>
        public override void ViewWillAppear(Boolean animated)
        {
            base.ViewWillAppear(animated);

            if (!iOSUtils.IsiPad)   
            {
                IGroceryController groceryController = GroceryIOC.Resolve<IGroceryController>();
                if (groceryController.IsInAmendOrderMode())
                {
                    AppDelegate.Instance().ShowAmendOrderBar(false);
                }
            }
        }

        public override void ViewWillDisappear(Boolean animated)
        {
            base.ViewWillDisappear(animated);

            if (!iOSUtils.IsiPad)   
            {
                IGroceryController groceryController = GroceryIOC.Resolve<IGroceryController>();
                if (groceryController.IsInAmendOrderMode())
                {
                    AppDelegate.Instance().ShowAmendOrderBar(true);
                }
            }
        }
				
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            Title = GroceryResources.RefineTitle;
            this.leftNavigationButton.TouchUpInside += this.HandleClosePressed;

            this.clearAllButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.ClearAllLabel, new SizeF(80, 30));
            this.clearAllButton.TouchUpInside += this.HandleClearAllPressed;
            this.SetRightButton(this.clearAllButton);
            this.CheckFilterState();
            this.AddAccessibilityIDs();

            this.refineTableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            this.refineTableView.SeparatorColor = UIColor.Red;
            // The source is created after the working state and display items exist, because its
            // constructor reads the section count.
            this.refineTableView.Source = new CALNOTORRefineTableViewSource(this, hideSortBy);
            this.refineTableView.Frame = this.View.Frame;

            this.CheckFilterState();
        }

        private void AddAccessibilityIDs()
        {
            this.clearAllButton.SetAccessibilityId("clear_all_filters");
        }
				
        /// <summary>
        /// Sends an update only when the selection differs from the option's current state or the
        /// sort order differs from the initial one.
        /// </summary>
        private void HandleApplyPressed(object sender, EventArgs args)
        {
            if (this.currentSelectedState.Equals(this.filterOption.CurrentSelectedState) != true || this.currentSortOrder != this.initialSortOrder)
            {
                this.ShowProgress(true);

                this.viewControllerDelegate.SortOrderFilterUpdated(this.currentSortOrder, this.currentSelectedState);
            }
        }

        private void HandleClosePressed(object sender, EventArgs e)
        {
            this.viewControllerDelegate.ClosingRefineViewController();
        }

        /// <summary>
        /// Deselects every facet in every category of the working copy, records the analytics
        /// event, and then sends the update. The button is enabled only while some facet is
        /// selected, and it is disabled while the overlay shows.
        /// </summary>
        private void HandleClearAllPressed(object sender, EventArgs e)
        {
            for (int i = 0; i < this.currentSelectedState.FacetCategories.Count; i++)
            {
                FacetCategoryEntity facetCat = this.currentSelectedState.FacetCategories[i];

                for (int j = 0; j < facetCat.Facets.Count; j++)
                {
                    FacetEntity facet = facetCat.Facets[j];

                    facet.IsSelected = false;
                }
            }

            GroceryIOC.Resolve<IAnalyticsController>().TrackClearAllFilters();
            this.ShowProgress(true);
            this.viewControllerDelegate.SortOrderFilterUpdated(this.currentSortOrder, this.currentSelectedState);
        }

        #endregion

        #region CALNOTORRefineTableViewSource.IIGHSRefineTableViewSource

        /// <summary>
        /// Sort orders map to table rows 0 to 4; any other value falls back to row 0.
        /// </summary>
        private static Int32 IndexForSortOrder(SortOrder sortOrder)
        {
            switch (sortOrder)
            {
                case SortOrder.Default:
                    return (0);
                case SortOrder.LowToHigh:
                    return (1);
                case SortOrder.HighToLow:
                    return (2);
                case SortOrder.AZ:
                    return (3);
                case SortOrder.ZA:
                    return (4);
            }

            return (0);
        }

        /// <summary>
        /// This is the inverse of IndexForSortOrder; any index outside 1 to 4, such as 0 or 7,
        /// gives Default.
        /// </summary>
        private static SortOrder SortOrderForIndex(Int32 index)
        {
            switch (index)
            {
                case 1:
                    return (SortOrder.LowToHigh);
                case 2:
                    return (SortOrder.HighToLow);
                case 3:
                    return (SortOrder.AZ);
                case 4:
                    return (SortOrder.ZA);
            }

            return (SortOrder.Default);
        }

        private  static String TextForSortOrder(SortOrder sortOrder)
        {
            switch (sortOrder)
            {
                case SortOrder.Default:
                    return (GroceryResources.Avocado_Default);
                case SortOrder.LowToHigh:
                    return (GroceryResources.Avocado_Low_to_High);
                case SortOrder.HighToLow:
                    return (GroceryResources.Avocado_High_to_Low);
                case SortOrder.AZ:
                    return (GroceryResources.Avocado_A_t0_Z);
                case SortOrder.ZA:
                    return (GroceryResources.Avocado_Z_to_A);
            }

            return (GroceryResources.Avocado_Default);
        }

        /// <summary>
        /// Sort cells use this to decide which row shows as checked.
        /// </summary>
        public Int32 CurrentSelectedIndex()
        {
            return (CALNOTORRefineViewController.IndexForSortOrder(this.currentSortOrder));
        }

        /// <summary>
        /// The table is reloaded first so the check mark moves, and then the overlay is shown
        /// before the delegate receives the new order.
        /// </summary>
        public void SelectIndex(Int32 index)
        {
            this.currentSortOrder = CALNOTORRefineViewController.SortOrderForIndex(index);
            this.refineTableView.ReloadData();

            this.ShowProgress(true);
            this.viewControllerDelegate.SortOrderFilterUpdated(this.currentSortOrder, this.currentSelectedState);
        }

        /// <summary>
        /// Maps a row to its order and then to localised text, so an out-of-range row shows the
        /// default title.
        /// </summary>
        public String SortTitleForIndex(Int32 index)
        {
            return (CALNOTORRefineViewController.TextForSortOrder(CALNOTORRefineViewController.SortOrderForIndex(index)));
        }

        /// <summary>
        /// The apply button is disabled only when both the filter selection and the sort order
        /// equal their starting values.
        /// </summary>
        private void CheckApplyState()
        {
            Boolean applyButtonEnabled = true;
            if (this.currentSelectedState.Equals(this.filterOption.CurrentSelectedState) == true && this.currentSortOrder == this.initialSortOrder)
            {
                applyButtonEnabled = false;
            }

            this.applyButton.Enabled = applyButtonEnabled;
        }

        #endregion

        #region IRefineController

        /// <summary>
        /// Called from outside; unlike SelectIndex, it updates the table without notifying the
        /// delegate.
        /// </summary>
        public void SetSortOrder(SortOrder sortOrder)
        {
            this.currentSortOrder = sortOrder;
            this.refineTableView.ReloadData();
        }

        /// <summary>
        /// Resets both orders without reloading the table, so the checked row changes at the next
        /// reload.
        /// </summary>
        public void ResetSortOrder()
        {
            this.lastSortOrder = SortOrder.Default;
            this.currentSortOrder = SortOrder.Default;
        }

        #endregion

        #region CALNOTORRefineTableViewSource.IIGHSRefineTableViewSource

        /// <summary>
        /// Finds the category in the working copy by the display item's FacetCategory, then the
        /// facet by FacetIndex. It flips that facet and copies the result to the display item so
        /// the reloaded cell shows it, then reports the change. If no category matches, nothing
        /// happens.
        /// </summary>
        public void ToggleIndex(Int32 section, Int32 index)
        {
            CALNOTORFilterSectionDisplayItem filterSectionDisplayItem = this.filterSectionDisplayItems[section];
            if (filterSectionDisplayItem != null)
            {
                CALNOTORFilterDisplayItem displayItem = filterSectionDisplayItem.FilterDisplayItems[index];
                if (displayItem != null)
                {
                    FacetCategoryEntity facetCategory = this.currentSelectedState.FacetCategories.Find(i => (i.Category == displayItem.FacetCategory));
                    if (facetCategory != null)
                    {
                        FacetEntity facet = facetCategory.Facets[displayItem.FacetIndex];

                        facet.IsSelected = !facet.IsSelected;
                        displayItem.IsSelected = facet.IsSelected;

                        this.refineTableView.ReloadData();

                        this.ShowProgress(true);
                        this.viewControllerDelegate.SortOrderFilterUpdated(this.currentSortOrder, this.currentSelectedState);
                    }
                }
            }
        }

        public Int32 FilterSectionsCount()
        {
            return (this.filterSectionDisplayItems.Count);
        }

        /// <summary>
        /// The table source passes a zero-based index that must be below FilterSectionsCount.
        /// </summary>
        public CALNOTORFilterSectionDisplayItem DisplayItemForSection(Int32 section)
        {
            return (this.filterSectionDisplayItems[section]);
        }

        public void ReloadTableViewSection(Int32 section)
        {
            // Reloads only the expanded or collapsed category so the other sections keep their
            // state.
            this.refineTableView.ReloadSections(NSIndexSet.FromIndex(section), UITableViewRowAnimation.Automatic);
        }

        #endregion

        /// <summary>
        /// Clear All is enabled when at least one facet in any category is selected. The break ends
        /// only the inner loop, but the result is already true by then.
        /// </summary>
        private void CheckFilterState()
        {
            Boolean enableClearButton = false;
            foreach (FacetCategoryEntity item in this.currentSelectedState.FacetCategories)
            {
                foreach(FacetEntity info in item.Facets)
                {
                    if(info.IsSelected)
                    {
                        enableClearButton = true;
                        break;
                    }
                }
            }
            
            this.clearAllButton.Enabled = enableClearButton;
        }

        public UIViewController ViewController()
        {
            return this;
        }

        /// <summary>
        /// While shown, the overlay covers the view and the navigation bar, and Clear All is
        /// disabled.
        /// </summary>
        public void ShowProgress(Boolean show)
        {
            if (show)
            {
                if (this.showingProgress == false)
                {
                    this.progressView = ViewExtensions.LoadViewFromNib("GroceryProgressView", null) as GroceryProgressView;

                    // The height adds the navigation bar height; for example, a 416-point view
                    // under a 44-point bar gives a 460-point overlay at y 0.
                    RectangleF progressFrame = new RectangleF(View.Frame.Left, 0, View.Frame.Width, View.Frame.Height + NavigationController.NavigationBar.Frame.Height);
                    this.progressView.Frame = progressFrame;

                    this.progressView.Initialise(String.Empty, String.Empty, false);
                    this.View.AddSubview(this.progressView);

                    this.progressView.ShowProgress(true);
                    this.showingProgress = true;

                    this.clearAllButton.Enabled = false;
                }
            }
            else
            {
                if (this.showingProgress)
                {
                    this.progressView.ShowProgress(false);
                    this.progressView.RemoveFromSuperview();
                    // The overlay is disposed and cleared so that the next show loads a fresh one
                    // from the nib.
                    this.progressView.Dispose();
                    this.progressView = null;
                    this.showingProgress = false;
                    // Restores Clear All from the current selection after the overlay had disabled
                    // it.
                    this.CheckFilterState();
                }
            }
        }

    }
}
