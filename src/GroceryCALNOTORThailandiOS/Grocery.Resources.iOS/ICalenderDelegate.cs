/*
 * Same signature as ISlotController.SlotsAvailableForDayIndex: slot availability for a day index.
 */
using System;

namespace Grocery.iOS
{
	public interface ICalenderDelegate
	{
		bool SlotsAvailableForDayIndex(Int32 dayIndex);
	}
}
