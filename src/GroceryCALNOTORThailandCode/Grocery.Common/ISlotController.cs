/*
 * Delivery and collection slot contract. Slots load by week number or day index, and collection
 * slots also by postcode and virtual store id. The interface exposes the chosen slot with its
 * original start and end times, and reports progress through SlotState values and updating,
 * updated and error events. A single slot is addressed by week number, day index and slot index,
 * and a day's slots are also offered as morning and afternoon sets.
 */
using System;
using System.Collections.Generic;
using CCube.Core.ActionVOs;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	public interface ISlotController
	{
		void Initialise();
		event ChosenSlotInfoHandler ChosenSlotUpdated;
		event ChosenSlotInfoHandler ChosenSlotUpdateError;
		event ChosenSlotInfoUpdatingHandler ChosenSlotUpdating;
		event SlotManagerHandler SlotsUpdating;
		event SlotManagerHandler SlotsUpdated;
		ChosenSlotEntity ChosenSlotDetails();
		bool IsSlotBooked();
		void ResetChosenSlot();
		void RefreshChosenSlot();
		void ResetLoadingSlots();
		void LoadDeliverySlots(Int32 weekNumber);
		void LoadCollectionSlots(Int32 weekNumber, string postcode, string virtualStoreId);
		void LoadSlotsForDayIndex(Int32 dayIndex);
		string NicknameWithoutCollectPrefix();
		IEnumerable<DaySlots> DaySlots();
		SlotState ChosenSlotInfoState();
		void LoadSlotsForWeekNumber(Int32 weekNumber);
		Boolean SlotsAvailableForDayIndex(Int32 dayIndex);
		Boolean NewSlotTimeExists();
		Boolean SlotsLoadedForDayIndex(Int32 dayIndex);
		Slot SlotWithIndexes(Int32 weekNumber, Int32 dayIndex, Int32 slotIndex);
		Boolean SlotsLoadedForWeekNumber(Int32 weekNumber);
		/// <summary>
		/// Returns the booked slot's week number and passes its day index and slot index back
		/// through the out parameters.
		/// </summary>
		Int32 WeekNumberForBookedSlot(out Int32 dayIndex, out Int32 slotIndex);
		SlotState SlotsUpdateState();
		ActionResponse SlotsUpdateResponse();
		DateTime AmendModechangeBeforeDate();
		DateTime OriginalSlotStartTime();
		DateTime OriginalSlotEndTime();
		/// <summary>
		/// Returns a day index for the booked slot and passes a section and an index back through
		/// the out parameters.
		/// </summary>
		Int32 DayIndexForBookedSlot(out Int32 section, out Int32 index);
		IEnumerable<Slot> MorningSlotsForDayIndex(Int32 dayIndex);
		IEnumerable<Slot> AfternoonSlotsForDayIndex(Int32 dayIndex);
		string MonthNameForDayIndex(Int32 dayIndex);
	}

	/// <summary>
	/// ChosenSlotInfoState and SlotsUpdateState both report progress with these three states.
	/// </summary>
	public enum SlotState
	{
		Idle,
		Updating,
		Error
	}

	public delegate void SlotManagerHandler();
}
