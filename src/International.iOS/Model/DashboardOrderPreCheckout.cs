/*
 * Adapts the chosen slot of a basket not yet checked out to IDashboardOrder, using the slot times,
 * nickname, postcode and expiry together with a basket summary. It reports itself as not checked
 * out, so the status is AmendingOrder or SlotBookedPreCheckout depending on the amend flag.
 * ForBookedSlot returns null unless a delivery slot is available. The private constructor then
 * rejects a null basket summary.
 */
using System;
using CCube.Grocery;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Dashboard.Model
{
    public class DashboardOrderPreCheckout : IDashboardOrder
    {
        private readonly ChosenSlotEntity chosenSlot;
        private readonly bool isInAmendMode;
        private readonly DashboardBasketSummaryPreCheckout basketSummary;

        private DashboardOrderPreCheckout(ChosenSlotEntity chosenSlot, DashboardBasketSummaryPreCheckout basketSummary, bool isInAmendMode)
        {
            // This runs only after ForBookedSlot has checked the slot, so a null basket with no
            // usable slot yields null instead of this exception.
            if (basketSummary == null) throw new ArgumentNullException("basketSummary");
            this.chosenSlot = chosenSlot;
            this.basketSummary = basketSummary;
            this.isInAmendMode = isInAmendMode;
        }

        public static DashboardOrderPreCheckout ForBookedSlot(ChosenSlotEntity chosenSlot,DashboardBasketSummaryPreCheckout basketSummary, bool isAmendMode)
        {
            return ((chosenSlot == null) || (!chosenSlot.IsDeliverySlotAvailable)) ? null : new DashboardOrderPreCheckout(chosenSlot, basketSummary, isAmendMode);
        }

        public DateTime BookingTimeStart
        {
            // Relies on ForBookedSlot having admitted only slots whose start is set.
            get { return chosenSlot.SlotStartTime.Value; }
        }

		public string OrderNumber
		{
			get { return null; }
		}

        public DateTime BookingTimeEnd
        {
            get { return chosenSlot.SlotEndTime.Value; }
        }

        public string BookingTimeDescription
        {
            // Uses the 24-hour clock, so a 09:00 to 10:00 slot gives "09:00 - 10:00".
            get { return string.Format("{0} - {1}", BookingTimeStart.ToString("HH:mm"), BookingTimeEnd.ToString("HH:mm")); }
        }

        public string DeliveryInformation
        {
            get{ return ""; }
        }

        public string DeliveryNickname
        {
            get { return chosenSlot.Nickname; }
        }

        public string DeliveryPostcode
        {
            get { return chosenSlot.Postcode; }
        }

        public DateTime? SlotExpiryTime
        {
            get { return chosenSlot.SlotExpiryTime; }
        }

        public string SlotExpiryTimeString
        {
            // Callers must first check that SlotExpiryTime has a value, because Value on an empty
            // nullable throws InvalidOperationException.
            get { return SlotExpiryTime.Value.ToString("HH:mm"); }
        }

        public bool IsCheckedOut
        {
            get { return false; }
        }

        public bool IsInAmendMode
        {
            get { return isInAmendMode; }
        }

        public SlotType SlotType
        {
            get { return chosenSlot.SlotType; }
        }

        public IDashboardBasketSummary BasketSummary
        {
            get { return basketSummary; }
        }
    }
}
