/*
 * A header bar with a title label and a right-aligned refine button. Initialise sets the delegate
 * and builds that button, so it must run before any method that uses filterButton. Pressing the
 * button asks the controller factory for a refine controller, with this view as its delegate. The
 * controller is kept in refineController and shown modally. Refine callbacks pass sort and filter
 * changes on to the ISortFilterView delegate. Result callbacks close the modal on success or hide
 * progress on error, but only while refineController is held. The closing callbacks drop that
 * reference and cancel pending requests.
 */
using CCube.Core.Common;
using Grocery.Common;
using Grocery.Resources;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    public partial class SortFilterView : UIView, RefineViewController.IRefineViewController
    {
        private ISortFilterView sortFilterDelegate;

        /// <summary>
        /// Set on each refine press and cleared only by ResetSortFilterState. Callers read it
        /// through SortFilterApplied.
        /// </summary>
        private bool isSortFilterApplied = false;
        /// <summary>
        /// Read only when the refine controller is built, so HideSortByButton affects only later
        /// presses.
        /// </summary>
        private bool isSortHidden = false;

        private IRefineController refineController;

        public SortFilterView(System.IntPtr handle) : base(handle)
        {
        }

        public string Title
        {
            set
            {
                titleLabel.Text = value;
            }
        }

        public bool SortFilterApplied()
        {
            return isSortFilterApplied;
        }

        public void ResetSortFilterState()
        {
            isSortFilterApplied = false;
        }

        public void Initialise(ISortFilterView sortFilterDelegate)
        {
            this.sortFilterDelegate = sortFilterDelegate;

            titleLabel.Font = UIFontExtensions.GaltatiaBoldFont(19f);
            titleLabel.TextColor = UIColorExtensions.GaltatiaTitleTextColour();

            var sortFilterTitle = GroceryResources.RefineTitle;
            var namestring = new NSString(sortFilterTitle);
            var size = namestring.StringSize(UIFontExtensions.HelveticaNeueMediumFont(14));            
            // The button is 25 points wider than its title measured in the 14-point font. A title
            // measuring 60 points gives an 85×30 button.
            var filterButtonSize = new System.Drawing.SizeF(size.Width + 25, 30); 

            filterButton = GaltatiaButtonExtensions.GaltatiaGreyButton(sortFilterTitle, filterButtonSize);
            filterButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14);

            // The button is placed 5 points from the right edge and 7 from the top. With 320-point
            // bounds and an 85-point button, x is 230.
            filterButton.Frame = new System.Drawing.RectangleF(new System.Drawing.PointF(this.Bounds.Width - filterButtonSize.Width - 5, 7), filterButtonSize);
            AddSubview(filterButton);
            filterButton.TouchUpInside += HandleFilterPressed;

            // Size the label to leave them space
            SizeTitleLabel();

            AddAccessibilityIDs();
        }

        /// <summary>
        /// The label is made to end 5 points before the button. With the button at x 230 and the
        /// label at x 10, the width is 215. A hidden button gives the label the full frame width.
        /// </summary>
        private void SizeTitleLabel()
        {
            var padding = 5;
            var labelWidth = filterButton.Frame.X - titleLabel.Frame.X - padding;

            if (filterButton.Hidden)
            {
                labelWidth = Frame.Width;
            }

            titleLabel.Frame = new System.Drawing.RectangleF(titleLabel.Frame.X, titleLabel.Frame.Y, labelWidth, titleLabel.Frame.Height);
        }

        public void FilterUpdated(IFilterSelectedState selectedState)
        {
            sortFilterDelegate.SelectedFiltersUpdated(selectedState);
        }

        public void SortOrderUpdated(SortOrder sortOrder)
        {
            sortFilterDelegate.SortOptionUpdated(sortOrder);
        }

        public void SortOrderFilterUpdated(SortOrder sortOrder, IFilterSelectedState selectedState)
        {
            sortFilterDelegate.SortFilterOptionUpdated(sortOrder, selectedState);
        }

        public void ClosingRefineViewController()
        {
            refineController = null;
            // The reference is dropped first, so later result callbacks for this closed controller
            // do nothing.
            sortFilterDelegate.CancelUpdatingRequests();
        }

        public void ProviderResultSuccess()
        {
            // The reference is cleared before the modal closes, so a repeated success callback
            // does not try to close it again.
            if (refineController != null)
            {
                refineController = null;

                GaltatiaAppDelegate.Instance().CloseModalViewController(false);
            }
        }

        public void ProviderResultError()
        {
            // On error the modal stays open and only its progress indicator is hidden, so the user
            // can try again.
            if (refineController != null)
            {
                refineController.ShowProgress(false);
            }
        }

        public void ClosingFilterViewController()
        {
            refineController = null;

            sortFilterDelegate.CancelUpdatingRequests();
        }

        public void HideSortFilter(bool hide)
        {
            filterButton.Hidden = hide;
            // The label is resized after the visibility change because SizeTitleLabel reads
            // filterButton.Hidden.
            SizeTitleLabel();
        }

        public void HideSortByButton()
        {
            isSortHidden = true;
        }

        public void DisableSortFilterButtons()
        {
            filterButton.Enabled = false;
        }

        public void EnableSortFilterButtons()
        {
            filterButton.Enabled = true;
        }

        private void AddAccessibilityIDs()
        {
            titleLabel.SetAccessibilityId("title_label");

            filterButton.SetAccessibilityId("filter_by");
        }

        private void HandleFilterPressed(object sender, System.EventArgs e)
        {
            isSortFilterApplied = true;

            SortOrder sortOrder = sortFilterDelegate.CurrentSortOption();
            IFilterOption existingFilterOption = sortFilterDelegate.CurrentFilterOption();

            IGroceryViewControllerFactory viewControllerFactory = GroceryIOC.Resolve<IGroceryViewControllerFactory>();
            // This view is passed as the refine delegate, so the callbacks above come back here
            // while refineController is held.
            refineController = viewControllerFactory.RefineViewController(this, sortOrder, existingFilterOption, isSortHidden);

			AppDelegate.Instance().ShowModalViewController(refineController.ViewController(), true, false);
        }

        private void HandleSortPressed(object sender, System.EventArgs e)
        {
        }

        public interface ISortFilterView
        {
            SortOrder CurrentSortOption();

            IFilterOption CurrentFilterOption();

            void SelectedFiltersUpdated(IFilterSelectedState selectedState);

            void SortOptionUpdated(SortOrder sortOrder);

            void SortFilterOptionUpdated(SortOrder sortOrder, IFilterSelectedState selectedState);

            void CancelUpdatingRequests();

            void ToggleEditMode(object sender, System.EventArgs e);
        }
    }
}
