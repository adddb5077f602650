/*
 * Groups DashboardOrderStatus values into what the dashboard can show for an order. A booked slot,
 * whether before checkout, checked out or being amended, counts as having a slot. Only the
 * uncommitted states, pre-checkout and amending, get the full basket and slot details, while a
 * checked-out order gets the short basket summary.
 */
namespace Grocery.Dashboard
{
    public static class DashboardOrderStatusExtensions
    {
        /// <summary>
        /// A status with no slot (NoSlotBooked, NotFetched, Error) returns false, so callers can
        /// use this to hide all slot content.
        /// </summary>
        public static bool HasSlot(this DashboardOrderStatus status)
        {
            return
                (status == DashboardOrderStatus.SlotBookedPreCheckout) ||
                (status == DashboardOrderStatus.CheckedOutPendingOrder) ||
				(status == DashboardOrderStatus.AmendingOrder)
                ;
        }

        public static bool HasFullBasketSummary(this DashboardOrderStatus status)
        {
            return
                (status == DashboardOrderStatus.SlotBookedPreCheckout) ||
                (status == DashboardOrderStatus.AmendingOrder);
        }

        public static bool HasShortBasketSummary(this DashboardOrderStatus status)
        {
            return
                (status == DashboardOrderStatus.CheckedOutPendingOrder);
        }

        public static bool HasFullSlotInfo(this DashboardOrderStatus status)
        {
            return ((status == DashboardOrderStatus.SlotBookedPreCheckout) ||
                (status == DashboardOrderStatus.AmendingOrder));
        }

        /// <summary>
        /// Only NotFetched and Error return false, so NoSlotBooked still counts as a successful
        /// fetch.
        /// </summary>
        public static bool FetchedOk(this DashboardOrderStatus status)
        {
            return ((status != DashboardOrderStatus.NotFetched) && (status != DashboardOrderStatus.Error));
        }
    }
}
