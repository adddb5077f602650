/*
 * Builds the dashboard's current order from two sources that answer separately: the chosen-slot
 * controller, which gives the pre-checkout order, and the pending-orders provider, which gives the
 * earliest pending order. RefreshOrder marks both halves unfetched and starts both requests. Each
 * handler stores its half through a property setter, which marks that half fetched and calls
 * NotifyObserversIfAllOrderInfoFetched. OrderUpdated therefore fires only once both halves are in.
 * Any error raises OrderUpdateError once per refresh instead. Events reach the model only between
 * RegisterForEvents and UnregisterForEvents.
 */
using System.Collections.Generic;
using CCube.Core.ActionVOs;
using Grocery.Common;
using Galtatia.Common.Providers;

namespace Grocery.Dashboard.Model
{
    public class DashboardModel
    {
        public delegate void OrderUpdatedDelegate(IDashboardOrder order);
        public delegate void OrderUpdateErrorDelegate();
        public delegate void OrderUpdatingDelegate();

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without checking for
        /// subscribers.
        /// </summary>
        public event OrderUpdatedDelegate OrderUpdated = (b) => { };
        public event OrderUpdateErrorDelegate OrderUpdateError = () => { };
        public event OrderUpdatingDelegate OrderUpdating = () => { };

        private readonly DashboardUser user;
        /// <summary>
        /// Resolved once, while the model is being constructed, so later subscriptions and updates
        /// all use this instance.
        /// </summary>
        private IListPendingOrdersProvider pendingOrdersProvider = GroceryIOC.Resolve<IDashboardController>().GetPendingOrders();

        private IDashboardOrder preCheckoutOrder = null;
        private IDashboardOrder pendingOrder = null;
        /// <summary>
        /// These start true, so before the first refresh FetchedOrder is true and Order is null.
        /// </summary>
        private bool fetchedPreCheckout = true;
        private bool fetchedPending = true;

        private bool hadError = false;
        /// <summary>
        /// Stops OrderUpdateError from firing a second time when both requests fail in the same
        /// refresh.
        /// </summary>
        private bool notifiedError = false;

        public DashboardModel(DashboardUser user)
        {
            this.user = user;
        }

        public DashboardUser User
        {
            get { return user; }
        }

        public IDashboardOrder Order
        {
            get
            {
                if (!FetchedOrder || !SignedIn)
                {
                    return null;
                }
                else
                {
                    // A pre-checkout slot wins over a pending order when both exist.
                    return preCheckoutOrder ?? pendingOrder;
                }
            }
        }

        public IDashboardOrder PreCheckoutOrder
        {
            get
            {
                return preCheckoutOrder;
            }
            set
            {
                this.preCheckoutOrder = value;
                fetchedPreCheckout = true;
                // Setting this marks the half fetched even when the value is null, since null
                // means no such order.
                NotifyObserversIfAllOrderInfoFetched();
            }
        }

        public IDashboardOrder PendingOrder
        {
            get
            {
                return pendingOrder;
            }
            set
            {
                this.pendingOrder = value;
                fetchedPending = true;
                NotifyObserversIfAllOrderInfoFetched();
            }
        }

        public bool FetchedOrder
        {
            get
            {
                return fetchedPending && fetchedPreCheckout;
            }
            // Sets both halves at once. RefreshOrder uses false to wait for both answers and true
            // to settle at once when signed out.
            set
            {
                fetchedPending = value;
                fetchedPreCheckout = value;
            }
        }

        /// <summary>
        /// The checks run in priority order, so an error hides any order already fetched. For
        /// example, with no error and both halves fetched, an amending pre-checkout order gives
        /// AmendingOrder before the IsCheckedOut check is reached.
        /// </summary>
        public DashboardOrderStatus OrderStatus
        {
            get
            {
                if (hadError)
                {
                    return DashboardOrderStatus.Error;
                }
                else if (!FetchedOrder)
                {
                    return DashboardOrderStatus.NotFetched;
                }
                else if (Order == null)
                {
                    return DashboardOrderStatus.NoSlotBooked;
                }
                else if (Order.IsInAmendMode)
                {
                    return DashboardOrderStatus.AmendingOrder;
                }
                else if (Order.IsCheckedOut)
                {
                    return DashboardOrderStatus.CheckedOutPendingOrder;
                }
                else
                {
                    return DashboardOrderStatus.SlotBookedPreCheckout;
                }
            }
        }

        public bool SignedIn
        {
            get { return User != null && User.SignedIn; }
        }

        public void RegisterForEvents()
        {
            GroceryIOC.Resolve<ISlotController>().ChosenSlotUpdated += ChosenSlotUpdated;
            GroceryIOC.Resolve<ISlotController>().ChosenSlotUpdateError += ChosenSlotUpdateError;
            GroceryIOC.Resolve<ISlotController>().ChosenSlotUpdating += ChosenSlotUpdating;
            pendingOrdersProvider.ProviderUpdated += pendingOrders_ProviderUpdated;
            pendingOrdersProvider.ProviderUpdateError += pendingOrders_ProviderUpdateError;
        }

        public void UnregisterForEvents()
        {
            GroceryIOC.Resolve<ISlotController>().ChosenSlotUpdated -= ChosenSlotUpdated;
            GroceryIOC.Resolve<ISlotController>().ChosenSlotUpdateError -= ChosenSlotUpdateError;
            GroceryIOC.Resolve<ISlotController>().ChosenSlotUpdating -= ChosenSlotUpdating;
            pendingOrdersProvider.ProviderUpdated -= pendingOrders_ProviderUpdated;
            pendingOrdersProvider.ProviderUpdateError -= pendingOrders_ProviderUpdateError;
        }

        public void RefreshOrder(CCube.Core.Controller.Controller controller)
        {
            hadError = false;
            notifiedError = false;
            // Flags are reset first, so an error from a previous refresh does not block this one.
            if (SignedIn)
            {
                FetchedOrder = false;
                OrderUpdating();
                GroceryIOC.Resolve<ISlotController>().RefreshChosenSlot();
                // If an update is already running, its completion event will still arrive, so
                // starting another is not needed.
                if (pendingOrdersProvider.State() != ProviderState.Updating)
                {
                    pendingOrdersProvider.Update(false);
                }
            }
            else
            {
                preCheckoutOrder = null;
                pendingOrder = null;
                // Order reads null here because SignedIn is false, so observers get
                // OrderUpdated(null).
                FetchedOrder = true;
                OrderUpdated(Order);
            }
        }

        private void ChosenSlotUpdating()
        {
            OrderUpdating();
        }

        private void ChosenSlotUpdated(ActionResponse response)
        {
            // ForBookedSlot returns null when no available slot is chosen, and that null still
            // counts as this half being fetched.
            PreCheckoutOrder = DashboardOrderPreCheckout.ForBookedSlot(
                GroceryIOC.Resolve<ISlotController>().ChosenSlotDetails(),
                new DashboardBasketSummaryPreCheckout(
                    GroceryIOC.Resolve<IBasketController>()
                ),
                GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode()
                );
        }

        private void ChosenSlotUpdateError(ActionResponse response)
        {
            // The flag must be set before the setter runs, because the setter's notify would
            // otherwise raise OrderUpdated if the pending half were already in.
            hadError = true;
            PreCheckoutOrder = null;
        }

        private void pendingOrders_ProviderUpdated(ActionResponse response)
        {
        
            // Picks the earliest start in the same way as PendingOrderFinder: the first order is
            // taken, and a later one replaces it only when both starts are set and it starts
            // sooner.
            System.Collections.Generic.IEnumerable<CCube.Grocery.Entity.Tactical.PendingOrderEntity> pendingOrders = pendingOrdersProvider.PendingOrders();
            CCube.Grocery.Entity.Tactical.PendingOrderEntity foundOrder = null;
            foreach (CCube.Grocery.Entity.Tactical.PendingOrderEntity po in pendingOrders)
            {
                if ((foundOrder != null)
                    && !((foundOrder.SlotDateTimeStart != null)
                    && (po.SlotDateTimeStart != null)
                    && (foundOrder.SlotDateTimeStart > po.SlotDateTimeStart))
                    )
                {
                    continue;//Order already found and earlier  
                }
                foundOrder = po;
            }
            PendingOrder = DashboardOrderPending.ForPendingOrder(foundOrder);
        }

        private void pendingOrders_ProviderUpdateError(ActionResponse response)
        {
            // Set before the setter for the same reason as in ChosenSlotUpdateError.
            hadError = true;
            PendingOrder = null;
        }

        private void NotifyObserversIfAllOrderInfoFetched()
        {
            // hadError stays true until the next RefreshOrder, so a half that succeeds after the
            // other failed raises no OrderUpdated.
            if (hadError)
            {
                if (!notifiedError)
                {
                    notifiedError = true;
                    OrderUpdateError();
                }
            }
            else if (FetchedOrder)
            {
                OrderUpdated(Order);
            }
        }
    }
}
