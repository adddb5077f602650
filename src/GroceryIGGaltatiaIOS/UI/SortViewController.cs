/*
 * Presents the sort choices as a modal and reports the chosen SortOrder back to an
 * ISortViewController delegate. The table source calls back into SelectIndex, CurrentSelectedIndex
 * and TitleForIndex, which map row indexes to SortOrder values and resource text through the
 * static switch helpers. On iPad a row tap applies the order at once, reporting and tracking it
 * only when it differs from the last one reported. On other devices a tap only updates
 * currentSortOrder and the Apply button, and Apply reports the order as the modal closes.
 * initialSortOrder is the baseline both for enabling Apply and for deciding whether Apply reports
 * anything.
 */
using System;
using System.Drawing;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Common;
using CCube.Grocery.Entity.Tactical;
using CCube.Core.Common;
using CCube.IOS.Core.Extensions;

using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using CCube.Core;
using Grocery.Resources;

namespace Grocery.iOS
{
    public partial class SortViewController : GaltatiaModalViewController, SortTableViewSource.ISortTableViewSource
    {
        public interface ISortViewController
        {
            void SortOrderUpdated(SortOrder sortOrder);
        }

        private ISortViewController viewControllerDelegate;
        /// <summary>
        /// Order passed in at construction; Apply is enabled, and reports, only when
        /// currentSortOrder differs from it.
        /// </summary>
        private SortOrder initialSortOrder;
        private SortOrder currentSortOrder;
        /// <summary>
        /// Last order reported from SelectIndex on iPad, used to skip reporting the same choice
        /// twice; ResetSortOrder sets it back to Default.
        /// </summary>
        private SortOrder lastSortOrder;
        private UIButton applyButton;

        //Init
        public SortViewController(ISortViewController viewControllerDelegate, SortOrder sortOrder)
            : base("SortViewController", null)
        {
            this.viewControllerDelegate = viewControllerDelegate;
            this.initialSortOrder = sortOrder;
            this.currentSortOrder = sortOrder;
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);

            // On phones in amend order mode, the amend bar is hidden while this modal shows and is
            // restored in ViewWillDisappear.
            if (!iOSUtils.IsiPad && GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
            {
                AppDelegate.Instance().ShowAmendOrderBar(false);
            }
            // Reloads so the rows reflect currentSortOrder, which SetSortOrder or ResetSortOrder
            // can change while the view is off screen.
            sortOptionTableView.ReloadData();
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
            if (!iOSUtils.IsiPad && GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
            {
                AppDelegate.Instance().ShowAmendOrderBar(true);
            }
        }

        //Pre-Defined
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            this.Title = GroceryResources.Avocado_Sort_by_Title;

            applyButton = GaltatiaButtonExtensions.GaltatiaBlueButton("Apply", new SizeF(65, 30));
            applyButton.TouchUpInside += HandleApplyPressed;
            SetRightButton(applyButton);

            // The source keeps this controller as its delegate, so the table reads and writes
            // selection through the ISortTableViewSource methods below.
            this.sortOptionTableView.Source = new SortTableViewSource(this);

            // Needs applyButton to exist already; while current equals initial, the button starts
            // disabled.
            CheckApplyState();

            //iPad fails to size the content of the tableView in the xib
            if (iOSUtils.IsiPad)
            {
                this.sortOptionTableView.ScrollEnabled = false;
                // From iOS 7, PreferredContentSize is used; older versions use
                // ContentSizeForViewInPopover. Both take the size of section 0, so the popover
                // fits all five rows with scrolling turned off.
                if (AppDelegate.Instance().IOSVersion >= 7)
                {
                    this.PreferredContentSize = this.sortOptionTableView.RectForSection(0).Size;
                }
                else
                {
                    this.ContentSizeForViewInPopover = this.sortOptionTableView.RectForSection(0).Size;
                }
            }

            AddAccessibilityIDs();
        }

        private void AddAccessibilityIDs()
        {
            applyButton.SetAccessibilityId("header_apply_btn");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                viewControllerDelegate = null;
            }

            base.Dispose(disposing);
        }

        protected virtual void HandleNetworkAvailabilityUpated(bool available)
        {
            if (!available)
            {
                ShowErrorPanelWithMessage(GroceryResources.NETWORK_UNAVAILABLE, true);
            }
            else
            {
                HideErrorPanel(true);
            }
        }

        /// <summary>
        /// On iPad the order is reported right away; elsewhere the report is deferred through a
        /// TaskTimer, so it runs after this handler has asked for the modal to close.
        /// </summary>
        void HandleApplyPressed(object sender, EventArgs args)
        {
            if (iOSUtils.IsiPad)
            {
                ExecuteSortAction();
            }
            else
            {
                TaskTimer timer = new TaskTimer(100);
                timer.TimerEvent += HandleTimerEvent;
                timer.Start();
            }

            AppDelegate.Instance().CloseModalViewController(false);

        }

        void HandleTimerEvent(object sender, EventArgs e)
        {
            ExecuteSortAction();
        }

        void ExecuteSortAction()
        {
            // Applying the starting order again reports nothing; for example, a modal opened with
            // PriceLowToHigh and applied with PriceLowToHigh stays silent.
            if (currentSortOrder != initialSortOrder)
            {
                viewControllerDelegate.SortOrderUpdated(currentSortOrder);
            }
        }

        /// <summary>
        /// Inverse of SortOrderForIndex. Unknown orders fall back to row 0, and indexes outside 0
        /// to 4 fall back to Default. The row order here must match the accessibility ids in
        /// SortTableViewSource.GetCell.
        /// </summary>
        private static int IndexForSortOrder(SortOrder sortOrder)
        {
            switch (sortOrder)
            {
                case SortOrder.Default:
                    return 0;
                case SortOrder.PriceLowToHigh:
                    return 1;
                case SortOrder.PriceHighToLow:
                    return 2;
                case SortOrder.Ascending:
                    return 3;
                case SortOrder.Descending:
                    return 4;
                default:
                    return 0;
            }
        }

        private static SortOrder SortOrderForIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return SortOrder.Default;
                case 1:
                    return SortOrder.PriceLowToHigh;
                case 2:
                    return SortOrder.PriceHighToLow;
                case 3:
                    return SortOrder.Ascending;
                case 4:
                    return SortOrder.Descending;
                default:
                    return SortOrder.Default;
            }
        }

        private static String TextForSortOrder(SortOrder sortOrder)
        {
            switch (sortOrder)
            {
                case SortOrder.Default:
                    return GroceryResources.Avocado_Default;
                case SortOrder.PriceLowToHigh:
                    return GroceryResources.Avocado_Low_to_High;
                case SortOrder.PriceHighToLow:
                    return GroceryResources.Avocado_High_to_Low;
                case SortOrder.Ascending:
                    return GroceryResources.Avocado_A_t0_Z;
                case SortOrder.Descending:
                    return GroceryResources.Avocado_Z_to_A;
                default:
                    return GroceryResources.Avocado_Default;
            }
        }

        public int CurrentSelectedIndex()
        {
            return SortViewController.IndexForSortOrder(currentSortOrder);
        }

        /// <summary>
        /// Called by the table source before a row is selected. Example on iPad: tapping row 2 sets
        /// PriceHighToLow, and if lastSortOrder was PriceLowToHigh it reports the new order and
        /// tracks the row title; tapping row 2 again reports nothing.
        /// </summary>
        public void SelectIndex(int index)
        {
            currentSortOrder = SortOrderForIndex(index);
            sortOptionTableView.ReloadData();

            if (iOSUtils.IsiPad)
            {
                if (currentSortOrder != this.lastSortOrder)
                {
                    this.lastSortOrder = currentSortOrder;
                    viewControllerDelegate.SortOrderUpdated(currentSortOrder);
                    GroceryIOC.Resolve<IAnalyticsController>().TrackSortApplied(TitleForIndex(index));
                }
            }
            else
            {
                CheckApplyState();
            }
        }

        public string TitleForIndex(int index)
        {
            return TextForSortOrder(SortOrderForIndex(index));
        }

        private void CheckApplyState()
        {
            applyButton.Enabled = currentSortOrder != initialSortOrder;
        }

        /// <summary>
        /// Changes the displayed selection without telling the delegate or rechecking Apply.
        /// </summary>
        public void SetSortOrder(CCube.Core.Common.SortOrder sortOrder)
        {
            this.currentSortOrder = sortOrder;
            sortOptionTableView.ReloadData();
        }

        /// <summary>
        /// Only resets state; neither the table nor Apply is refreshed here.
        /// </summary>
        public void ResetSortOrder()
        {
            lastSortOrder = SortOrder.Default;
            currentSortOrder = SortOrder.Default;
        }
    }
}
