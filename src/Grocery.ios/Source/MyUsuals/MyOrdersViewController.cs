/*
 * Shows the signed-in user's pending and previous orders, and lets them open a previous order,
 * cancel a pending one or amend one. Each appearance asks the dashboard controller for a
 * pending-orders provider, subscribes to its events and starts an update. When that update
 * arrives, the view shows either an empty-state view or a table whose source reads the lists back
 * through the delegate methods here. Cancel and amend errors show retry alerts that replay the
 * request from a stored index path. Boolean flags record which provider subscriptions are live so
 * the add and remove helpers run once, and Dispose detaches them all.
 */
using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;
using Grocery.Common;
using Galtatia.iOS.UI;
using System.Drawing;
using Grocery.Resources;

namespace Grocery.iOS {


    [Register("MyOrdersViewController")]
	public class MyOrdersViewController : GroceryViewController, IMyOrdersTableViewSourceDelegate
	{

        #region Private Variables

        private const string MyordersEmptyImagePath = "Images/PLP/my_orders_empty_icon.png";

        /// <summary>
        /// Replaced on every SendListPendingOrderRequest, so the delegate methods and
        /// PushPreviousOrderPlp always read lists from the most recent provider.
        /// </summary>
        private IListPendingOrdersProvider listPendingOrdersProvider;

        /// <summary>
        /// A new instance is created for every cancel request, including retries.
        /// </summary>
        private CancelOrderProvider cancelOrderProvider;

        /// <summary>
        /// Each of these three flags mirrors whether its handlers are attached, which lets the
        /// toggle helpers ignore repeated calls and lets Dispose detach without removing handlers
        /// that were never added.
        /// </summary>
        private bool amendOrderEventHandlers = false;

        private bool previousOrdersEventHandler = false;

        private bool cancelOrderEventHandlers = false;

        private EmptyStateView emptyStateView;

        /// <summary>
        /// Row of the last cancel request, kept so the retry button of a cancel error alert can
        /// resend it.
        /// </summary>
        private NSIndexPath selectedIndexPath;

        /// <summary>
        /// Row of the last amend request, kept for the retry button of an amend error alert.
        /// </summary>
        private NSIndexPath selectedIndexPathForAmendOrder;

        #endregion


        #region Outlets

        /// <summary>
        /// Set after Scrolled changes ContentOffset itself, so that the scroll callback this
        /// produces is skipped once instead of moving the header twice.
        /// </summary>
        private bool ignoreNext = false;


		[Outlet]
        UIView hideOnScrollView { get; set; }

        [Outlet]	
        UITableView myOrdersTableView { get; set; }

        [Outlet]
        UILabel myOrdersTitle { get; set; }

        #endregion

        #region Constructors
        public MyOrdersViewController() : base("MyOrdersViewController", null, new GroceryNavBar(), true, true, false, false, true)
        {            
		}

        #endregion

        public override void ViewDidLoad() {
            base.ViewDidLoad();


            View.SetAccessibilityId("myorder_home_accessibility_id");

            View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();

            myOrdersTitle.Text = GroceryResources.My_orders;
            myOrdersTitle.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
             myOrdersTitle.Font = UIFontExtensions.GaltatiaBoldFont(19f);
        }

        public override void ViewDidAppear(bool animated) {
            base.ViewDidAppear(animated);
            // The amend error handler is attached on every appearance, but the flag keeps it to a
            // single subscription; only Dispose detaches it.
            AmendOrderEventHandlers(true);

            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName ("My orders");
        }

        public override void ViewWillAppear(bool animated) {
            base.ViewWillAppear(animated);

            // Orders are loaded only for a signed-in user; otherwise the app switches to its main
            // view controller.
            if (groceryController.SignedIn()) {
                                SendListPendingOrderRequest();

            } else if (!groceryController.SignedIn()) {
                AppDelegate.Instance().SelectViewController(AppDelegate.Instance().MainViewController());
            }

        }
        public void SendListPendingOrderRequest()
        {
            listPendingOrdersProvider = GroceryIOC.Resolve<IDashboardController>().GetPendingOrders();

            // Handlers are attached before Update so the updating, updated and error events of
            // this request reach the controller.
            AddPreviousOrdersEventHandlers(true);

            // No second update is started while one is running; the spinner is still shown and the
            // running update's result arrives through the handlers.
            if (listPendingOrdersProvider.State() != Galtatia.Common.Providers.ProviderState.Updating) {
                listPendingOrdersProvider.Update(true);
            }

            ShowProgress(true);

        }

        void AddPreviousOrdersEventHandlers(Boolean addEventHandlers)
        {
            // Calling with the state already recorded does nothing, so handlers are never stacked
            // or removed twice.
            if (previousOrdersEventHandler != addEventHandlers) {
                if (addEventHandlers) {
                    listPendingOrdersProvider.ProviderUpdated += PreviousOrdersUpdated;      
                    listPendingOrdersProvider.ProviderUpdating += PreviousOrdersUpdating;
                    listPendingOrdersProvider.ProviderUpdateError += PreviousOrdersUpdateError;
                } else {
                    listPendingOrdersProvider.ProviderUpdated -= PreviousOrdersUpdated;      
                    listPendingOrdersProvider.ProviderUpdating -= PreviousOrdersUpdating;
                    listPendingOrdersProvider.ProviderUpdateError -= PreviousOrdersUpdateError;
                }

                previousOrdersEventHandler = addEventHandlers;
            }
        }

        private void PreviousOrdersUpdateError(CCube.Core.ActionVOs.ActionResponse response)
        {
            ShowProgress(false);
            // Gateway timeout, internal server error and order-service-unavailable get an OK/retry
            // alert that can resend the request; session validation and every other code get a
            // plain OK alert.
            switch (response.ResponseVO.StatusCode) {
                case (int)APIError.ErrorCodeGatewayTimeout:
                case (int)APIError.ErrorCodeInternalServerError:
                case (int)APIError.ErrorCodeOrderServiceUnavailable:
                    AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ListPendingOrders, ApplicationContext.Myorders, HandleAlertForPendingOrder);
                    break;
                case (int)APIError.SessionValidationResponseResCode:
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListPendingOrders, ApplicationContext.Myorders);
                    break;
                default:
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListPendingOrders, ApplicationContext.Myorders);
                    break;
            }
        }


        private void PreviousOrdersUpdated(CCube.Core.ActionVOs.ActionResponse response)
        {
            ShowProgress(false);

            List<PreviousOrderEntity> previousOrdersResult = listPendingOrdersProvider.PreviousOrders() as List<PreviousOrderEntity>;
            List<PendingOrderEntity> pendingOrderResult = listPendingOrdersProvider.PendingOrders() as List<PendingOrderEntity>;

            // The empty state is shown only when both lists are empty; for example 0 pending and 2
            // previous orders still shows the table.
            if (pendingOrderResult.Count == 0 && previousOrdersResult.Count == 0) { 
                // A 320-wide, 170-tall box centred vertically; for a view 568 high its top is 568
                // / 2 - 85 = 199.
                RectangleF emptyStateViewFrame = new RectangleF(0, View.Frame.Height / 2 - 85, 320, 170);
                // Any earlier empty-state view is removed first so repeated refreshes do not stack
                // copies.
                if (emptyStateView != null) { emptyStateView.RemoveFromSuperview(); }
                emptyStateView = UIViewExtensions.LoadViewFromNib("EmptyStateView", View) as EmptyStateView;
                emptyStateView.Initialise(UIImage.FromBundle(MyordersEmptyImagePath), GroceryResources.Avocado_MyOrders_Empty_Message, null, true, emptyStateViewFrame);

                View.AddSubview(emptyStateView);
                myOrdersTableView.Hidden = true;
            } else {
                if (emptyStateView != null) {
                    emptyStateView.RemoveFromSuperview();
                }

                myOrdersTableView.Hidden = false;

                // A new source is built on each refresh; it gets its data back from this
                // controller through GetPreviousOrders and GetPendingOrders.
                myOrdersTableView.Source = new MyOrdersTableViewSource(this);
                myOrdersTableView.ReloadData();
            }
        }

        private void PreviousOrdersUpdating()
        {
            ShowProgress(true);
        }

        #region IMyOrdersTableViewSourceDelegate Methods

        public List<PreviousOrderEntity> GetPreviousOrders()
        {
            return listPendingOrdersProvider.PreviousOrders() as List<PreviousOrderEntity>;
        }

        public List<PendingOrderEntity> GetPendingOrders()
        {
            return listPendingOrdersProvider.PendingOrders() as List<PendingOrderEntity>;
        }

        /// <summary>
        /// The index selects from the provider's previous-orders list; that order's number,
        /// reference number and date go to the pushed detail controller.
        /// </summary>
        public void PushPreviousOrderPlp(int index)
        {
            List<PreviousOrderEntity> previousOrders = listPendingOrdersProvider.PreviousOrders() as List<PreviousOrderEntity>;

            PreviousOrderViewController viewController = new PreviousOrderViewController(new PreviousOrderProvider(previousOrders[index].OrderNumber, previousOrders[index].OrderRefNumber),
                                                                                    previousOrders[index].OrderDate,
                                                                                    previousOrders[index].OrderNumber,
                                                                                    previousOrders[index].OrderRefNumber, true);

            NavigationController.PushViewController(viewController, true);
        }

        /// <summary>
        /// The row of the index path selects the pending order; the index path is stored first so a
        /// retry can repeat this call.
        /// </summary>
        public void CancelOrder(NSIndexPath indexPath)
        {
            List<PendingOrderEntity> pendingOrders = listPendingOrdersProvider.PendingOrders() as List<PendingOrderEntity>;

            selectedIndexPath = indexPath;

            cancelOrderProvider = new CancelOrderProvider(pendingOrders[indexPath.Row].OrderNumber);

            // Handlers go on before Update is called so this request's events are received.
            CancelOrderEventHandlers(true);
            cancelOrderProvider.Update(true);
        }

        void CancelOrderEventHandlers(Boolean state)
        {
            // Acts on whatever cancelOrderProvider currently holds, so handlers must be detached
            // before CancelOrder replaces that field; the success and error handlers below detach
            // before anything can start a new cancel.
            if (cancelOrderEventHandlers != state) {
                if (state) {
                    cancelOrderProvider.ProviderUpdated += HandleProviderUpdated;
                    cancelOrderProvider.ProviderUpdating += HandleProviderUpdating;
                    cancelOrderProvider.ProviderUpdateError += HandleProviderUpdateError;
                } else {
                    cancelOrderProvider.ProviderUpdated -= HandleProviderUpdated;
                    cancelOrderProvider.ProviderUpdating -= HandleProviderUpdating;
                    cancelOrderProvider.ProviderUpdateError -= HandleProviderUpdateError;
                }


                cancelOrderEventHandlers = state;
            }
        }

        private void HandleProviderUpdateError(CCube.Core.ActionVOs.ActionResponse response)
        {
            ShowProgress(false);
            // Detached before the alert so a retry can attach to the new provider that CancelOrder
            // creates.
            CancelOrderEventHandlers(false);

            // The three service-availability codes offer a retry; the listed order and session
            // codes, like any other code, get a plain OK alert.
            switch (response.ResponseVO.StatusCode) {
                case (int)APIError.ErrorCodeGatewayTimeout:
                case (int)APIError.ErrorCodeInternalServerError:
                case (int)APIError.ErrorCodeOrderServiceUnavailable:
                    AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.CancelOrder, ApplicationContext.Myorders, HandleAlertForCancelOrder);
                    break;
                case (int)APIError.ErrorCodeCouldNotHandleMangoSOAPFaultMessage:
                case (int)APIError.ErrorCodeServiceExecutionFault:
                case (int)APIError.SessionValidationResponseResCode:
                case (int)APIError.ErrorCodeOrderCannotBeCancelled:
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.CancelOrder, ApplicationContext.Myorders);
                    break;
                default:
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.CancelOrder, ApplicationContext.Myorders);
                    break;
            }
        }

        void HandleAlertForPendingOrder(object sender, UIButtonEventArgs e)
        {
            // Button index 1 is the retry button; other buttons only close the alert.
            if (e.ButtonIndex == 1)
            {
                SendListPendingOrderRequest();
            }
        }

        void HandleAlertForCancelOrder(object sender, UIButtonEventArgs e)
        {
            if (e.ButtonIndex == 1) {
                // The stored row is looked up again in the current pending-orders list.
                CancelOrder(selectedIndexPath);   
            } 
        }

        private void HandleProviderUpdating()
        {
            ShowProgress(true);
        }


        /// <summary>
        /// After a successful cancel the order number goes to analytics, the handlers are removed
        /// and the order lists are requested again so the table shows the change.
        /// </summary>
        private void HandleProviderUpdated(CCube.Core.ActionVOs.ActionResponse response)
        {
            ShowProgress(false);
            GroceryIOC.Resolve<IAnalyticsController>().TrackCancelOrder(cancelOrderProvider.OrderNo);
            CancelOrderEventHandlers(false);
            SendListPendingOrderRequest();
        }

        /// <summary>
        /// Success is not handled here; only AmendOrderUpdateError is subscribed. Progress is shown
        /// through the app delegate, and the error handler hides it there.
        /// </summary>
        public void AmendOrder(NSIndexPath index)
        {
            selectedIndexPathForAmendOrder = index;
            List<PendingOrderEntity> pendingOrders = listPendingOrdersProvider.PendingOrders() as List<PendingOrderEntity>;
            GroceryIOC.Resolve<IAnalyticsController>().SetAmendOpertionTypeAndOrderNumber(AmendOpertionType.AmendMakeChange, pendingOrders[index.Row].OrderNumber);
            groceryController.AmendOrder(pendingOrders[index.Row].OrderNumber);
            AppDelegate.Instance().ShowProgress(true);
        }

        private void AmendOrderEventHandlers(Boolean addEventHandlers)
        {
            if (amendOrderEventHandlers != addEventHandlers) {
                if (addEventHandlers) {
                    groceryController.AmendOrderUpdateError += HandleAmendOrderUpdateError;
                } else {
                    groceryController.AmendOrderUpdateError -= HandleAmendOrderUpdateError;
                }

                amendOrderEventHandlers = addEventHandlers;
            }
        }

        private void HandleAmendOrderUpdateError(CCube.Core.ActionVOs.ActionResponse response)
        {
            AppDelegate.Instance().ShowProgress(false);
            // A change by a different user shows no alert here and is passed to the grocery
            // controller; expired amends and other codes get an OK alert; the three availability
            // codes offer a retry.
            switch (response.ResponseVO.StatusCode) {
                case (int)APIError.ErrorCodeGatewayTimeout:
                case (int)APIError.ErrorCodeInternalServerError:
                case (int)APIError.ErrorCodeOrderServiceUnavailable:
                    AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.AmendOrder, ApplicationContext.Myorders, HandleAlertButtonForAmendOrder);
                    break;
                case (int)APIError.ErrorCodeAmendExpired:
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.AmendOrder, ApplicationContext.Myorders);
                    break;
                case (int)APIError.ErrorCodeAmendChangedByDifferentUser:
                    groceryController.SetAmendOrderChanged();
                    break;
                default:
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.AmendOrder, ApplicationContext.Myorders);
                    break;
            }
        }

        void HandleAlertButtonForAmendOrder(object sender, UIButtonEventArgs e)
        {
            if (e.ButtonIndex == 1)
            {
                // Retries with the stored row against the current pending-orders list.
                AmendOrder(selectedIndexPathForAmendOrder);
            }
        }

        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                // Subscriptions are removed before the outlets and provider reference are
                // released.
                AddPreviousOrdersEventHandlers(false);
                AmendOrderEventHandlers(false);
                CancelOrderEventHandlers(false);

                // Dispose this classes markup and then null out the views to release memory
                myOrdersTableView.Source = null;

                ReleaseDesignerOutlets();


                listPendingOrdersProvider = null;


            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// Slides hideOnScrollView up or down with the table's scroll, keeping the table's top
        /// against the header's bottom. Nothing moves unless the content is at least as tall as the
        /// table plus the header, and y is the scroll delta.
        /// </summary>
        public void Scrolled(float lastOffset, float newOffset) {
            UIView move = hideOnScrollView;
            if (ignoreNext) {
                ignoreNext = false;
            } else if(move != null) {

                // calc the distance moved from the last calculated offset distance.....
                if (myOrdersTableView.ContentSize.Height >= myOrdersTableView.Frame.Height + move.Frame.Height) {
                    float y = newOffset - lastOffset;

                    // Scrolling down moves the header up by y, clamped at minus its height. For
                    // example, with a 50-high header at 0 and an offset change from 100 to 120, y
                    // = 20: the header moves to -20 and the table's top to 30, and its bottom
                    // stays put.
                    if (lastOffset < newOffset) {
                        if (move.Frame.Top > -move.Frame.Height) {
                            // Only while the content is past its top, so a pull-down bounce does
                            // not hide the header.
                            if (myOrdersTableView.ContentOffset.Y > 0) {
                                RectangleF viewMove = new RectangleF(move.Frame.X, move.Frame.Y - y, move.Frame.Width, move.Frame.Height);

                                if (viewMove.Y < -move.Frame.Height) {
                                    viewMove.Y = -move.Frame.Height;
                                }

                                // The frames change only if clamping left a real move, so
                                // ignoreNext is not set when nothing happened.
                                if (move.Frame.Y != viewMove.Y) {
                                    move.Frame = viewMove;
                                    myOrdersTableView.Frame = new RectangleF(myOrdersTableView.Frame.X, viewMove.Bottom, myOrdersTableView.Frame.Width, myOrdersTableView.Frame.Bottom - viewMove.Bottom);
                                    ignoreNext = true;
                                    // Taking y back off the offset makes up for the table having
                                    // grown upward, so the content does not jump; the callback
                                    // this causes is skipped through ignoreNext.
                                    myOrdersTableView.ContentOffset = new PointF(myOrdersTableView.ContentOffset.X, myOrdersTableView.ContentOffset.Y - y);
                                }
                            }
                        }
                    } else if (lastOffset > newOffset) {
                        // Scrolling up moves the header down by -y, clamped at 0, and only while
                        // the offset is above the bottom limit so a bounce at the end does not
                        // reveal it.
                        if (move.Frame.Top < 0) {
                            if (myOrdersTableView.ContentOffset.Y < myOrdersTableView.ContentSize.Height - myOrdersTableView.Frame.Height) {
                                RectangleF viewMove = new RectangleF(move.Frame.X, move.Frame.Y - y, move.Frame.Width, move.Frame.Height);

                                if (viewMove.Y > 0) {
                                    viewMove.Y = 0;
                                }

                                if (move.Frame.Y != viewMove.Y) {
                                    move.Frame = viewMove;
                                    myOrdersTableView.Frame = new RectangleF(myOrdersTableView.Frame.X, viewMove.Bottom, myOrdersTableView.Frame.Width, myOrdersTableView.Frame.Bottom - viewMove.Bottom);
                                    ignoreNext = true;
                                    myOrdersTableView.ContentOffset = new PointF(myOrdersTableView.ContentOffset.X, myOrdersTableView.ContentOffset.Y - y);
                                }
                            }
                        }		
                    }
                }
            }
        }

        /// <summary>
        /// Disposes each outlet that is still set and nulls it; Dispose calls this after clearing
        /// the table source.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (myOrdersTableView != null) {
                myOrdersTableView.Dispose();
                myOrdersTableView = null;
            }

            if (myOrdersTitle != null) {
                myOrdersTitle.Dispose();
                myOrdersTitle = null;
            }

            if (hideOnScrollView != null) {
                hideOnScrollView.Dispose();
                hideOnScrollView = null;
            }
        }
    }
}
