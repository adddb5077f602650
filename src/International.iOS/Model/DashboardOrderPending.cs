/*
 * Adapts a pending order entity to IDashboardOrder, reading slot times, order number, delivery
 * text and slot type from the entity. It always reports a checked-out order that is not being
 * amended, so the dashboard status becomes CheckedOutPendingOrder. Construction goes through
 * ForPendingOrder, which returns null for a null entity.
 */
using System;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery;


namespace Grocery.Dashboard.Model
{
    public class DashboardOrderPending : IDashboardOrder
    {
        private readonly PendingOrderEntity pendingOrder;
        private readonly DashboardBasketSummaryPending basketSummary;

        private DashboardOrderPending(PendingOrderEntity pendingOrder)
        {
            this.pendingOrder = pendingOrder;
            basketSummary = new DashboardBasketSummaryPending(pendingOrder);
        }

        public static DashboardOrderPending ForPendingOrder(PendingOrderEntity pendingOrder)
        {        
            return (pendingOrder == null) ? null : new DashboardOrderPending(pendingOrder);        
        }

        public DateTime BookingTimeStart
        {
            // A missing start becomes DateTime.MinValue rather than throwing, which formats as
            // midnight.
            get { return (pendingOrder.SlotDateTimeStart == null) ? DateTime.MinValue : pendingOrder.SlotDateTimeStart.Value; }
        }

		public string OrderNumber
		{
			get { return pendingOrder.OrderNumber; }
		}

        public DateTime BookingTimeEnd
        {
            get { return (pendingOrder.SlotDateTimeEnd == null) ? DateTime.MinValue : pendingOrder.SlotDateTimeEnd.Value; }
        }

        public string BookingTimeDescription
        {
            get
            {
                DateTime start = BookingTimeStart;
                DateTime end = BookingTimeEnd;
                // The AM/PM marker goes on the start only when the slot crosses noon. With English
                // formatting, 11:00 to 13:00 gives "11AM-1 PM", while 14:00 to 16:00 gives "2-4
                // PM".
                string partIndicatorOnStartTime = (start.Hour > 11) != (end.Hour > 11) ? start.ToString("tt") : "" ;
                // Converts to a 12-hour clock, so hour 0 and hour 12 both show as 12.
                int startHour = (start.Hour % 12 == 0) ? 12 : start.Hour % 12;
                return string.Format("{0}{1}-{2}", startHour, partIndicatorOnStartTime, end.ToString("h tt"));
            }
        }

        public string DeliveryInformation
        {
            get { return pendingOrder.DeliveryInformation; }
        }

        public string DeliveryNickname
        {
            get { return "TO DO"; }
        }

        public string DeliveryPostcode
        {
            get { return "TO DO"; }
        }



        public DateTime? SlotExpiryTime
        {
            get{ return null; }
        }

        public string SlotExpiryTimeString
        {
            get{ return null; }
        }

        public bool IsCheckedOut
        {
            get { return true; }
        }

        public bool IsInAmendMode
        {
            get { return false; }
        }

        public SlotType SlotType
        {
            get { return pendingOrder.SlotType; }
        }

        public IDashboardBasketSummary BasketSummary
        {
            get { return basketSummary; }
        }
    }
}
