using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using System;

namespace Grocery.Common
{
	/// <summary>
	/// International book slot provider.
	/// </summary>
	public class InternationalBookSlotProvider : BookSlotProvider
	{
		/// <summary>
		/// These hold UTC times, or DateTime.MinValue when no slot was given.
		/// </summary>
		private DateTime slotStartDateTime;
		private DateTime slotEndDateTime;

		/// <summary>
		/// Initializes a new instance of the <see cref="Grocery.Common.InternationalBookSlotProvider"/> class.
		/// </summary>
		public InternationalBookSlotProvider () : base()
		{
		}

		private void InitialiseDatesFromSlot(Slot slot)
		{
			// Reset first so a null slot never leaves times from a previously initialised slot.
			slotStartDateTime = DateTime.MinValue;
			slotEndDateTime = DateTime.MinValue;

			if (slot != null)
			{
				// Slot times are read as the store's local time, not the device's. At UTC+1, 10:00
				// becomes 09:00 UTC.
				TimeZoneInfo storeTimeZoneInfo = GroceryIOC.Resolve<ILanguageController>().GetTimeZoneInfo();
				slotStartDateTime = TimeZoneInfo.ConvertTimeToUtc(slot.StartTime, storeTimeZoneInfo);
				slotEndDateTime = TimeZoneInfo.ConvertTimeToUtc(slot.EndTime, storeTimeZoneInfo);
			}
		}

		/// <summary>
		/// Initialises the book slot provider with delivery slot.
		/// </summary>
		/// <param name="slotToBook">Slot to book.</param>
		public override void InitialiseWithDeliverySlot(Slot slotToBook)
		{
			InitialiseDatesFromSlot(slotToBook);
			slotType = CCube.Grocery.SlotType.DELIVERY;
		}

		/// <summary>
		/// Initialises the book slot provider with collection slot.
		/// </summary>
		/// <param name="slotToBook">Slot to book.</param>
		/// <param name="virtualStoreId">Virtual store identifier.</param>
		/// <param name="postcode">Postcode.</param>
		public override void InitialiseWithCollectionSlot(Slot slotToBook, string virtualStoreId, string postcode)
		{
			InitialiseDatesFromSlot(slotToBook);
			slotType = CCube.Grocery.SlotType.COLLECTION;
			this.virtualStoreId = virtualStoreId;
		}

		/// <summary>
		/// Creates the data cmd parameters needed to make the request
		/// </summary>
		/// <returns>The data cmd parameters</returns>
		protected override DataCmdParamVO CreateDataCmdParam()
		{
			// Any slot type other than delivery is sent as a collection reservation.
			if (slotType == CCube.Grocery.SlotType.DELIVERY)
			{
				return new ReserveDeliverySlotCmdParamVO(slotStartDateTime, slotEndDateTime);
			} 
			else
			{
				return new ReserveCollectionSlotCmdParamVO(slotStartDateTime, slotEndDateTime) { LocationId = virtualStoreId };
			}
		}
	}
}
