/*
 * Base controller for dashboard screens. It resolves a dashboard controller and a buy-list
 * controller when constructed, subscribes to the dashboard's updating, updated and error events
 * and the scroll view's Scrolled event when the view loads, and passes those events to a context
 * card child controller and to abstract hooks that subclasses implement. Each time the view is
 * about to appear it refreshes dashboard and application state, optionally rechecks buy-list
 * expiry, and rechecks the signed-in order. Two flags stop handlers from being attached twice, and
 * Dispose detaches them. Amend-order errors are turned into alerts according to their status code,
 * and a retry runs AmendOrder again.
 */
using System;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using Grocery.Common;
using CCube.Core.Common;
using TinyIoC;
using CCube.Core.ActionVOs;
using Galtatia.iOS.UI;


namespace Grocery.iOS
{
    public abstract class DashBoardBaseContainerViewController : GroceryViewController, IDashboardDelegate 
    {
        /// <summary>
        /// Set in the constructor and cleared in Dispose; every dashboard handler and AmendOrder
        /// reads through this field.
        /// </summary>
        private IDashboardController dashboardController;
        /// <summary>
        /// Records whether the four dashboard subscriptions are attached, so AddEventHandlers never
        /// attaches or detaches them twice.
        /// </summary>
        private bool dashboardHandlersAdded = false;
        /// <summary>
        /// Same guard for the two amend-order events; in this class they are only removed, in
        /// Dispose.
        /// </summary>
        private bool amendOrderHandlersAdded = false;
        protected IBuyListController buyListController;
     
        public DashBoardBaseContainerViewController(string nibName, NSBundle bundle,IGroceryNavBarView groceryNavBarView, bool showSearch, bool showBasket, bool showTitleLogo, bool showTitle, bool showShopButton) : base(nibName, null, groceryNavBarView, showSearch, showBasket, showTitleLogo, showTitle, showShopButton)
        {
			// Starts false, so ViewWillAppear skips CheckSignedInDashboardOrder, and
			// HandleDashboardUpdated treats the first state other than signed out as a change
			// until this becomes true.
			ShowingSignedIn = false;	
			dashboardController = GroceryIOC.Resolve<IDashboardController>();
            // Resolved by named registration from the TinyIoC container directly rather than
            // through GroceryIOC.
            buyListController = TinyIoCContainer.Current.Resolve<IBuyListController>("G00004704");
        }

		protected IDashboardController DashboardController
		{
			get { return dashboardController; }
		}
        #region Abstract methods

        protected abstract string AnalyticsPageName();

        protected abstract void CheckSignedInDashboardOrder();

        protected abstract void UpdateSignedInState(bool showSignedIn);

        protected abstract UIScrollView DashBoardScrollView();

        /// <summary>
        /// Attached to and detached from the scroll view's Scrolled event by AddEventHandlers.
        /// </summary>
        protected abstract void HandleDashBoardScrolled(object sender, EventArgs e);

        public abstract void ExectuteDashboardAction(DashboardAction action);

        #endregion

        #region properties
		protected bool ShowingSignedIn { get; set; }

		protected DashboardContextCardViewController ContextViewController { get; set; }
		#endregion

		#region UIViewControler methods
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            this.View.BackgroundColor = UIColor.GaltatiaGreyBackground();
			// Calls DashBoardScrollView(), so a subclass must return its loaded scroll view by
			// this point.
			AddEventHandlers(true);
            // Builds the first layout from the current sign-in state, before any dashboard update
            // arrives.
            UpdateSignedInState(groceryController.SignedIn());
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

			// Tracked on every appearance, not only the first.
			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName(AnalyticsPageName(), false);
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
            
			// Any events this refresh raises reach the handlers attached in ViewDidLoad.
			dashboardController.RefreshDashboardState();
			groceryController.UpdateApplicationState();
            if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.EnableSeasonalBuyList))
            {
                buyListController.CheckBuyListDataExpired(true);
            }
			if (ShowingSignedIn) 
			{
				CheckSignedInDashboardOrder ();
			}
        }

	    #endregion

        #region Event Handlers

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
				// Detach before dropping the controller; otherwise its events keep references to
				// this instance.
				AddEventHandlers(false);
                AddAmendOrderEventHandlers(false);
                DestroyContextViewController();
                // Cleared only after the handlers are removed, because AddEventHandlers(false)
                // dereferences it.
                dashboardController = null;
            }
            base.Dispose(disposing);           
        }

        /// <summary>
        /// A network change also triggers the buy-list expiry check when seasonal buy lists are
        /// enabled.
        /// </summary>
        protected override void HandleNetworkAvailabilityUpdated(bool available)
        {
            base.HandleNetworkAvailabilityUpdated(available);

            if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.EnableSeasonalBuyList))
            {
                buyListController.CheckBuyListDataExpired(true);
            }
        }

        #region Dashboard Event Handlers
        /// <summary>
        /// Comparing with the flag makes repeated calls no-ops: calling with true twice attaches
        /// each handler once. The scroll view is fetched again on removal, so it must be the same
        /// instance for the removal to match.
        /// </summary>
        protected void AddEventHandlers(bool addHandlers)
        {
            if(this.dashboardHandlersAdded != addHandlers)
            {
                if (addHandlers)
                {
                    DashBoardScrollView().Scrolled += this.HandleDashBoardScrolled;
                    dashboardController.DashboardUpdating += this.HandleDashboardUpdating;
                    dashboardController.DashboardUpdated += this.HandleDashboardUpdated;
                    dashboardController.DashboardUpdateError += this.HandleDashboardUpdateError;
                }
                else
                {
                    DashBoardScrollView().Scrolled -= this.HandleDashBoardScrolled;
                    dashboardController.DashboardUpdating -= this.HandleDashboardUpdating;
                    dashboardController.DashboardUpdated -= this.HandleDashboardUpdated;
                    dashboardController.DashboardUpdateError -= this.HandleDashboardUpdateError;
                }
	        this.dashboardHandlersAdded = addHandlers;
            }
        }
        #endregion

        #region Amend Order Event Handlers

        /// <summary>
        /// Same idempotent pattern as AddEventHandlers, for the grocery controller's amend-order
        /// events.
        /// </summary>
        protected void AddAmendOrderEventHandlers(bool addEventHandlers)
        {
            if(this.amendOrderHandlersAdded != addEventHandlers)
            {
                if(addEventHandlers)
                {
                    groceryController.AmendOrderModeUpdated += this.HandleAmendOrderUpdated;
                    groceryController.AmendOrderUpdateError += this.HandleAmendOrderUpdateError;
                }
                else
                {
                    groceryController.AmendOrderModeUpdated -= this.HandleAmendOrderUpdated;
                    groceryController.AmendOrderUpdateError -= this.HandleAmendOrderUpdateError;
                }
                this.amendOrderHandlersAdded = addEventHandlers;
            }
        }                

        /// <summary>
        /// Only shows the loading state on the context card, and does nothing while no card exists.
        /// </summary>
        private void HandleDashboardUpdating()
        {
			if(ContextViewController != null) 
			{
				ContextViewController.ShowLoading(true);
			}
        }

        /// <summary>
        /// For signed out, switches the layout only if it currently shows signed in. For any other
        /// state, switches to signed in if needed; if already signed in with a card, it updates the
        /// card and rechecks the order.
        /// </summary>
        private void HandleDashboardUpdated()
        {
			switch(dashboardController.DashboardContextState()) 
			{
				case ContextState.SignedOut:
				{
					if(ShowingSignedIn) 
					{
						UpdateSignedInState(false);
					}
					break;
				}
				default:
				{
			   		if(!ShowingSignedIn)
			   		{
			   			UpdateSignedInState(true);
			   		}
					else if(ContextViewController != null) 
					{
						ContextViewController.UpdateState(dashboardController.DashboardContextState());   			
						CheckSignedInDashboardOrder();
					}
					break;
				}
			}
        }

        /// <summary>
        /// Shows the error on the card, then calls UpdateContainerSubViewFrames so subclasses can
        /// lay out again; nothing happens without a card.
        /// </summary>
        private void HandleDashboardUpdateError()
        {
			if(ContextViewController != null) 
			{
				ContextViewController.ShowError(true);
				UpdateContainerSubViewFrames();
			}
        }

        protected virtual void HandleAmendOrderUpdated()
        {

        }

        /// <summary>
        /// Hides the progress indicator that AmendOrder shows, then chooses the alert from the
        /// response's status code.
        /// </summary>
        protected virtual void HandleAmendOrderUpdateError(ActionResponse response)
        {
            AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
            GaltatiaStatus status = (GaltatiaStatus)response.ResponseVO.StatusCode;
            switch (status)
            {
                case GaltatiaStatus.Amend_WithinLastDayOfSlot:
                case GaltatiaStatus.Amend_OrderMarketClosed:
                case GaltatiaStatus.Amend_OrderCutOffPeriodExpired:
                        // These three statuses get an OK/Retry alert whose button handler can run
                        // AmendOrder again.
                        AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.AmendOrder, ApplicationContext.Myorders, this.HandleAlertButtonForAmendOrder);
                        break;

                case GaltatiaStatus.Amend_UserOrdersOlderThanFiveDays:
                        AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.AmendOrder, ApplicationContext.Myorders, this.HandleOkButtonPressedOfAlertForAmendOrder);
                        break;

                case GaltatiaStatus.Amend_NotEligibleToAmendCarrierBag:
                         // This status shows no alert and only marks the amend order as changed.
                         groceryController.SetAmendOrderChanged();
                         break;

                default:
                        AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.AmendOrder, ApplicationContext.Myorders, null);
                        break;
            }
        }

        protected virtual void HandleAlertButtonForAmendOrder(Object sender, UIButtonEventArgs e)
        {
            // Button index 1 runs AmendOrder again; any other index does nothing.
            switch (e.ButtonIndex)
            {
                case 1:
                        AmendOrder();
                        break;
            }
        }

        protected virtual void HandleOkButtonPressedOfAlertForAmendOrder(Object sender, UIButtonEventArgs e)
        {

        }
        #endregion

        #endregion
        
        /// <summary>
        /// Follows the UIKit order for removing a child controller: notify, remove the view, detach
        /// from the parent, then dispose. Nulling the property makes repeated calls and the
        /// handlers' null checks treat the card as gone.
        /// </summary>
        protected void DestroyContextViewController()
        {
            if(ContextViewController !=  null)
            {
                ContextViewController.WillMoveToParentViewController(null);
                ContextViewController.View.RemoveFromSuperview();
                ContextViewController.RemoveFromParentViewController();
                ContextViewController.Dispose();
                ContextViewController = null;
            }
        }

        /// <summary>
        /// With no pending order nothing happens and no progress is shown. Otherwise it starts the
        /// amend, records analytics with AmendOperationNone, and shows progress until a response
        /// handler hides it.
        /// </summary>
        protected void AmendOrder()
        {
                if(dashboardController.PendingOrder()!=null)
                {
                       groceryController.AmendOrder(dashboardController.PendingOrder().OrderNumber);
                      GroceryIOC.Resolve<IAnalyticsController>().SetAmendOpertionTypeAndOrderNumber(AmendOpertionType.AmendOperationNone, dashboardController.PendingOrder().OrderNumber);
					  AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
                }
        }

        /// <summary>
        /// Empty hook that HandleDashboardUpdateError calls after showing the error.
        /// </summary>
        protected virtual void UpdateContainerSubViewFrames ()
        {
        }

    }
}
