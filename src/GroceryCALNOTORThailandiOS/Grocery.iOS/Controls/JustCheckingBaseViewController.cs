/*
 * Base screen for the "just checking" step before checkout: it builds a table view and lists
 * missed promotions, unavailable items and basket items through the table-source interface it
 * implements. Subclasses supply every concrete view through the abstract hooks. Basket and
 * checkout events are subscribed only while the screen is visible. Surcharge updates stay
 * subscribed from load until dispose. A just-checking request result comes back through
 * HandleJustCheckingUpdates. A ready-for-checkout result comes back through
 * HandleReadyForCheckoutUpdated, which can lead on to checkout. Both requests are asynchronous, so
 * each handler clears the progress indicator the request turned on.
 */
using System;
using System.Linq;
using Grocery.Common;
using Grocery.Resources;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using CCube.Grocery.Entity.Tactical;
using CCube.Core.ActionVOs;
using BugSense;
using CCube.IOS.Core;
using ViewController = MonoTouch.UIKit.UIViewController;
using Galtatia.iOS.UI;
using System.Drawing;
using TinyIoC;


namespace Grocery.iOS
{
    public abstract class JustCheckingBaseViewController : GroceryViewController, IJustCheckingTableViewSourceInterface
    {

        protected ICheckoutController checkoutController;
        protected UITableView justCheckingTableView;
        /// <summary>
        /// Decides whether ViewWillAppear re-sends the just-checking request. It starts false and
        /// the first appearance only sets it true. A later appearance sends a request. An OK result
        /// or a move to checkout sets it back to false, so the next appearance skips the request.
        /// </summary>
        protected bool isJustCheckingUpdated = false;
        /// <summary>
        /// Error alerts for a failed just-checking request are shown only while this is true; this
        /// class only reads it.
        /// </summary>
        protected bool isJustChecking = true;
        protected UIImageView inLineMessageBGView;
        /// <summary>
        /// Stops the surcharge handler from being added twice or removed when it was never added.
        /// </summary>
        bool SurchargeManagerEventHandlerRegistered;
        protected ISurchargeController surchargeController;
        protected ISlotController slotController;

        /// <summary>
        /// Returned unchanged by ShouldShowSurcharge; this class never assigns it.
        /// </summary>
        public bool shouldShowSurchargeHeader;
        public String surchargeHeaderText;

        /// <summary>
        /// Compared with the requested state in AddEventHandlers, so repeated calls with the same
        /// value add or remove nothing.
        /// </summary>
        bool isEventHandlersRegistered = false;



        #region Constructors

        /// <summary>
        /// Constructor 
        /// </summary>
        public JustCheckingBaseViewController() : base (null, null, false, false, false, false, false)
        {
            // Resolved once here and held for the controller's life; Dispose drops the checkout
            // and surcharge references.
            checkoutController = GroceryIOC.Resolve<ICheckoutController> ();
            surchargeController = GroceryIOC.Resolve<ISurchargeController> ();
            slotController = GroceryIOC.Resolve<ISlotController> ();
        }

        #endregion

        #region View life-cycle

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
        
            // Created before the subclass setup hooks run, so they and every handler that reloads
            // the table find it non-null.
            justCheckingTableView = new UITableView ();

            SetUpBasketSummaryView ();
            
            CreateBottomBannerView();

           SetUpChosenSlotSummaryView ();
            // Runs after the subclass views are set up, because it shows or removes views those
            // hooks built.
            UpdateDeliverySaverAndSurcharge ();

            View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground ();
            NavigationItem.TitleView = null;
            
            UpdateNavigationBar ();
            
            Title = GroceryResources.Avocado_JustChecking;
            // Registered here rather than on appearance, so surcharge updates still reach the
            // screen while it is hidden; removal happens only in Dispose.
            RegisterSurchargeManagerEventHandler(true);
            AddAccessibilityIDs();
        }

        void AddAccessibilityIDs ()
        {
            View.SetAccessibilityId ("Just_Checkin_home_accessibility_id");
        }

        public override void ViewDidAppear (bool animated)
        {
            base.ViewDidAppear (animated);
            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Just checking", true);
        }

        /// <summary>
        /// Handlers are added before the request is sent, so the JustCheckingUpdated result is not
        /// missed. Trace: first appearance, flag false, so it is set true and no request goes out.
        /// Second appearance, flag true, so a request is sent.
        /// </summary>
        public override void ViewWillAppear (bool animated)
        {
            base.ViewWillAppear (animated);
            AddEventHandlers(true);

            if (isJustCheckingUpdated) {
                SendJustCheckingRequest ();
            } else {
                isJustCheckingUpdated = true;
            }
        }

        /// <summary>
        /// Unsubscribing while hidden keeps basket and checkout events from reloading or alerting
        /// on a screen that is not visible.
        /// </summary>
        public override void ViewWillDisappear (bool animated)
        {
            base.ViewWillDisappear (animated);
            AddEventHandlers(false);
        }

        protected override void Dispose (bool disposing)
        {
            // Handlers are removed before the controller references are nulled, because
            // DeregisterEvents dereferences checkoutController.
            if (disposing) {
                AddEventHandlers(false);
                DestroyBottomBannerView ();
                RegisterSurchargeManagerEventHandler(false);

                checkoutController = null;
                surchargeController = null;
            }
            base.Dispose (disposing);
        }

        #endregion

        #region JustChecking service methods
        
        /// <summary>
        /// Turns the progress indicator on; it is turned off in HandleJustCheckingUpdates when the
        /// checkout controller raises JustCheckingUpdated.
        /// </summary>
        public void SendJustCheckingRequest ()
        {
            ShowProgress (true, false);
            checkoutController.StartJustChecking ();
        }
        
        public void UpdatePromotionMissedItems ()
        {
            SendJustCheckingRequest ();
        }

        /// <summary>
        /// True when at least one of the three sections has content: missed promotions, unavailable
        /// items or a delivery saver section.
        /// </summary>
        public Boolean CheckForJustCheckingDataAvailablity ()
        {
          if(checkoutController.HasMissedPromotionItems() || checkoutController.HasUnavailableItems() || checkoutController.HasDeliverySaverSection()){
           return true;
          }

          return false;
        }

        #endregion
        #region Handlers
        /// <summary>
        /// Reloads the whole table rather than the single row at the index.
        /// </summary>
        public virtual void HandleBasketItemUpdatedWithIndex (int index)
        {
            justCheckingTableView.ReloadData ();
        }

        /// <summary>
        /// Clears the progress indicator first so the alert is not left under a spinner.
        /// </summary>
        public virtual void HandleBasketItemUpdatedError (ActionResponse response)
        {
            ShowProgress (false, false);
            AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ChangeBasket, ApplicationContext.JustChecking, null);
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Like the removed-item handler, it ignores the index and reloads everything, so row
        /// counts stay consistent with the basket.
        /// </summary>
        void HandleBasketItemAddedWithIndex (int index)
        {
            justCheckingTableView.ReloadData ();
        }

        void HandleBasketItemRemovedWithIndex (int index)
        {
            justCheckingTableView.ReloadData ();
        }

        
        /// <summary>
        /// Both the app-wide and the view's progress indicators are cleared, since
        /// SendReadyForCheckoutRequest shows the app-wide one. The states are handled this way. No
        /// slot or an empty basket shows an alert whose OK button pops this screen. OK moves on to
        /// checkout. Error picks the alert by status code. Any other state does nothing.
        /// </summary>
        private void HandleReadyForCheckoutUpdated ()
        {
            AppDelegate.Instance ().ShowProgress (false, String.Empty, String.Empty);
            ShowProgress (false, false);
            
            switch (checkoutController.CurrentReadyForCheckoutState ()) {
            case (ReadyForCheckoutState.NoSlotBooked):
                AppDelegate.Instance ().ShowOkAlert (checkoutController.ReadyForCheckoutResponse (), ApiErrorContext.ReadyForCheckout, ApplicationContext.JustChecking, HandleOkButtonOfReadyForCheckoutFailed);

                break;
            case (ReadyForCheckoutState.BasketEmpty):
                AppDelegate.Instance().ShowOkAlert(checkoutController.ReadyForCheckoutResponse(), ApiErrorContext.ReadyForCheckout, ApplicationContext.JustChecking, HandleOkButtonOfReadyForCheckoutFailed);
                break;
            case (ReadyForCheckoutState.OK):
                SendCheckOut ();
                break;
            
           case (ReadyForCheckoutState.Error):
               // Three status codes get an alert with a retry button that re-sends the
               // ready-for-checkout request; any other code gets a plain OK alert with no
               // callback.
               switch (checkoutController.ReadyForCheckoutResponse().ResponseVO.StatusCode)
               {
                   case 2250:
                   case 2255:
                   case 2260:
                       AppDelegate.Instance().ShowOkRetryAlert(checkoutController.ReadyForCheckoutResponse(), ApiErrorContext.ReadyForCheckout, ApplicationContext.CheckOut, HandleRetryButtonOfReadyForCheckoutFailed);
                       break;
                   default:
                       AppDelegate.Instance().ShowOkAlert(checkoutController.ReadyForCheckoutResponse(), ApiErrorContext.ReadyForCheckout, ApplicationContext.CheckOut,null);
                       break;
               }
                break;

            }
            
        }

        /// <summary>
        /// Issues hides the inline message and reloads the table to show the problem rows. OK
        /// clears the re-request flag, reloads, and adds the inline message. In both cases the
        /// delivery saver and surcharge views are refreshed from the new result.
        /// </summary>
        private void HandleJustCheckingUpdates ()
        {
            ShowProgress (false, false);
            
            switch (checkoutController.CurrentJustCheckingState ()) {
            case JustCheckingState.Issues:
                RemoveInlineMessage();
                justCheckingTableView.ReloadData ();
                UpdateDeliverySaverAndSurcharge ();
                break;
            case JustCheckingState.OK:
                isJustCheckingUpdated = false;
                justCheckingTableView.ReloadData ();
                UpdateDeliverySaverAndSurcharge ();
                AddInlineMessage();
                break;
            case JustCheckingState.Error:
                if(isJustChecking)
                {
                    // Only this status code pops the screen on OK. The three retry codes re-send
                    // the just-checking request when retry is tapped. All other codes show a plain
                    // OK alert.
                    switch (checkoutController.JustCheckingResponse().ResponseVO.StatusCode)
                    {
                        case 2385:
                            AppDelegate.Instance().ShowOkAlert(checkoutController.JustCheckingResponse(), ApiErrorContext.JustChecking, ApplicationContext.JustChecking, HandleOkButtonOfReadyForCheckoutFailed);
                            break;
                        case 2240:
                            AppDelegate.Instance().ShowOkAlert(checkoutController.JustCheckingResponse(), ApiErrorContext.JustChecking, ApplicationContext.JustChecking, null);
                            break;
                        case 2250:
                        case 2255:
                        case 2260:
                            AppDelegate.Instance().ShowOkRetryAlert(checkoutController.JustCheckingResponse(), ApiErrorContext.JustChecking, ApplicationContext.JustChecking, HandleRetryButtonOfJustCheckinFailed);
                            break;
                        default:
                            AppDelegate.Instance().ShowOkAlert(checkoutController.JustCheckingResponse(), ApiErrorContext.JustChecking, ApplicationContext.JustChecking, null);
                            break;
                    }
                }
                break;

            }
        }
        

        #endregion

        #region Events

        /// <summary>
        /// Basket event handlers that subclasses implement; RegisterEvents wires them to the basket
        /// controller.
        /// </summary>
        public abstract void HandleBasketUpdating ();
        public abstract void HandleBasketItemsUpdated (ActionResponse response);
        public abstract void HandleBasketItemUpdated (string productId);
        public abstract void HandleBasketItemUpdating (string productId);
        public abstract void HandleBasketItemUpdatingWithIndex(int index);
        public abstract void HandleBasketUpdated (ActionResponse response);



        /// <summary>
        /// Does the same as CheckoutPressed: both start the ready-for-checkout request.
        /// </summary>
        public void HandleContinuePressed (object sender, EventArgs e)
        {
            SendReadyForCheckoutRequest ();
        }
        
        /// <summary>
        /// In amend-order mode, checkout is shown in its amend form only when coupons should be
        /// amended. Otherwise the amended order is saved directly without showing checkout. Outside
        /// amend mode the normal checkout is shown.
        /// </summary>
        void SendCheckOut ()
        {
            isJustCheckingUpdated = false;

            if(groceryController.IsInAmendOrderMode())
            {
                if(GroceryIOC.Resolve<ICheckoutController>().ShouldAmendCoupons())
                {
                    ShowCheckout(true);
                }
                else{
                    groceryController.SaveAmendOrder();
                }
            }
            else{
                ShowCheckout(false);
            }
        }
        
        /// <summary>
        /// Turns on the app-wide progress indicator; HandleReadyForCheckoutUpdated turns it off
        /// when the result arrives.
        /// </summary>
        public void SendReadyForCheckoutRequest ()
        {
            AppDelegate.Instance ().ShowProgress (true, String.Empty, String.Empty);
            checkoutController.StartReadyForCheckout ();

        }
        #endregion
    
        #region Event Handlers
        /// <summary>
        /// Acts only on a change of state. Calling it with true twice subscribes once. Calling it
        /// with false when nothing is registered unsubscribes nothing.
        /// </summary>
        public void AddEventHandlers(bool addEventHandlers)
        {
            if (isEventHandlersRegistered != addEventHandlers)
            {
                if (addEventHandlers)
                {
                    RegisterEvents();
                }
                else
                {
                    DeregisterEvents();
                }
                isEventHandlersRegistered = addEventHandlers;
            }
        }

            
        public void CheckoutPressed (object sender, EventArgs e)
        {
            SendReadyForCheckoutRequest ();
        }

         private void RegisterEvents()
        {
            // Some handlers are wrapped in explicit delegate types and some are added as method
            // groups. Delegate equality compares target and method, so the method-group removals
            // in DeregisterEvents still detach them.
            GroceryIOC.Resolve<IBasketController> ().BasketUpdated += new BasketUpdateHandler (HandleBasketUpdated);
            GroceryIOC.Resolve<IBasketController> ().BasketUpdating += new BasketHandler (HandleBasketUpdating);
            GroceryIOC.Resolve<IBasketController> ().BasketItemsUpdated += new BasketUpdateHandler(HandleBasketItemsUpdated);

            GroceryIOC.Resolve<IBasketController> ().BasketItemUpdatedError += new BasketUpdateHandler(HandleBasketItemUpdatedError);
            GroceryIOC.Resolve<IBasketController> ().BasketItemAddedWithIndex += HandleBasketItemAddedWithIndex;
            GroceryIOC.Resolve<IBasketController> ().BasketItemRemovedWithIndex += HandleBasketItemRemovedWithIndex;
            GroceryIOC.Resolve<IBasketController> ().BasketItemUpdatingWithIndex += HandleBasketItemUpdatingWithIndex;
            GroceryIOC.Resolve<IBasketController> ().BasketItemUpdatedWithIndex += HandleBasketItemUpdatedWithIndex;
            GroceryIOC.Resolve<IBasketController> ().BasketItemUpdating += HandleBasketItemUpdating;
            GroceryIOC.Resolve<IBasketController> ().BasketItemUpdated += new BasketItemUpdatedHandler (HandleBasketItemUpdated);
            checkoutController.ReadyForCheckoutUpdated += new CheckoutHandler (HandleReadyForCheckoutUpdated);
            checkoutController.JustCheckingUpdated += new CheckoutHandler (HandleJustCheckingUpdates);
        }

        /// <summary>
        /// Must mirror RegisterEvents one for one; any event left out here keeps this controller
        /// subscribed after it disappears.
        /// </summary>
        private void DeregisterEvents ()
        {
            GroceryIOC.Resolve<IBasketController> ().BasketUpdated -= HandleBasketUpdated;
            GroceryIOC.Resolve<IBasketController> ().BasketUpdating -= HandleBasketUpdating;
            GroceryIOC.Resolve<IBasketController> ().BasketItemsUpdated -= HandleBasketItemsUpdated;

            GroceryIOC.Resolve<IBasketController> ().BasketItemUpdatedError -= HandleBasketItemUpdatedError;
            GroceryIOC.Resolve<IBasketController> ().BasketItemAddedWithIndex -= HandleBasketItemAddedWithIndex;
            GroceryIOC.Resolve<IBasketController> ().BasketItemRemovedWithIndex -= HandleBasketItemRemovedWithIndex;
            GroceryIOC.Resolve<IBasketController> ().BasketItemUpdatingWithIndex -= HandleBasketItemUpdatingWithIndex;
            GroceryIOC.Resolve<IBasketController> ().BasketItemUpdatedWithIndex -= HandleBasketItemUpdatedWithIndex;
            GroceryIOC.Resolve<IBasketController> ().BasketItemUpdating -= HandleBasketItemUpdating;
            GroceryIOC.Resolve<IBasketController> ().BasketItemUpdated -= HandleBasketItemUpdated;
            checkoutController.ReadyForCheckoutUpdated -= HandleReadyForCheckoutUpdated;
            checkoutController.JustCheckingUpdated -= HandleJustCheckingUpdates;
        }

        /// <summary>
        /// Button index 0 is the OK button, which returns to the previous screen.
        /// </summary>
        public void HandleOkButtonOfReadyForCheckoutFailed (object sender, UIButtonEventArgs e)
        {
            if (e.ButtonIndex == 0) {
                NavigationController.PopViewControllerAnimated (true);
            }
        }

        /// <summary>
        /// Index 0 dismisses without action; index 1 re-sends the ready-for-checkout request.
        /// </summary>
        public void HandleRetryButtonOfReadyForCheckoutFailed (object sender, UIButtonEventArgs e)
        {
            switch (e.ButtonIndex) {
            case 0:
                //Called if user click on cancel
                break;
            case 1:
                //Called reset connection if user clicks retry
                SendReadyForCheckoutRequest();
                break;
                
            }
        }

        /// <summary>
        /// Same button layout as the ready-for-checkout retry, but index 1 re-sends the
        /// just-checking request.
        /// </summary>
        public void HandleRetryButtonOfJustCheckinFailed (object sender, UIButtonEventArgs e)
        {
            switch (e.ButtonIndex) {
            case 0:
                //Called if user click on cancel
                break;
            case 1:
                //Called reset connection if user clicks retry
                SendJustCheckingRequest();
                break;
                
            }
        }

        #endregion


        #region Surcharge

        /// <summary>
        /// Adds or removes the surcharge handler only when the requested state differs from the
        /// recorded one, then records the new state.
        /// </summary>
        private void RegisterSurchargeManagerEventHandler(bool registerEventhandler)
        {
            if (SurchargeManagerEventHandlerRegistered != registerEventhandler) {
                if (registerEventhandler) {
                    surchargeController.SurchargeMessageUpdated += HandleSurchargeMessageUpdated;
                } else {
                    surchargeController.SurchargeMessageUpdated -= HandleSurchargeMessageUpdated;
                }
                
                SurchargeManagerEventHandlerRegistered = registerEventhandler;
            }
        }

        /// <summary>
        /// Reads the surcharge state from the controller at each update and routes it to the show
        /// or hide hook.
        /// </summary>
        protected void HandleSurchargeMessageUpdated()
        {
            if (surchargeController.IsSurchargeApplied()) {
                ShowSurchageMessageView();
            } else {
                HideSurchageMessageView();
            }
        }

        /// <summary>
        /// No-op by default, so surcharge updates have no visible effect unless a subclass
        /// overrides these.
        /// </summary>
        protected virtual void ShowSurchageMessageView() { }
        protected virtual void HideSurchageMessageView() { }
        #endregion

        /// <summary>
        /// A delivery saver section takes precedence. When one exists its view is set up and the
        /// surcharge views are left as they are. Otherwise the saver view is removed and the
        /// surcharge message follows the controller's current surcharge state.
        /// </summary>
        private void UpdateDeliverySaverAndSurcharge()
        {
            if (checkoutController.HasDeliverySaverSection ())
            {
                SetUpDeliverySaverView ();
            }
            else
            {
                RemoveDeliverySaverView ();
                if (surchargeController.IsSurchargeApplied()) {
                    ShowSurchageMessageView();
                } else {
                    HideSurchageMessageView();
                }
            }
        }
           
        /// <summary>
        /// View hooks every subclass must implement; ViewDidLoad, Dispose and the event handlers
        /// call them.
        /// </summary>
        public abstract void SetUpBasketSummaryView ();
        public abstract void SetUpDeliverySaverView ();
        protected abstract void RemoveDeliverySaverView();
        public abstract void SetUpChosenSlotSummaryView ();
        public abstract void CreateBottomBannerView ();
        public abstract void DestroyBottomBannerView ();
        public abstract void UpdateNavigationBar();
        public abstract void ShowCheckout(bool showAmendCheckout = false);
        public abstract void HandleSlotButtonPressed (object sender, EventArgs e);
        public abstract void RemoveInlineMessage();
        public abstract void AddInlineMessage();
        public abstract void ShowSlotDetails(bool show);
        public abstract void ShowChooseDelivery();
        public abstract void ShowRestOfShelfForItem(string productID, string shelfID, string productTitle, NSIndexPath indexPath);
        #region Update methods

        /// <summary>
        /// Records the analytics action first. It then looks up the basket index for the product
        /// and asks the basket controller to add to that item. Completion arrives through the
        /// basket events registered above.
        /// </summary>
        public void AddButtonPressed (string productId)
        {
            GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, "scAdd", "Quantity", "");
            int basketItemIndex = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(productId);
            GroceryIOC.Resolve<IBasketController>().AddToBasketWithBasketItemIndex(basketItemIndex);
        }
        
        /// <summary>
        /// Mirrors AddButtonPressed but records a remove action and decrements through the basket
        /// controller.
        /// </summary>
        public void RemoveButtonPressed (string productId)
        {
            GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, "scRemove", "Quantity", "");
            int basketItemIndex = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(productId);
            GroceryIOC.Resolve<IBasketController>().RemoveFromBasketWithBasketItemIndex(basketItemIndex);
        }

        #endregion

        #region IJustCheckingTableViewSourceInterface implementation

        /// <summary>
        /// A null basket item list counts as zero, so the table shows no basket rows instead of
        /// failing.
        /// </summary>
        public int GetBasketItemsCount ()
        {
            if (GroceryIOC.Resolve<IBasketController>().BasketItems() != null) {
                return GroceryIOC.Resolve<IBasketController>().BasketItems ().Count ();
            } else {
                return 0;
            }
        }

        /// <summary>
        /// The Has check guards the Count call, so the count is zero when the controller reports no
        /// unavailable items.
        /// </summary>
        public int GetUnavailableItemsCount ()
        {
            if (checkoutController.HasUnavailableItems()) {
                return checkoutController.UnavailableItems ().Count;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Same guard as the unavailable count, applied to missed promotion items.
        /// </summary>
        public int GetPromotionMissedItemCount ()
        {
            if (checkoutController.HasMissedPromotionItems()) {
                return checkoutController.MissedPromotionItems ().Count;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Returns null when the list is null or the index is at or past its end; callers such as
        /// GetStringSize accept null.
        /// </summary>
        public JustCheckingProductEntity GetPromotionMissedItemForIndex (int index)
        {
            var missedPromotionItems = checkoutController.MissedPromotionItems ();
            if (missedPromotionItems != null && index < missedPromotionItems.Count ()) {
                return missedPromotionItems.ElementAt (index);
            } else {
                return null;
            }
        }

        /// <summary>
        /// Same bounds rule as the missed-promotion lookup, applied to unavailable items.
        /// </summary>
        public JustCheckingProductEntity GetUnavailableItemForIndex (int index)
        {
            var unavailableItems = checkoutController.UnavailableItems ();
            if (unavailableItems != null && index < unavailableItems.Count ()) {
                return unavailableItems.ElementAt (index);
            } else {
                return null;
            }
        }

        /// <summary>
        /// An out-of-range index yields a null entity, which GetStringSize turns into a zero-height
        /// size.
        /// </summary>
        public SizeF GetLabelSizeForUnavailableItemAtIndex (int index)
        {
            var unavailableJustCheckingEntity = GetUnavailableItemForIndex (index);
            return GetStringSize(unavailableJustCheckingEntity);
        }

        public SizeF GetLabelSizeForPromotionMissedItemAtIndex (int index)
        {
            var promotionMissedJustCheckingEntity = GetPromotionMissedItemForIndex (index);
            return GetStringSize(promotionMissedJustCheckingEntity);
        }

        /// <summary>
        /// Trace: a view 320 wide gives a 300 by 1000 constraint. The message is measured in
        /// 13-point Helvetica Neue, and a measured height of 32 is padded by 10 to 42. A null
        /// entity returns 300 by 0. A null message is measured as an empty string.
        /// </summary>
        public SizeF GetStringSize(JustCheckingProductEntity justCheckingEntity)
        {
            SizeF labelSize = new SizeF(View.Frame.Width - 20, 1000f);
            SizeF stringSize = new SizeF(View.Frame.Width - 20, 0);
            if (justCheckingEntity != null) {
                string MessageToBeRendered = string.Empty;
                if (justCheckingEntity.Message != null) {
                    MessageToBeRendered = justCheckingEntity.Message;
                }
                stringSize = View.StringSize (MessageToBeRendered, UIFontExtensions.HelveticaNeueFont (13f), labelSize);
                if (stringSize.Height > 0) {
                    stringSize.Height += 10;
                }
            }
            return stringSize;
        }

        #region Surcharge
        /// <summary>
        /// Returns the public field as set by a subclass or other caller.
        /// </summary>
        public bool ShouldShowSurcharge()
        {
            return shouldShowSurchargeHeader;
        }

        public String SurchargeHeaderText()
        {
            return surchargeHeaderText;
        }

        /// <summary>
        /// Pushes a new surcharge information screen each time; it relies on this controller
        /// sitting in a navigation controller.
        /// </summary>
        public void PushSurchargeInformationViewController()
        {
            SurchargeInformationViewController surchargeInformationViewController = new SurchargeInformationViewController ();
            NavigationController.PushViewController (surchargeInformationViewController,true);
        }

        #endregion


        #endregion

        /// <summary>
        /// Both offset arguments are ignored; the helper gets the table's current vertical offset
        /// instead. Nothing happens while scrollHelper is null.
        /// </summary>
        public void Scrolled(float lastOffset, float newOffset) 
        {
            if (scrollHelper != null)
            {
                scrollHelper.ViewScrolled(justCheckingTableView.ContentOffset.Y);
            }
        }

        /// <summary>
        /// Assigned from outside this class; while it stays null, Scrolled does nothing.
        /// </summary>
        public AutoHideScrollHelper scrollHelper;
    }
}
