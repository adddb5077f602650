/*
 * Shows a pop-up that asks where a selected product should go: into a new basket, or into one of
 * the user's pending orders. ViewDidLoad styles the outlets first. It then places one view per
 * pending order, up to three, in a paged scroll view. A transparent button sits over the visible
 * page and follows paging. "Add to new basket" adds the product by weight or by quantity and
 * closes the pop-up. Tapping a pending order asks the grocery controller to amend that order. When
 * amend mode is reported as updated, the handlers switch from amend events to basket events, and
 * the next basket update adds the product. Flags guard each event subscription, and Dispose
 * removes them.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Grocery.Common;
using CCube.Grocery.Entity.Tactical;
using CCube.Core.ActionVOs;
using MonoTouch.Dialog;
using CCube.IOS.Core.Extensions;
using CCube.IOS.Core;

namespace Grocery.iOS
{
    ///<summary>
    /// <para>Purpose of this class       : OrderSwitcherViewController clas is to display links for adding to new and existing baskets</para>
    /// <para>Sub-task/Story Number       : 2488</para>
    ///	<para>Name of Edited Class        : OrderSwitcherViewController</para>
    ///</summary>
    [Register("OrderSwitcherViewController")]
    public class OrderSwitcherViewController : UIViewController
    {
        #region Members
        /// <summary>
        /// Resolved once in the constructor and used for both amending an order and subscribing to
        /// amend events.
        /// </summary>
        private IGroceryController groceryController;
        /// <summary>
        /// True while HandleAmendOrderUpdateError and HandleAmendOrderModeUpdated are attached to
        /// groceryController. AmendOrderEventHandlers compares against it so handlers are never
        /// attached or removed twice.
        /// </summary>
        private bool amendOrderEventHandlers = false;
        /// <summary>
        /// True while HandleBasketItemsUpdated is attached to the basket controller. It is the same
        /// guard pattern as amendOrderEventHandlers, used by AddBasketEventHandler.
        /// </summary>
        private bool basketEventsSubscribed = false;
        private UIButton addToNewBasketButton;
        private UIButton pendingOrderButton;
        private UIPageControl pageControl;
        /// <summary>
        /// Holds the most recently loaded order view. After the loop in PopulateScrollView it is
        /// the last page, and its size is used to compute ContentSize.
        /// </summary>
        private PendingOrderView pendingOrderView;
        /// <summary>
        /// Read once in ViewDidLoad. Its order defines which order each page shows and which order
        /// number HandlePendingOrderTapped amends.
        /// </summary>
        private List<PendingOrderEntity> pendingOrders;
        private IListPendingOrdersProvider listPendingOrdersProvider;
        ProductEntity currentSelectedProduct;
        /// <summary>
        /// A non-zero value sends catch-weight products down the weight path in
        /// HandleAddToNewBasketTouchUpInside. Zero falls back to adding by quantity.
        /// </summary>
        float CatchWeightForCurrentSelectedProduct;

        #endregion

        /// <summary>
        /// Loads the "OrderSwitcherViewController" nib. It resolves the pending-orders provider and
        /// the grocery controller up front, so later handlers can use them without further lookups.
        /// </summary>
        public OrderSwitcherViewController(ProductEntity currentSelectedProduct,float catchWeight)
            : base("OrderSwitcherViewController", null)
        {
            this.currentSelectedProduct = currentSelectedProduct;
            this.CatchWeightForCurrentSelectedProduct = catchWeight;
            this.listPendingOrdersProvider = GroceryIOC.Resolve<IDashboardController>().GetPendingOrders();
            this.groceryController = GroceryIOC.Resolve<IGroceryController>();
        }

        /// <summary>
        /// Initialize must run before PopulateScrollView. Both shift backgroundView and
        /// backgroundImageView frames by relative amounts, so the final layout is the sum of the
        /// two adjustments.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            Initialize();
            // Scrolled fires on every offset change, not only when dragging starts. The handler
            // therefore keeps the page control and the tap button in step continuously while
            // scrolling.
            this.pendingOrdersScrollView.Scrolled += HandleDraggingStarted;
            this.pendingOrders = listPendingOrdersProvider.PendingOrders() as List<PendingOrderEntity>;
            this.PopulateScrollView();
        }

        #region Private Methods
        /// <summary>
        /// Wires the close button, sets fonts, colours and text, and applies device-specific frame
        /// nudges. It creates the add-to-new-basket button and subscribes to amend events, which
        /// makes the pop-up ready before any order is tapped.
        /// </summary>
        private void Initialize()
        {
            this.crossButton.SetBackgroundImage(UIImage.FromBundle("Images/Icons/icon_header_close_new.png"), UIControlState.Normal);
            this.crossButton.SetAccessibilityId("close_btn");
            this.crossButton.TouchUpInside += CloseOrderSwitcherPopUp;
            // The 4-point insets keep the corners of the background image fixed while only the
            // middle stretches. This lets the frame-height changes made later avoid distorting the
            // rounded edges.
            backgroundImageView.Image = UIImage.FromBundle("Images/Basket/background_order_white_stretchable.png").CreateResizableImage(new UIEdgeInsets(4, 4, 4, 4));

            // On iPad, most elements move 3 points right and 10 down, and the background grows 6
            // points in each direction. The blue button is 41 points tall there, against 31 on
            // other devices.
            if (iOSUtils.IsiPad)
            {
                crossButton.Frame = new RectangleF(crossButton.Frame.X + 6, crossButton.Frame.Y, crossButton.Frame.Width, crossButton.Frame.Height);
                addToNewBasketButton = GaltatiaButtonExtensions.GaltatiaBlueButton("Add to new basket", new SizeF(297, 41));
                addToNewBasketButton.Frame = new RectangleF(15, 52, 297, 41);
                addToNewBasketButton.TitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(19);
                orLabel.Frame = new RectangleF(orLabel.Frame.X + 3, orLabel.Frame.Y + 10, orLabel.Frame.Width, orLabel.Frame.Height);
                leftGreyLine.Frame = new RectangleF(leftGreyLine.Frame.X + 3, leftGreyLine.Frame.Y + 10, leftGreyLine.Frame.Width, leftGreyLine.Frame.Height);
                rightGreyLine.Frame = new RectangleF(rightGreyLine.Frame.X + 3, rightGreyLine.Frame.Y + 10, rightGreyLine.Frame.Width, rightGreyLine.Frame.Height);
                addToExistingLabel.Frame = new RectangleF(addToExistingLabel.Frame.X + 3, addToExistingLabel.Frame.Y + 10, addToExistingLabel.Frame.Width, addToExistingLabel.Frame.Height);
                pendingOrdersScrollView.Frame = new RectangleF(pendingOrdersScrollView.Frame.X + 3, pendingOrdersScrollView.Frame.Y + 10, pendingOrdersScrollView.Frame.Width, pendingOrdersScrollView.Frame.Height);
                backgroundView.Frame = new RectangleF(backgroundView.Frame.X, backgroundView.Frame.Y - 6, backgroundView.Frame.Width + 6, backgroundView.Frame.Height + 6);
                backgroundImageView.Frame = new RectangleF(backgroundImageView.Frame.X, backgroundImageView.Frame.Y, backgroundImageView.Frame.Width + 6, backgroundImageView.Frame.Height + 6);
            }
            else
            {
                addToNewBasketButton = GaltatiaButtonExtensions.GaltatiaBlueButton("Add to new basket", new SizeF(297, 31));
                addToNewBasketButton.Frame = new RectangleF(12, 52, 297, 31); ;
                backgroundView.Frame = new RectangleF(backgroundView.Frame.X, backgroundView.Frame.Y - 6, backgroundView.Frame.Width, backgroundView.Frame.Height);
            }
            addToNewBasketButton.SetAccessibilityId("add_to_new_basket_btn");
            leftGreyLine.BackgroundColor = UIColorExtensions.CreateColor(209, 209, 209);
            rightGreyLine.BackgroundColor = UIColorExtensions.CreateColor(209, 209, 209);
            whichBasketToLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(17);
            orLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(13);
            addToExistingLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            whichBasketToLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            orLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey();
            addToExistingLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            whichBasketToLabel.Text = "Which basket to add to?";
            orLabel.Text = "Or";
            addToExistingLabel.Text = "Add to existing order";
            // The button is added to backgroundView rather than the root view. Its frame (x 15 or
            // 12, y 52) is therefore relative to the pop-up panel.
            backgroundView.AddSubview(addToNewBasketButton);
            addToNewBasketButton.TouchUpInside += HandleAddToNewBasketTouchUpInside;
            // Amend handlers are attached here rather than on tap. The pop-up can therefore react
            // to AmendOrderModeUpdated or errors from the first AmendOrder call onward.
            AmendOrderEventHandlers(true);
        }
        /// <summary>
        /// Adds the selected product straight to the basket, records an analytics event and closes
        /// the pop-up. A catch-weight product with a non-zero weight is added by weight with a
        /// "Weight" tag. Every other case, including a catch-weight product with weight 0, falls
        /// through to adding by quantity with a "Quantity" tag.
        /// </summary>
        void HandleAddToNewBasketTouchUpInside(object sender, EventArgs e)
        {
            if (currentSelectedProduct.ProductType == "CatchWeightProduct")
                if (CatchWeightForCurrentSelectedProduct != 0)
            {
                GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(currentSelectedProduct.ProductId, "scAdd", "Weight", "");
                GroceryIOC.Resolve<IBasketController>().AddToBasket(currentSelectedProduct, CatchWeightForCurrentSelectedProduct);
                CloseOrderSwitcherPopUp(null, null);
                return;
            }
            GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(currentSelectedProduct.ProductId, "scAdd", "Quantity", "");
            GroceryIOC.Resolve<IBasketController>().AddToBasket(currentSelectedProduct);
            CloseOrderSwitcherPopUp(null, null);

        }
        /// <summary>
        /// Passes false to CloseModalViewController on iPad and true on other devices. It accepts
        /// null arguments because several code paths call it directly rather than as an event.
        /// </summary>
        private void CloseOrderSwitcherPopUp(object sender, EventArgs e)
        {
            if (iOSUtils.IsiPad)
				AppDelegate.Instance().CloseModalViewController(false);
            else
                AppDelegate.Instance().CloseModalViewController(true);
        }
        /// <summary>
        /// A single order gets one full-size view and no page control. Otherwise, up to three
        /// orders become horizontal pages. For example, with a 290-point-wide scroll view, page 2
        /// sits at x 580 and ContentSize is 870 wide.
        /// </summary>
        private void PopulateScrollView()
        {
            if (pendingOrders.Count == 1)
            {
                RectangleF frame = new RectangleF();
                frame.X = 0;
                frame.Y = 0;
                frame.Size = pendingOrdersScrollView.Frame.Size;
                // Each order view comes from the "PendingOrderView" nib. It must be initialised
                // before SetLabelTitles fills it from the order entity.
                pendingOrderView = CCube.IOS.Core.Extensions.ViewExtensions.LoadViewFromNib("PendingOrderView", View) as PendingOrderView;
                pendingOrderView.Initialize();
                pendingOrderView.SetLabelTitles(pendingOrders[0]);
                pendingOrderView.Frame = frame;
                pendingOrdersScrollView.AddSubview(pendingOrderView);
                // The single-order layout trims the phone background by 4 points, or moves the
                // iPad panel down 2 points. No page control is added in this branch, so
                // pageControl stays null.
                if (!iOSUtils.IsiPad)
                {
                    backgroundImageView.Frame = new RectangleF(backgroundImageView.Frame.X, backgroundImageView.Frame.Y, backgroundImageView.Frame.Width, backgroundImageView.Frame.Height - 4);
                }
                else
                {
                    backgroundView.Frame = new RectangleF(backgroundView.Frame.X, backgroundView.Frame.Y + 2, backgroundView.Frame.Width, backgroundView.Frame.Height);
                }
            }
            else
            {
                // The display is capped at three pages. For five pending orders, numberOfPages is
                // 3 and orders at index 3 and 4 are not shown or selectable.
                int numberOfPages = pendingOrders.Count <= 3 ? pendingOrders.Count : 3;
                // The indicator sits 7 points below the scroll view's bottom edge at a fixed x of
                // 125. The panel is then grown by 13 (phone) or 15 (iPad) points to make room for
                // it.
                pageControl = new UIPageControl(new RectangleF(125, pendingOrdersScrollView.Frame.Bottom + 7, 64, 13));
                pageControl.Pages = numberOfPages;
                pageControl.CurrentPage = 0;
                pageControl.BackgroundColor = UIColor.Clear;
                pageControl.PageIndicatorTintColor = Galtatia.iOS.UI.UIColorExtensions.GaltatiaUnavailableGrey();
                pageControl.CurrentPageIndicatorTintColor = Galtatia.iOS.UI.UIColorExtensions.GaltatiaBlue();
                pageControl.ValueChanged += PageValueChanged;
                for (int pageNo = 0; pageNo < numberOfPages; pageNo++)
                {
                    RectangleF frame = new RectangleF();
                    frame.X = pendingOrdersScrollView.Frame.Width * pageNo;
                    frame.Y = 0;
                    frame.Size = pendingOrdersScrollView.Frame.Size;
                    pendingOrderView = CCube.IOS.Core.Extensions.ViewExtensions.LoadViewFromNib("PendingOrderView", View) as PendingOrderView;
                    pendingOrderView.Initialize();
                    pendingOrderView.SetLabelTitles(pendingOrders[pageNo]);
                    pendingOrderView.Frame = frame;
                    pendingOrdersScrollView.AddSubview(pendingOrderView);
                }
                pendingOrdersScrollView.ContentSize = new SizeF(this.pendingOrderView.Frame.Width * numberOfPages, pendingOrderView.Frame.Height);
                // Paging snaps the offset to whole multiples of the scroll view width.
                // HandleDraggingStarted relies on this when it derives the current page.
                pendingOrdersScrollView.PagingEnabled = true;
                pendingOrdersScrollView.ShowsHorizontalScrollIndicator = false;
                backgroundView.AddSubview(pageControl);
                if (iOSUtils.IsiPad)
                {
                    backgroundView.Frame = new RectangleF(backgroundView.Frame.X, backgroundView.Frame.Y - 3, backgroundView.Frame.Width, backgroundView.Frame.Height + 15);
                    backgroundImageView.Frame = new RectangleF(backgroundImageView.Frame.X, backgroundImageView.Frame.Y, backgroundImageView.Frame.Width, backgroundImageView.Frame.Height + 15);
                }
                else
                {
                    backgroundView.Frame = new RectangleF(backgroundView.Frame.X, backgroundView.Frame.Y - 1, backgroundView.Frame.Width, backgroundView.Frame.Height + 13);
                    backgroundImageView.Frame = new RectangleF(backgroundImageView.Frame.X, backgroundImageView.Frame.Y, backgroundImageView.Frame.Width, backgroundImageView.Frame.Height + 13);
                }
            }
            // A clear button the size of one page is added last, so it lies above the order views
            // and receives their taps. Its frame starts over page 0 and is moved to whichever page
            // is showing.
            pendingOrderButton = new UIButton(new RectangleF(0, 0, pendingOrdersScrollView.Frame.Width, pendingOrdersScrollView.Frame.Height));
            pendingOrderButton.BackgroundColor = UIColor.Clear;
            pendingOrderButton.TouchUpInside += HandlePendingOrderTapped;
            pendingOrderButton.SetAccessibilityId("pending_order_view");
            pendingOrdersScrollView.AddSubview(pendingOrderButton);
        }
        /// <summary>
        /// Rounds the scroll offset to the nearest page index, then moves the tap button over that
        /// page. With a 300-point width and an offset of 450, the result is floor((450 - 150) /
        /// 300) + 1 = 2. An offset of 0 gives floor(-0.5) + 1 = 0.
        /// </summary>
        private void HandleDraggingStarted(object sender, EventArgs e)
        {
            float pageWidth = pendingOrdersScrollView.Frame.Size.Width;
            double page = Math.Floor(((pendingOrdersScrollView.ContentOffset.X - pageWidth / 2) / pageWidth)) + 1;
            // With a single order there is no page control. Scrolling then leaves the tap button
            // where PopulateScrollView placed it.
            if (pageControl == null)
                return;
            pageControl.CurrentPage = (int)page;
            RectangleF frame = new RectangleF();
            frame.X = pendingOrdersScrollView.Frame.Size.Width * pageControl.CurrentPage;
            frame.Y = 0;
            frame.Size = pendingOrdersScrollView.Frame.Size;
            pendingOrderButton.Frame = frame;
        }
        /// <summary>
        /// Handles taps on the page indicator dots. It scrolls the matching page into view with
        /// animation and moves the tap button to cover it, mirroring what HandleDraggingStarted
        /// does for swipes.
        /// </summary>
        void PageValueChanged(object sender, EventArgs e)
        {
            RectangleF frame = new RectangleF();
            frame.X = pendingOrdersScrollView.Frame.Size.Width * pageControl.CurrentPage;
            frame.Y = 0;
            frame.Size = pendingOrdersScrollView.Frame.Size;
            pendingOrdersScrollView.ScrollRectToVisible(frame, true);
            pendingOrderButton.Frame = frame;
        }
        /// <summary>
        /// Maps the visible page to an order index: page 0 gives order 0, page 1 gives order 1, and
        /// anything else gives order 2. When only one order exists, the count check short-circuits,
        /// so the null pageControl is never read. A progress indicator is shown afterwards;
        /// HandleAmendOrderUpdateError is where the shown code hides it again.
        /// </summary>
        void HandlePendingOrderTapped(object sender, EventArgs e)
        {
            if (pendingOrders.Count == 1 || pageControl.CurrentPage == 0)
            {
                this.groceryController.AmendOrder(pendingOrders[0].OrderNumber);
            }
            else if (pageControl.CurrentPage == 1)
            {
                this.groceryController.AmendOrder(pendingOrders[1].OrderNumber);
            }
            else
            {
                this.groceryController.AmendOrder(pendingOrders[2].OrderNumber);
            }
            AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
        }
        #endregion

        #region Event Handling

        /// <summary>
        /// Attaches or removes both amend-order handlers together. The flag check makes repeated
        /// calls with the same value do nothing, so a handler is never subscribed twice.
        /// </summary>
        private void AmendOrderEventHandlers(bool addEventHandlers)
        {
            if (this.amendOrderEventHandlers != addEventHandlers)
            {
                if (addEventHandlers)
                {
                    groceryController.AmendOrderUpdateError += HandleAmendOrderUpdateError;
                    groceryController.AmendOrderModeUpdated += HandleAmendOrderModeUpdated;
                }
                else
                {
                    groceryController.AmendOrderUpdateError -= HandleAmendOrderUpdateError;
                    groceryController.AmendOrderModeUpdated -= HandleAmendOrderModeUpdated;
                }
                this.amendOrderEventHandlers = addEventHandlers;
            }
        }

        /// <summary>
        /// Works the same way as AmendOrderEventHandlers, but for BasketItemsUpdated. The basket
        /// controller is resolved on each call.
        /// </summary>
        private void AddBasketEventHandler(bool add)
        {
            if (basketEventsSubscribed != add)
            {
                if (add)
                {
                    GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
                }
                else
                {
                    GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
                }
                basketEventsSubscribed = add;
            }
        }

        /// <summary>
        /// Runs on the first basket update after amend mode is entered. It adds the product through
        /// the same path as the new-basket button, then unsubscribes so later basket updates do not
        /// add it again.
        /// </summary>
        private void HandleBasketItemsUpdated(ActionResponse response)
        {
            HandleAddToNewBasketTouchUpInside(null, null);
            this.AddBasketEventHandler(false);
        }

        /// <summary>
        /// Always hides the progress indicator first, then chooses a response by status code. Codes
        /// 2250, 2255 and 2260 show an OK/retry alert whose result goes to
        /// HandleAlertPendingOrderButton. Code 2130 marks the amend order as changed without an
        /// alert. All other codes show a plain OK alert.
        /// </summary>
        private void HandleAmendOrderUpdateError(ActionResponse response)
        {
            AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
            switch (response.ResponseVO.StatusCode)
            {
                // 2250 - Order is already scanned.  Please proceed to check out.
                // 2255 - Cannot amend or cancel as order is currently being picked.
                // 2260 - Cannot amend an order that has been shipped.
                // 2360 - Basket is locked and attempt to do an action that updates the basket has been denied
                case 2250:
                case 2255:
                case 2260:
                    AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.AmendOrder, ApplicationContext.Myorders, HandleAlertPendingOrderButton);
                    break;
                case 2360:
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.AmendOrder, ApplicationContext.Myorders, null);
                    break;
                // 2130 - Cannot remove relationship as there is already one existing
                case 2130:
                    this.groceryController.SetAmendOrderChanged();
                    break;
                default:
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.AmendOrder, ApplicationContext.Myorders, null);
                    break;
            }
        }

        /// <summary>
        /// The final step of a successful amend. It stops listening for amend events, resets the
        /// container to the basket, and then starts listening for basket updates. This order means
        /// the basket update that follows triggers the product add.
        /// </summary>
        private void HandleAmendOrderModeUpdated()
        {
            this.AmendOrderEventHandlers(false);
            AppDelegate.Instance().GroceryContainerViewController.ResetToBasket(true);
            this.AddBasketEventHandler(true);
        }

        /// <summary>
        /// Button index 1 repeats the pending-order tap, which re-reads the current page and calls
        /// AmendOrder again. Every other index only dismisses the alert.
        /// </summary>
        private void HandleAlertPendingOrderButton(object sender, UIButtonEventArgs e)
        {
            switch (e.ButtonIndex)
            {
                // Cancel Button for 2250 - 1
                // Cancel Button for 2255 - 0
                // Cancel Button for 2260 - 0
                case 1:
                    this.HandlePendingOrderTapped(null, null);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Dispose Method

        /// <summary>
        /// Clears the references and detaches from both controllers' events before the base
        /// disposal. This ensures the controllers' event lists no longer point at this instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.listPendingOrdersProvider = null;
                if (addToNewBasketButton != null)
                {
                    this.addToNewBasketButton = null;
                }
                if (pendingOrderButton != null)
                {
                    this.pendingOrderButton = null;
                }
                if (pageControl != null)
                {
                    this.pageControl = null;
                }
                this.AddBasketEventHandler(false);
                this.AmendOrderEventHandlers(false);
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// A touch whose view is the root view itself, rather than the panel or its subviews,
        /// closes the pop-up. This gives a tap-outside-to-dismiss behaviour.
        /// </summary>
        public override void TouchesBegan(NSSet touches, UIEvent evt)
        {
            base.TouchesBegan(touches, evt);
            UITouch touch = touches.AnyObject as UITouch;
            if (touch.View == this.View)
            {
                CloseOrderSwitcherPopUp(null, null);
            }
        }

        #region Outlets

        [Outlet]
        private UILabel addToExistingLabel { get; set; }

        [Outlet]
        private UIImageView backgroundImageView { get; set; }

        [Outlet]
        private UIView backgroundView { get; set; }

        [Outlet]
        private UIButton crossButton { get; set; }

        [Outlet]
        private UIImageView leftGreyLine { get; set; }

        [Outlet]
        private UILabel orLabel { get; set; }

        [Outlet]
        private UIScrollView pendingOrdersScrollView { get; set; }

        [Outlet]
        private UIImageView rightGreyLine { get; set; }

        [Outlet]
        private UILabel whichBasketToLabel { get; set; }

        /// <summary>
        /// Disposes each designer outlet that is still set, then nulls it so a second call skips
        /// it.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (addToExistingLabel != null)
            {
                addToExistingLabel.Dispose();
                addToExistingLabel = null;
            }
            if (backgroundImageView != null)
            {
                backgroundImageView.Dispose();
                backgroundImageView = null;
            }
            if (crossButton != null)
            {
                crossButton.Dispose();
                crossButton = null;
            }
            if (leftGreyLine != null)
            {
                leftGreyLine.Dispose();
                leftGreyLine = null;
            }
            if (orLabel != null)
            {
                orLabel.Dispose();
                orLabel = null;
            }
            if (pendingOrdersScrollView != null)
            {
                pendingOrdersScrollView.Dispose();
                pendingOrdersScrollView = null;
            }
            if (rightGreyLine != null)
            {
                rightGreyLine.Dispose();
                rightGreyLine = null;
            }
            if (whichBasketToLabel != null)
            {
                whichBasketToLabel.Dispose();
                whichBasketToLabel = null;
            }
            if (backgroundView != null)
            {
                backgroundView.Dispose();
                backgroundView = null;
            }
        }

        #endregion
    }
}
