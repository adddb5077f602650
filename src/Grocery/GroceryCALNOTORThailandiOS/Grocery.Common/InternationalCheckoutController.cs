/*
 * Coordinates the two pre-checkout checks for the basket: a "ready for checkout" check (slot
 * booked, basket not empty) and a "just checking" scan for unsold items and missed promotions.
 * Both start by setting their state to Updating, raising an Updating event and usually asking the
 * shared basket controller to refresh. When the basket raises BasketItemsUpdated, each check still
 * Updating consumes that one response, sets its final state and raises its Updated event. Callers
 * then read the state, the stored response or the item lists. A single shared instance keeps this
 * state, and sign-out or CancelCheckout resets both checks to Idle.
 */
using System;
using System.Collections.Generic;

//Third party includes
using Newtonsoft.Json;
//Core includes
using CCube.Core;
using CCube.Core.Common;
using CCube.Core.ActionVOs;
using CCube.Core.Common.CoreContext;
using CCube.Core.DataCmdResponseVOs;
using CCube.Core.Logger;
//Grocery Core includes
using CCube.Grocery.Common;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;

namespace Grocery.Common
{
    #region class InternationalCheckoutController
    public class InternationalCheckoutController : ICheckoutController
    {
        #region Vars

        /// <summary>
        /// Lock object for the first creation of the shared instance.
        /// </summary>
        private static object syncRoot = new Object();
        private const string ExpiredStatus = "Expired";

        /// <summary>
        /// Marked volatile so a thread that sees it non-null outside the lock also sees a fully
        /// constructed controller.
        /// </summary>
        private static volatile InternationalCheckoutController instance;
        #endregion Vars

        #region Public Events
        public event CheckoutHandler ReadyForCheckoutUpdating;
        public event CheckoutHandler ReadyForCheckoutUpdated;

        public event CheckoutHandler JustCheckingUpdating;
        public event CheckoutHandler JustCheckingUpdated;

        public event CheckoutHandler CheckoutDone;

        #endregion Public Events

        #region Public Properties

        public static InternationalCheckoutController Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // building one.
                if (instance == null) 
                { 
                    lock (syncRoot) 
                    { 
                        if(instance == null) instance = new InternationalCheckoutController(); 
                    } 
                }

                return instance;
            }
        }
        #endregion Public Properties

        /// <summary>
        /// Resolved once in the constructor, and the source of every basket refresh and
        /// BasketItemsUpdated callback this controller reacts to.
        /// </summary>
        private IBasketController basketController;

        //Ready for Checkout
        private ActionResponse readyForCheckoutResponse = null;
        /// <summary>
        /// Moves to Updating in StartReadyForCheckout, then to NoSlotBooked, BasketEmpty, OK or
        /// Error when a basket response arrives, and back to Idle on cancel.
        /// </summary>
        private ReadyForCheckoutState readyForCheckoutState = ReadyForCheckoutState.Idle;

        //Just Checking
        private ActionResponse justCheckingResponse = null;
        private JustCheckingState justCheckingState = JustCheckingState.Idle;

        //Unavailable/Missed Promotion List
        List<JustCheckingProductEntity> unavailableItems = new List<JustCheckingProductEntity>();
        /// <summary>
        /// These lists are replaced, not cleared, on each scan, and CancelCheckout leaves them as
        /// they are until the next scan.
        /// </summary>
        List<JustCheckingProductEntity> missedPromotionItems = new List<JustCheckingProductEntity>();

        private InternationalCheckoutController()
        {
            // Signing out runs CancelCheckout, so no check result carries over to the next user.
            GroceryIOC.Resolve<IGroceryController>().UserSignedOut += HandleUserSignedOut;
            basketController = GroceryIOC.Resolve<IBasketController>();
            AddBasketEventHandlers();
        }

        private void AddBasketEventHandlers()
        {
            this.basketController.BasketItemsUpdating += HandleBasketItemsUpdating;
            this.basketController.BasketItemsUpdated += HandleBasketItemsUpdated;
        }

        /// <summary>
        /// One basket refresh can complete both checks when both are Updating, and a refresh that
        /// arrives while neither is Updating is ignored.
        /// </summary>
        private void HandleBasketItemsUpdated(ActionResponse response)
        {
            if (this.readyForCheckoutState == ReadyForCheckoutState.Updating)
            {
                HandleReadyForCheckoutResponse(response);
            }

            if (this.justCheckingState == JustCheckingState.Updating)
            {
                HandleJustCheckingResponse(response);
            }
        }

        private void HandleBasketItemsUpdating()
        {
        }

        #region ICheckoutController

        #region Public
        /// <summary>
        /// Current state for the readyForCheckout process.
        /// </summary>
        public ReadyForCheckoutState CurrentReadyForCheckoutState()
        {
            return readyForCheckoutState;
        }

        public JustCheckingState CurrentJustCheckingState()
        {
            return justCheckingState;
        }
       
        public ActionResponse ReadyForCheckoutResponse()
        {
            return readyForCheckoutResponse;
        }

        public ActionResponse JustCheckingResponse()
        {
            return justCheckingResponse;
        }

        #endregion Public

        #region Private

        #region Raise events

        private void OnReadyForCheckoutUpdating()
        {
            if (ReadyForCheckoutUpdating != null)
            {
                // The catch logs only the message and swallows the exception, so a failing
                // subscriber does not break the basket callback that raised the event; handlers
                // after the throwing one in the delegate list are not invoked.
                try
                {
                    ReadyForCheckoutUpdating();
                }
                catch (Exception e)
                {
                    CoreContextManager.Logger.LogMessage (LogTypes.UX, LogLevels.Error, string.Format ("*** Exception in InternationalCheckoutController ReadyForCheckoutUpdating event :{0}", e.Message));
                }
            }
        }

        private void OnReadyForCheckoutUpdated()
        {
            if (ReadyForCheckoutUpdated != null)
            {
                try
                {
                    ReadyForCheckoutUpdated();
                }
                catch (Exception e)
                {
                    CoreContextManager.Logger.LogMessage (LogTypes.UX, LogLevels.Error, string.Format ("*** Exception in InternationalCheckoutController ReadyForCheckoutUpdated event :{0}", e.Message));
                }
            }
        }

        private void OnJustCheckingUpdating()
        {
            if (JustCheckingUpdating != null)
            {
                try
                {
                    JustCheckingUpdating();
                }
                catch (Exception e)
                {
                    CoreContextManager.Logger.LogMessage (LogTypes.UX, LogLevels.Error, string.Format ("*** Exception in InternationalCheckoutController JustCheckingUpdating event :{0}", e.Message));
                }
            }
        }

        protected void OnJustCheckingUpdated()
        {
            if (JustCheckingUpdated != null)
            {
                try
                {
                    JustCheckingUpdated();
                }
                catch (Exception e)
                {
                    CoreContextManager.Logger.LogMessage (LogTypes.UX, LogLevels.Error, string.Format ("*** Exception in InternationalCheckoutController JustCheckingUpdated event :{0}", e.Message));
                }
            }
        }
        #endregion Raise events

        void HandleUserSignedOut ()
        {
            CancelCheckout ();
        }
        #endregion Private

        #endregion ICheckoutController

        #region Ready for Checkout

        public void StartCheckout()
        {
            // Starting a checkout only resets both checks; each check is begun separately with its
            // own Start method.
            CancelCheckout();
        }

        public void CancelCheckout()
        {
            // The Cancel calls only change Updating states, so the resets below also return
            // finished states such as OK or Error to Idle and drop the stored responses.
            CancelReadyForCheckout();
            CancelJustChecking();

            //Clean state and vars
            readyForCheckoutState = ReadyForCheckoutState.Idle;
            readyForCheckoutResponse = null;
            justCheckingState = JustCheckingState.Idle;
            justCheckingResponse = null;
        }

        public void StartReadyForCheckout()
        {
            // A second call while Updating is ignored, so the Updating event is raised once per
            // run.
            if (readyForCheckoutState != ReadyForCheckoutState.Updating)
            {
                readyForCheckoutState = ReadyForCheckoutState.Updating;
                OnReadyForCheckoutUpdating();

                // If a refresh is already running, none is started here; the pending refresh's
                // BasketItemsUpdated completes this check.
                if (!basketController.BasketItemsRefreshInProgress())
                {
                    basketController.RefreshBasketItems();
                }
            }
        }

        public void CancelReadyForCheckout()
        {
            if (readyForCheckoutState == ReadyForCheckoutState.Updating)
            {
                // Only a running check is cancelled, so a finished result such as NoSlotBooked
                // stays readable after this call.
                readyForCheckoutState = ReadyForCheckoutState.Idle;
            }
        }

        private void HandleReadyForCheckoutResponse(ActionResponse response)
        {
            GaltatiaStatus readyForCheckoutStatus = GaltatiaStatus.OK;
            GaltatiaStatus code = (GaltatiaStatus)response.ResponseVO.StatusCode;
			// A DomainExpiredWarning status is still treated as a usable basket and goes through
			// the same slot and emptiness tests as OK.
			if (code == GaltatiaStatus.OK || code == GaltatiaStatus.DomainExpiredWarning)
            {
                BasketGuideCmdResponse basketGuideResponse = response.ResponseVO as BasketGuideCmdResponse;
                // A missing slot, a slot with no status or one whose status is "Expired" all count
                // as no slot booked; the slot test runs first, so a basket with no slot and no
                // items reports NoSlotBooked, not BasketEmpty.
                if (basketGuideResponse.BasketEntity.Slot == null || string.IsNullOrEmpty(basketGuideResponse.BasketEntity.Slot.Status) || basketGuideResponse.BasketEntity.Slot.Status == ExpiredStatus) 
                {
                    readyForCheckoutState = ReadyForCheckoutState.NoSlotBooked;
                    readyForCheckoutStatus = GaltatiaStatus.NoSlotBooked;
                }
                else if (basketGuideResponse.BasketEntity.TotalItemsCount == 0 || basketGuideResponse.BasketEntity.BasketGuidePrice == 0)
                {
                    readyForCheckoutState = ReadyForCheckoutState.BasketEmpty;
                    readyForCheckoutStatus = GaltatiaStatus.EmptyBasket;
                }
                else
                {
                    readyForCheckoutState = ReadyForCheckoutState.OK;
                }
            }
            else
            {
                readyForCheckoutState = ReadyForCheckoutState.Error;
            }

			// A new response is built with the check's own status code but the original action
			// name, request parameters and status info, so callers see NoSlotBooked or EmptyBasket
			// as the response status instead of the basket's status.
			readyForCheckoutResponse = new ActionResponse (response.ActionName, 0, response.ReqParamVO, new DataResponse((int) readyForCheckoutStatus, response.ResponseVO.StatusInfo));
            OnReadyForCheckoutUpdated();
        }
        #endregion Ready for Checkout

        #region Just Checking

        public void StartJustChecking()
        {
            // Because this returns an Updating check to Idle, the test below always passes and a
            // repeated call restarts the check rather than being ignored.
            CancelJustChecking();

            if (justCheckingState != JustCheckingState.Updating)
            {
                justCheckingState = JustCheckingState.Updating;
                OnJustCheckingUpdating();

                if (!basketController.BasketItemsRefreshInProgress())
                {
                    // When the basket is already loaded and not in error, the scan runs at once on
                    // the current items and the Updated event is raised before this method
                    // returns; otherwise it waits for the refresh's BasketItemsUpdated.
                    if ((basketController.BasketItemsAreUpdating() == true)  || (basketController.BasketItemsStatus() == BasketUpdateStatus.Error))
                    {
                        basketController.RefreshBasketItems();
                    }
                    else
                    {
                        ProcessBasketItems();
                    }
                }
            }
        }

        public void CancelJustChecking()
        {
            if (justCheckingState == JustCheckingState.Updating)
            {
                // Hides the network activity indicator that a pending check may have left on.
                GroceryIOC.Resolve<IGroceryController>().ShowNetworkActivityInProgress(false);
                justCheckingState = JustCheckingState.Idle;
            }
        }

        #region Basket Items processing

        private void ProcessBasketItems()
        {
            // Fresh lists are made, so lists returned to callers earlier keep the previous scan's
            // items.
            ResetJustCheckingInfo();
            justCheckingState = JustCheckingState.OK;

            // State starts OK and becomes Issues once any item is flagged, e.g. three lines with
            // one not for sale and one with a missed first promotion give Issues and one item in
            // each list.
            foreach (BasketLineItemEntity basketItem in basketController.BasketItems())
            {
                // Unsold items go only to the unavailable list and are not checked for missed
                // promotions.
                if (!basketItem.IsForSale.Value)
                {
                    justCheckingState = JustCheckingState.Issues;
                    JustCheckingProductEntity item = JustCheckingProductEntityFromBasketLineItemEntity(basketItem);
                    if (item != null)
                    {
                        unavailableItems.Add(item);
                    }
                }
                else if (basketItem.Promotions != null && basketItem.Promotions.Count > 0)
                {
                    // Only the first promotion on a line is examined.
                    if (basketItem.Promotions[0].MissedPromotion)
                    {
                        justCheckingState = JustCheckingState.Issues;
                        JustCheckingProductEntity item = JustCheckingProductEntityFromBasketLineItemEntity(basketItem);
                        if (item != null)
                        {
                            missedPromotionItems.Add(item);
                        }
                    }
                }
            }
            OnJustCheckingUpdated();
        }
            
        private JustCheckingProductEntity JustCheckingProductEntityFromBasketLineItemEntity(BasketLineItemEntity basketItem)
        {
            JustCheckingProductEntity item = null;
            if (basketItem != null)
            {
                item = new JustCheckingProductEntity();
                item.ID = basketItem.ProductId;
                item.Name = basketItem.Name;
                item.Quantity = basketItem.BasketLineQuantity;

                item.AddEnabled = basketItem.AddEnabled;
                item.DeleteEnabled = basketItem.DeleteEnabled;
                item.Message = basketItem.Message;
                item.ImageURL = basketItem.ImagePath;
                // Combines the formatted line price with the price description in parentheses,
                // e.g. a description of "each" gives the currency text followed by "(each)".
                item.Price = string.Format ("{0}({1})", GroceryFormatter.FormatCurrency(basketItem.BasketLineGuidePrice), basketItem.PriceDescription);
                // The price taxonomy node id is carried over as the item's RestOfShelf value.
                item.RestOfShelf = basketItem.PriceTaxonomyNodeId;
            }
            return item;
        }

        #endregion

        private void HandleJustCheckingResponse(ActionResponse response)
        {
            ListBasketCmdParamVO reqParams = response.ReqParamVO as ListBasketCmdParamVO;
        
            // Only a response to a list-basket request completes the check; any other basket
            // response leaves it Updating until a matching one arrives.
            if (reqParams != null)
            {
                // The raw response is stored whatever its status, so callers can read the error
                // details when the state becomes Error.
                justCheckingResponse = response;
                if (response.ResponseVO.StatusCode == (int)GaltatiaStatus.OK || response.ResponseVO.StatusCode == (int)GaltatiaStatus.DomainExpiredWarning)
                {
                    ProcessBasketItems();
                }
                else
                {
                    justCheckingState = JustCheckingState.Error;
                    OnJustCheckingUpdated();
                }
            }
        }

        #endregion Just Checking
       
        #region CheckoutDone

        private void OnCheckoutDone()
        {
            if (CheckoutDone != null)
            {
                try
                {
                    CheckoutDone();
                }
                catch (Exception e)
                {
                    CoreContextManager.Logger.LogMessage (LogTypes.UX, LogLevels.Error, string.Format ("*** Exception in InternationalCheckoutController CheckoutDone event :{0}", e.Message));
                }
            }
        }

        public void CheckoutComplete ()
        {
            // Raises CheckoutDone only; neither check's state or stored response is reset here.
            OnCheckoutDone ();
        }

        #endregion CheckoutDone

        protected void ResetJustCheckingInfo()
        {
            unavailableItems = new List<JustCheckingProductEntity>();
            missedPromotionItems = new List<JustCheckingProductEntity>();
        }

        public bool HasDeliverySaverSection ()
        {
            return false;
        }

        public string DeliverySaverMessage ()
        {
            return string.Empty;
        }

        public string DeliverySaverDetail ()
        {
            return string.Empty;
        }

        public bool HasSurchargeMessage ()
        {
            return false;
        }

        public string SurchargeTitle ()
        {
            return string.Empty;
        }

        public string SurchargeDetail ()
        {
            return string.Empty;
        }

        #region Unavailable/Missed Promotions

        public bool HasUnavailableItems()
        {
            return unavailableItems.Count > 0;
        }

        public List<JustCheckingProductEntity> UnavailableItems()
        {
            // Returns the live list, so removals by callers change what HasUnavailableItems
            // reports until the next scan replaces it.
            return unavailableItems;
        }

        public bool HasMissedPromotionItems()
        {
            return missedPromotionItems.Count > 0;
        }

        public List<JustCheckingProductEntity> MissedPromotionItems()
        {
            return missedPromotionItems;
        }

        public bool RemoveMissedPromotionItem (JustCheckingProductEntity item)
        {
            // Removes the first entry equal to item and returns false when none matches, leaving
            // the list unchanged.
            return missedPromotionItems.Remove (item);
        }

        public virtual bool RemoveUnavailableItem (JustCheckingProductEntity item)
        {
            return false;
        }
        
        public void SetAmendCoupons(bool shouldAmendCoupons)
        {
        }

        public bool ShouldAmendCoupons()
        {
            return false;
        }
        #endregion Unavailable/Missed Promotions

    }
    #endregion class InternationalCheckoutController
}
