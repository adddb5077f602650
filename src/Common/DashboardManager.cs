/*
 * Keeps a single shared dashboard state for the signed-in shopper by combining the chosen delivery
 * slot from the slot controller with pending and previous orders from the pending-orders provider.
 * Initialise must run first: it resolves the controllers and provider and subscribes to their
 * events. Refreshes are requested only when the one-minute interval since the last successful
 * update has passed. When either source starts updating, the other is checked too. When results or
 * errors come back, UpdateDashboardState picks a ContextState and raises DashboardUpdated or
 * DashboardUpdateError to listeners.
 */
using System;
using System.Globalization;
using System.Linq;
using Galtatia.Common.Providers;
using Grocery;
using CCube.Grocery.Entity.Tactical;
using CCube.Core.Common.CoreContext;
using CCube.Identity.DataCmdParamVOs;
using CCube.Core.ActionVOs;

namespace Grocery.Common
{
    public class SlotLineData
	{
        private string line1;
        private string line2;
        private string line3;

		/// <summary>
		/// An empty or null argument leaves its field null, so each getter returns null rather than
		/// an empty string for a missing line.
		/// </summary>
		public SlotLineData (string slotDataLine1, string slotDataLine2, string slotDataLine3)
		{
            if(!string.IsNullOrEmpty(slotDataLine1))
            {
                line1 = slotDataLine1;
            }
            if(!string.IsNullOrEmpty(slotDataLine2))
            {
                line2 = slotDataLine2;
            }
            if(!string.IsNullOrEmpty(slotDataLine3))
            {
                line3 = slotDataLine3;
            }
		}
        
        public string SlotLineDataLine1()
        {
            return line1;
        }
        
        public string SlotLineDataLine2()
        {
            return line2;
        }
        
        public string SlotLineDataLine3()
        {
            return line3;
        }
	}

	public sealed class DashboardManager : IDashboardController
	{
        IListPendingOrdersProvider pendingOrdersProvider;
        /// <summary>
        /// These flags record current subscriptions so the Add*Handlers methods can be called
        /// repeatedly without subscribing the same handler twice.
        /// </summary>
        private bool pendingOrdersHandlersAdded = false;
        private bool slotHandlersAdded = false;
        /// <summary>
        /// Changed only by the three event-raising methods, so it reflects the last event raised
        /// rather than the sources' own states.
        /// </summary>
        private DashboardUpdateState updateState = DashboardUpdateState.Idle;
        private bool favouritesHandlersAdded = false;

        const string OrderPendingStatus = "Pending";
        /// <summary>
        /// Minimum minutes between timed refreshes of each source; a refresh is requested only when
        /// the last update time plus this value is earlier than now.
        /// </summary>
        const int SlotUpdateDelayMinutes = 1;
        const int OrderUpdateDelayMinutes = 1;
        private ContextState currentContextState;
        /// <summary>
        /// Only stored here and handed back by ShouldForceUpdate; nothing in this class reads it.
        /// </summary>
        private bool shouldForceUpdate = false;

        /// <summary>
        /// Volatile so that a thread passing the unlocked null check in Instance sees a fully
        /// constructed object.
        /// </summary>
        private static volatile DashboardManager instance;
        private static object syncRoot = new Object();
        private SlotLineData slotLineData;
        private PendingOrderEntity nextPendingOrder;
        private PreviousOrderEntity dueOrder;
        /// <summary>
        /// Both times are kept in UTC; the earliest possible DateTime is used as "never updated",
        /// which makes the next check refresh immediately.
        /// </summary>
        private DateTime lastSlotUpdate;
        private DateTime lastOrderUpdate;
        private IGroceryController groceryController;
        private ISlotController slotController;

        /// <summary>
        /// Starts both timestamps at the earliest value so the first check after Initialise
        /// refreshes both sources.
        /// </summary>
        private DashboardManager()
        {
            UpdateLastUpdateTime();
        }

        /// <summary>
        /// This method implements thread safe singleton pattern
        /// </summary>
        public static DashboardManager Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from
                // creating two instances.
                if(instance == null)
                {
                    lock(syncRoot)
                    {
                        if(instance == null)
                        {
                            instance = new DashboardManager();
                            
                        }

                    }
                }
                return instance;
            }
        }

        #region IDashboardController implementation

        /// <summary>
        /// This method will return current DashboardManager state
        /// </summary>
        /// <returns></returns>
        public ContextState DashboardContextState()
        {
            return currentContextState;
        }

        public SlotLineData LineData()
        {
            return slotLineData;
        }

        public PendingOrderEntity PendingOrder()
        {
            return nextPendingOrder;
        }

        public PreviousOrderEntity DueOrder()
        {
            return dueOrder;
        }

        public DashboardUpdateState UpdateState()
        {
            return updateState;
        }

        public bool ShouldForceUpdate()
        {
            return shouldForceUpdate;
        }

        public event DashboardUpdateHandler DashboardUpdating;

        public event DashboardUpdateHandler DashboardUpdated;

        public event DashboardUpdateHandler DashboardUpdateError;

#endregion

        #region IDashboardManager implementation

        public IListPendingOrdersProvider GetPendingOrders()
        {
            return pendingOrdersProvider;
        }

#endregion

        #region Event Handlers

        /// <summary>
        /// Only clears the timestamps and resets the provider; the dashboard refreshes at the next
        /// CheckUpdateDashboard call, not here.
        /// </summary>
        void HandleAmendOrderModeUpdated()
        {
            ResetDashboard();
        }

        private void UpdateLastUpdateTime()
        {
            // A default DateTime is the earliest representable time, so adding one minute still
            // falls far before the current time.
            DateTime lastUpdate = new DateTime();
            lastSlotUpdate = lastUpdate.ToUniversalTime();
            lastOrderUpdate = lastUpdate.ToUniversalTime();
        }

        private void CheckUpdateDashboard()
        {
            CheckUpdateSlot();
            CheckUpdateOrder();
        }

        /// <summary>
        /// Example: if the last slot update was 10:00:30 UTC, a check at 10:01:00 does nothing, and
        /// a check at 10:01:31 raises DashboardUpdating and asks the slot controller to refresh.
        /// </summary>
        private void CheckUpdateSlot()
        {
            DateTime currentTime = DateTime.Now.ToUniversalTime();
            if( lastSlotUpdate.AddMinutes(SlotUpdateDelayMinutes) < currentTime)
            {
                OnDashboardUpdating();
                slotController.RefreshChosenSlot();
            }
        }

        private void CheckUpdateOrder()
        {
            // In amend-order mode, orders are refreshed only when the provider is in Error;
            // outside that mode, the one-minute rule alone decides.
            if (!groceryController.IsInAmendOrderMode () || pendingOrdersProvider.State () == ProviderState.Error)
            {
                DateTime currentTime = DateTime.Now.ToUniversalTime ();
                if (lastOrderUpdate.AddMinutes (OrderUpdateDelayMinutes) < currentTime)
                {
                    //We need to update the dashboard now for checkout or success planned orders
                    pendingOrdersProvider.Update(true);
                }
            }
        }

        /// <summary>
        /// This method will add or remove all pending order related event handlers
        /// </summary>
        void AddPendingOrdersHandlers(bool addHandlers)
        {
            // Subscribes or unsubscribes all three provider events together, and only when the
            // requested state differs from the recorded one.
            if(pendingOrdersHandlersAdded != addHandlers)
            {
                if(addHandlers)
                {
                    pendingOrdersProvider.ProviderUpdated += HandlePendingOrdersUpdated;
                    pendingOrdersProvider.ProviderUpdating += HandlePendingOrdersUpdating;
                    pendingOrdersProvider.ProviderUpdateError += HandlePendingOrdersUpdateError;
                }
                else
                {
                    pendingOrdersProvider.ProviderUpdated -= HandlePendingOrdersUpdated;
                    pendingOrdersProvider.ProviderUpdating -= HandlePendingOrdersUpdating;
                    pendingOrdersProvider.ProviderUpdateError -= HandlePendingOrdersUpdateError;
                }
                pendingOrdersHandlersAdded = addHandlers;
            }
        }

        /// <summary>
        /// This method will add or remove all slot related event handlers
        /// </summary>
        void AddSlotEventHandlers(bool addHandlers)
        {
            // Works the same way as the pending-orders version, but for the slot controller's
            // three chosen-slot events.
            if(slotHandlersAdded != addHandlers)
            {
                if(addHandlers)
                {
                    slotController.ChosenSlotUpdated += HandleChosenSlotUpdated;
                    slotController.ChosenSlotUpdating += HandleChosenSlotUpdating;
                    slotController.ChosenSlotUpdateError += HandleChosenSlotUpdateError;
                }
                else
                {
                    slotController.ChosenSlotUpdated -= HandleChosenSlotUpdated;
                    slotController.ChosenSlotUpdating -= HandleChosenSlotUpdating;
                    slotController.ChosenSlotUpdateError -= HandleChosenSlotUpdateError;
                }
                slotHandlersAdded = addHandlers;
            }
        }

        private void HandleChosenSlotUpdateError(ActionResponse response)
        {
            // Resetting to the earliest time makes the next timed check retry the slot refresh
            // instead of waiting a minute.
            lastSlotUpdate = new DateTime().ToUniversalTime();
            UpdateDashboardState();
        }

        private void HandleChosenSlotUpdating()
        {
            // A slot refresh starting also triggers the time-gated order check, so both sources
            // tend to refresh together before UpdateDashboardState finds both idle.
            CheckUpdateOrder();
            OnDashboardUpdating();
        }

        private void HandleChosenSlotUpdated(ActionResponse response)
        {
            // Stamping the success time starts the one-minute wait before the next timed slot
            // refresh.
            lastSlotUpdate = DateTime.Now.ToUniversalTime();
            UpdateDashboardState();
        }

        void AddFavouritesEventHandlers(bool addHandlers)
        {
            if(addHandlers != favouritesHandlersAdded)
            {
                if(addHandlers)
                {
                    groceryController.FavouritesProvider().ProviderUpdated += HandleFavouritesUpdated;
                    groceryController.FavouritesProvider().ProviderUpdateError += HandleFavouritesUpdateError;
                }
                else
                {
                    groceryController.FavouritesProvider().ProviderUpdated -= HandleFavouritesUpdated;
                    groceryController.FavouritesProvider().ProviderUpdateError -= HandleFavouritesUpdateError;
                }
                favouritesHandlersAdded = addHandlers;
            }
        }

        void HandleFavouritesUpdated(ActionResponse response)
        {
            // The user's favourites flag follows whether the refreshed list holds any products.
            if(groceryController.FavouritesProvider().ProductCount() > 0)
            {
                UserManager.UpdateUserHasFavourites(groceryController.CurrentUser(), true);
            }
            else
            {
                UserManager.UpdateUserHasFavourites(groceryController.CurrentUser(), false);
            }
        }

        void HandleFavouritesUpdateError(ActionResponse response)
        {
            // Only the ecommerce-unavailable error clears the flag; other errors leave the user's
            // favourites flag unchanged.
            if(response.ResponseVO.StatusCode == (int)CoreException.EcommerceUnavailableException)
            {
                UserManager.UpdateUserHasFavourites(groceryController.CurrentUser(), false);
            }
        }

        private void HandlePendingOrdersUpdating()
        {
            // The mirror of HandleChosenSlotUpdating: an order refresh starting also triggers the
            // time-gated slot check.
            CheckUpdateSlot();
            OnDashboardUpdating();
        }

        private void HandlePendingOrdersUpdated(ActionResponse response)
        {
            lastOrderUpdate = DateTime.Now.ToUniversalTime();
            UpdateDashboardState();
        }

        private void HandlePendingOrdersUpdateError(ActionResponse response)
        {
            // Resetting to the earliest time lets the next CheckUpdateOrder retry at once.
            lastOrderUpdate = new DateTime().ToUniversalTime();
            UpdateDashboardState();
        }
        
        void HandleUserSignedIn()
        {
            // Order matters: cached data is cleared and listeners are told the state is
            // Initialising before the slot handlers are attached. The handlers are attached before
            // CheckUpdateDashboard so that the refresh it starts reports back here.
            currentContextState = ContextState.Initialising;
            slotLineData = null;
            nextPendingOrder = null;
            dueOrder = null;
            ResetDashboard();
            OnDashboardUpdated();
            AddSlotEventHandlers(true);
            CheckUpdateDashboard();
        }

        void HandleUserSignedOut()
        {
            currentContextState = ContextState.SignedOut;
            // Slot handlers are detached, but the pending-orders and favourites handlers stay
            // subscribed from Initialise.
            AddSlotEventHandlers(false);
            slotLineData = null;
            nextPendingOrder = null;
            dueOrder = null;
            ResetDashboard();
            OnDashboardUpdated();
        }
        
#endregion

        #region Event Raising

        private void OnDashboardUpdating()
        {
            // The state is set before listeners are invoked, so a listener that reads
            // UpdateState() during the event sees the new value.
            updateState = DashboardUpdateState.Updating;
            if(DashboardUpdating != null)
            {
                // A listener's exception is logged and not rethrown; invocation stops at the
                // throwing subscriber, so later subscribers in the list are not called for this
                // event.
                try
                {
                    DashboardUpdating();
                }
                catch(Exception ex)
                {
                    CoreContextManager.Logger.LogMessage(CCube.Core.Logger.LogTypes.ErrorOrException, 
                                                         CCube.Core.Logger.LogLevels.Normal,
                                                         string.Format("*** Exception in DashboardManager DashboardUpdating event :{0}", ex.Message));
                }
            }
        }

        private void OnDashboardUpdated()
        {
            updateState = DashboardUpdateState.Idle;
            if(DashboardUpdated != null)
            {
                try
                {
                    DashboardUpdated();
                }
                catch(Exception ex)
                {
                    CoreContextManager.Logger.LogMessage(CCube.Core.Logger.LogTypes.ErrorOrException, 
                                                         CCube.Core.Logger.LogLevels.Normal,
                                                         string.Format("*** Exception in DashboardManager DashboardUpdated event :{0}", ex.Message));
                }
            }
        }

        private void OnDashboardUpdateError()
        {
            updateState = DashboardUpdateState.Error;
            if(DashboardUpdateError != null)
            {
                try
                {
                    DashboardUpdateError();
                }
                catch(Exception ex)
                {
                    CoreContextManager.Logger.LogMessage(CCube.Core.Logger.LogTypes.ErrorOrException, 
                                                         CCube.Core.Logger.LogLevels.Normal,
                                                         string.Format("*** Exception in DashboardManager DashboardUpdateError event :{0}", ex.Message));
                }
            }
        }

#endregion

        private void UpdateDashboardState ()
        {
            // The dashboard is recomputed only when the slot info is idle and the orders are idle,
            // or when amend mode makes the order state irrelevant. While either source is still
            // updating and neither has failed, nothing is raised.
            if (slotController.ChosenSlotInfoState () == SlotState.Idle && 
                (pendingOrdersProvider.State() == ProviderState.Idle || groceryController.IsInAmendOrderMode()))
            {
                //Check to see if we have an order due (no contact resulting in orders being auto cancelled)

                if (!groceryController.IsInAmendOrderMode() && pendingOrdersProvider.PreviousOrders() != null &&
                    pendingOrdersProvider.PreviousOrders().Count() > 0)
                {
                    // LastOrDefault takes the last entry in the provider's sequence order whose
                    // status is exactly "Pending". That order overrides any slot information.
                    PreviousOrderEntity lastPlacedOrder = pendingOrdersProvider.PreviousOrders().LastOrDefault(i => i.OrderStatus == OrderPendingStatus);

                    if (lastPlacedOrder != null)
                    {
                        //We have an order which is still in pending state and is due to be filled
                        //so we will not show any of the slot information and just show the last order
                        //which will have already happened (or will be about to happen)

                        dueOrder = lastPlacedOrder;
                        currentContextState = ContextState.ImminentOrder;
                        OnDashboardUpdated();
                        return;
                    }
                }

                //Now take a look at the slot info
                if (slotController.IsSlotBooked())
                {
                    //we have a slot booked so its either an amend or a checkout
                    if (groceryController.IsInAmendOrderMode())
                    {
                        currentContextState = ContextState.AmendSlot;
                    }
                    else
                    {
                        currentContextState = ContextState.Checkout;
                    }
                    ChosenSlotEntity chosenSlot = slotController.ChosenSlotDetails();
                    // Builds text such as "Tue 5 Mar: 09:00 - 10:00" in the current culture;
                    // SlotStartTime, SlotEndTime and SlotExpiryTime are read through .Value.
                    string slotDataLine1 = chosenSlot.SlotStartTime.Value.ToString ("ddd d MMM: HH:mm - ", CultureInfo.CurrentCulture) + chosenSlot.SlotEndTime.Value.ToString ("HH:mm", CultureInfo.CurrentCulture);
                    string slotDataLine2 = slotController.NicknameWithoutCollectPrefix () + ", " + chosenSlot.Postcode;
                    // Trimming removes the separator when the postcode is missing; for example,
                    // nickname "Home" with no postcode gives "Home, ", which becomes "Home".
                    slotDataLine2 = slotDataLine2.TrimEnd (new char[]{',', ' '});
                    string slotDataLine3 = slotController.ChosenSlotDetails().SlotExpiryTime.Value.ToString("HH:mm", CultureInfo.CurrentCulture);

                    slotLineData = new SlotLineData (slotDataLine1, slotDataLine2, slotDataLine3);
                    OnDashboardUpdated();
                }
                else if (!groceryController.IsInAmendOrderMode())
                {
                    //we don't have a slot booked so its either a book slot or an amend order

                    PendingOrderEntity earliestAvailableOrder = null;
                    
                    // Scans for the pending order with the earliest slot start. The first order is
                    // taken by default, and a later order replaces it only when both start times
                    // are present and the later one is strictly earlier. Ties keep the first, and
                    // an entry without a start time is never replaced.
                    if(pendingOrdersProvider.PendingOrders() != null && pendingOrdersProvider.PendingOrders().Count() > 0)
                    {
                        foreach (PendingOrderEntity order in pendingOrdersProvider.PendingOrders())
                        {
                            if(earliestAvailableOrder != null)
                            {
                                DateTime? orderSlotStartDateTime = order.SlotDateTimeStart;
                                if(orderSlotStartDateTime != null &&
                                   earliestAvailableOrder.SlotDateTimeStart != null &&
                                   orderSlotStartDateTime.Value < earliestAvailableOrder.SlotDateTimeStart.Value)
                                {
                                    earliestAvailableOrder = order;
                                }
                            }
                            else
                            {
                                //no order set so set this one by default
                                earliestAvailableOrder = order;
                            }
                        }
                    }

                    // No pending orders means the shopper must book a slot; otherwise the earliest
                    // pending order is offered for amendment. In amend mode with no booked slot,
                    // neither branch runs and no event is raised.
                    if(earliestAvailableOrder == null)
                    {
                        currentContextState = ContextState.BookSlot;
                    }
                    else
                    {
                        nextPendingOrder = earliestAvailableOrder;
                        currentContextState = ContextState.AmendOrder;
                    }

                    OnDashboardUpdated();
                }
            }
            else if (slotController.ChosenSlotInfoState () == SlotState.Error || 
                     pendingOrdersProvider.State () == ProviderState.Error)
            {
                // Either source failing marks the whole dashboard as errored, even if the other
                // source has data.
                OnDashboardUpdateError ();
            }
        }

        #region Public Methods

        /// <summary>
        /// Must be called once before any other member that uses the controllers or the provider,
        /// since they are only resolved here. Calling it again would subscribe the sign-in,
        /// sign-out and amend-mode handlers a second time.
        /// </summary>
        public void Initialise ()
        {
            groceryController = GroceryIOC.Resolve<IGroceryController>();
			slotController = GroceryIOC.Resolve<ISlotController>();
            pendingOrdersProvider = GroceryIOC.Resolve <IListPendingOrdersProvider>();

            AddPendingOrdersHandlers(true);

            groceryController.UserSignedIn += HandleUserSignedIn;
            groceryController.UserSignedOut += HandleUserSignedOut;
            groceryController.AmendOrderModeUpdated += HandleAmendOrderModeUpdated;
            AddFavouritesEventHandlers(true);

            // Determine the initial context state
            if(groceryController.SignedIn())
            {
                // Unlike HandleUserSignedIn, this path raises no DashboardUpdated for the
                // Initialising state and does not reset the timestamps.
                currentContextState = ContextState.Initialising;
                slotLineData = null;
                nextPendingOrder = null;
                AddSlotEventHandlers(true);
                CheckUpdateDashboard();
            }
            else
            {
                currentContextState = ContextState.SignedOut;
            }
        }
		/// <summary>
		/// This method will be used to refresh all instances of DashboardManager
		/// with the correct dynamic lozenge state
		/// </summary>
		public void RefreshDashboardState()
		{
            // When signed in, this only runs the time-gated checks, so calling it often costs at
            // most one refresh per source per minute.
            if(groceryController.SignedIn())
            {
                CheckUpdateDashboard();
            }
            else
            {
                // DashboardUpdated is raised only on the transition into SignedOut, not on every
                // call while signed out.
                if(currentContextState != ContextState.SignedOut)
                {
                    currentContextState = ContextState.SignedOut;
                    OnDashboardUpdated();
                }
            }
		}

        /// <summary>
        /// This method will reset Dashboard data
        /// </summary>
        public void ResetDashboard()
        {
            // Setting both timestamps to the earliest time makes the next CheckUpdateDashboard
            // refresh both sources at once.
            lastSlotUpdate = new DateTime().ToUniversalTime();
            lastOrderUpdate = new DateTime().ToUniversalTime();
            pendingOrdersProvider.Reset();
        }

        public bool UserHasFavouritesAvailable()
        {
            // Returns false when signed out or when there is no current user; otherwise returns
            // the stored flag maintained by the favourites handlers.
            if(groceryController.SignedIn())
            {
                if(groceryController.CurrentUser() != null)
                {
                    return groceryController.CurrentUser().HasFavourites;
                }
            }
            return false;
        }

        public void SetForceUpdate(bool forceUpdate)
        {
            shouldForceUpdate = forceUpdate;
        }
        
        public void UpdatePendingOrders(bool forceUpdate)
        {
            // Bypasses the one-minute gate; the provider's events still flow through the handlers
            // above and update lastOrderUpdate.
            pendingOrdersProvider.Update(forceUpdate);
        }



        #endregion

    }
}
